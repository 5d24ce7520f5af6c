/*
 * Swaps the sprites used by UI Images, Toggle and Button state sprites, and SpriteRenderers on
 * this object and its children for versions loaded from Resources under a name of the form base +
 * "@" + quality. Each sprite is reloaded only when its name carries an '@' suffix other than the
 * requested one, or when LanguageManager reports the name as localizable. The base name is first
 * passed through LanguageManager.LocalizeFileName; if that load fails for a localizable name, the
 * unlocalized base name is tried instead. A sprite whose load fails in both attempts is left
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class HDTrigger : MonoBehaviour {
	
    public void SetQuality (string quality ){
		// GetComponentsInChildren includes this object itself but skips inactive children by
		// default, so images under hidden objects keep their old sprites until this runs again
		// while they are active.
		var allImagesInChildren = gameObject.GetComponentsInChildren<Image>();
		for (int i=0; i<allImagesInChildren.Length; i++)  {
			if(null != allImagesInChildren[i].sprite)       {
				// Because && binds tighter than ||, this reads as (has an '@' and lacks "@" +
				// quality) or localizable. With quality "hd", "icon@sd" is reloaded, while
				// "icon@hd" is skipped unless localizable. A name with no '@' is reloaded only
				// when localizable. The test is a substring match, so "icon@hd2" also counts as
				// already being "@hd".
				if(allImagesInChildren[i].sprite.name.Contains("@") && !allImagesInChildren[i].sprite.name.Contains("@" + quality) || LanguageManager.SharedInstance.Localizable(allImagesInChildren[i].sprite.name)){  
					// Split keeps the text before the first '@', and a name without '@' stays
					// whole. For example, "btn_ok@sd" becomes "btn_ok", is localized, and then
					// becomes "btn_ok@hd" for quality "hd".
					var strName = allImagesInChildren[i].sprite.name.Split('@')[0];
					strName = LanguageManager.SharedInstance.LocalizeFileName(strName);
					strName = strName + "@" + quality;
					Sprite loadedResource = Resources.Load<Sprite>(strName);				
					// The fallback applies only to localizable names and skips LocalizeFileName,
					// so a missing localized asset falls back to the default-language asset at the
					// same quality.
					if (null == loadedResource && LanguageManager.SharedInstance.Localizable(allImagesInChildren[i].sprite.name)){						
						strName = allImagesInChildren[i].sprite.name.Split('@')[0];							
						strName = strName+"@"+quality;
						loadedResource = Resources.Load<Sprite>(strName);
					}
					// Unity's implicit bool on Object is false for a null result, so a failed load
					// leaves the current sprite in place.
					if (loadedResource){
						allImagesInChildren[i].sprite = loadedResource;						
						// Native sizing runs before the post-process block, so any post-process
						// size set below overrides the sprite's pixel size.
						if(setNativeSize){
							allImagesInChildren[i].SetNativeSize();
						}
						HDTriggerPostProcess hsTriggerPostProcess = allImagesInChildren[i].gameObject.GetComponent<HDTriggerPostProcess>();	
						if (null != hsTriggerPostProcess){
							
							// A negative value in a field means that dimension is left alone. When
							// both values are non-negative, only the width branch runs. Each value
							// passes through DisplayQualityManager.ScaleByNinths before it is
							// applied.
							if(hsTriggerPostProcess.rectTransformHeight >= 0f || hsTriggerPostProcess.rectTransformWidth >= 0f) {
								var rectTransform = allImagesInChildren[i].gameObject.GetComponent<RectTransform>();
								if(hsTriggerPostProcess.rectTransformWidth >= 0f) {
									LayoutHelper.RectSizeSetter(rectTransform, DisplayQualityManager.ScaleByNinths(hsTriggerPostProcess.rectTransformWidth));
								}else{
									LayoutHelper.RectHeightSetter(rectTransform, DisplayQualityManager.ScaleByNinths(hsTriggerPostProcess.rectTransformHeight));
								}
							}
						}
					}				
				}
			} 
		}
		
		// Toggles are handled only for their transition sprites. Their normal graphic is an Image,
		// so it was already covered by the loop above.
		var allToggleInChildren = gameObject.GetComponentsInChildren<Toggle>();
		for (int i=0; i<allToggleInChildren.Length; i++)  {
			// SpriteState is a struct, so this is a copy. Changes reach the Toggle only when the
			// whole struct is assigned back.
			SpriteState spriteState = allToggleInChildren[i].spriteState;
			
			if(null != spriteState.pressedSprite) {
				if(spriteState.pressedSprite.name.Contains("@") && !spriteState.pressedSprite.name.Contains("@" + quality) || LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name)){  
					var strName = spriteState.pressedSprite.name.Split('@')[0];
					strName = LanguageManager.SharedInstance.LocalizeFileName(strName);
					strName = strName + "@" + quality;
					Sprite loadedResource = Resources.Load<Sprite>(strName);				
					if (null == loadedResource && LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name)){						
						strName = spriteState.pressedSprite.name.Split('@')[0];							
						strName = strName+"@"+quality;
						loadedResource = Resources.Load<Sprite>(strName);
					}
					if (loadedResource){
						spriteState.pressedSprite = loadedResource;
						// Writing the full struct back after each replacement keeps earlier state
						// replacements, because the local copy accumulates all of them.
						allToggleInChildren[i].spriteState = spriteState;
					}				
				}
			}
			// The highlighted sprite follows the same reload rule and fallback as the pressed
			// sprite.
			if(null != spriteState.highlightedSprite) {
				if(spriteState.highlightedSprite.name.Contains("@") && !spriteState.highlightedSprite.name.Contains("@" + quality) || LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name)){  
					var strName = spriteState.highlightedSprite.name.Split('@')[0];
				strName = LanguageManager.SharedInstance.LocalizeFileName(strName);
					strName = strName + "@" + quality;
					Sprite loadedResource = Resources.Load<Sprite>(strName);				
					if (null == loadedResource && LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name)){						
						strName = spriteState.highlightedSprite.name.Split('@')[0];							
						strName = strName+"@"+quality;
						loadedResource = Resources.Load<Sprite>(strName);
					}
					if (loadedResource){
						spriteState.highlightedSprite = loadedResource;
						allToggleInChildren[i].spriteState = spriteState;
					}				
				}
			}
			// The disabled sprite follows the same rule, and any earlier pressed or highlighted
			// replacements are carried along in the same struct copy.
			if(null != spriteState.disabledSprite) {
				if(spriteState.disabledSprite.name.Contains("@") && !spriteState.disabledSprite.name.Contains("@" + quality) || LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name)){  
					var strName = spriteState.disabledSprite.name.Split('@')[0];
				strName = LanguageManager.SharedInstance.LocalizeFileName(strName);
					strName = strName + "@" + quality;
					Sprite loadedResource = Resources.Load<Sprite>(strName);				
					if (null == loadedResource && LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name)){						
						strName = spriteState.disabledSprite.name.Split('@')[0];							
						strName = strName+"@"+quality;
						loadedResource = Resources.Load<Sprite>(strName);
					}
					if (loadedResource){
						spriteState.disabledSprite = loadedResource;
						allToggleInChildren[i].spriteState = spriteState;
					}				
				}
			}
		}		
		// Buttons get the same treatment as Toggles, with the same copy-and-write-back of
		// SpriteState. Their normal graphic was already covered by the Image loop.
		var allButtonInChildren = gameObject.GetComponentsInChildren<Button>();
		for (int i=0; i<allButtonInChildren.Length; i++)  {
			SpriteState spriteState = allButtonInChildren[i].spriteState;
			
			// Each state sprite is checked and reloaded on its own, so one state can be updated
			// while another is skipped or fails to load.
			if(null != spriteState.pressedSprite) {
				if(spriteState.pressedSprite.name.Contains("@") && !spriteState.pressedSprite.name.Contains("@" + quality) || LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name)){  
					var strName = spriteState.pressedSprite.name.Split('@')[0];
					strName = LanguageManager.SharedInstance.LocalizeFileName(strName);
					strName = strName + "@" + quality;
					Sprite loadedResource = Resources.Load<Sprite>(strName);				
					if (null == loadedResource && LanguageManager.SharedInstance.Localizable(spriteState.pressedSprite.name)){						
						strName = spriteState.pressedSprite.name.Split('@')[0];							
						strName = strName+"@"+quality;
						loadedResource = Resources.Load<Sprite>(strName);
					}
					if (loadedResource){
						spriteState.pressedSprite = loadedResource;
						allButtonInChildren[i].spriteState = spriteState;
					}				
				}
			}
			if(null != spriteState.highlightedSprite) {
				if(spriteState.highlightedSprite.name.Contains("@") && !spriteState.highlightedSprite.name.Contains("@" + quality) || LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name)){  
					var strName = spriteState.highlightedSprite.name.Split('@')[0];
					strName = LanguageManager.SharedInstance.LocalizeFileName(strName);
					strName = strName + "@" + quality;
					Sprite loadedResource = Resources.Load<Sprite>(strName);				
					if (null == loadedResource && LanguageManager.SharedInstance.Localizable(spriteState.highlightedSprite.name)){						
						strName = spriteState.highlightedSprite.name.Split('@')[0];							
						strName = strName+"@"+quality;
						loadedResource = Resources.Load<Sprite>(strName);
					}
					if (loadedResource){
						spriteState.highlightedSprite = loadedResource;
						allButtonInChildren[i].spriteState = spriteState;
					}				
				}
			}
			if(null != spriteState.disabledSprite) {
				if(spriteState.disabledSprite.name.Contains("@") && !spriteState.disabledSprite.name.Contains("@" + quality) || LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name)){  
					var strName = spriteState.disabledSprite.name.Split('@')[0];
				strName = LanguageManager.SharedInstance.LocalizeFileName(strName);
					strName = strName + "@" + quality;
					Sprite loadedResource = Resources.Load<Sprite>(strName);				
					if (null == loadedResource && LanguageManager.SharedInstance.Localizable(spriteState.disabledSprite.name)){						
						strName = spriteState.disabledSprite.name.Split('@')[0];							
						strName = strName+"@"+quality;
						loadedResource = Resources.Load<Sprite>(strName);
					}
					if (loadedResource){
						spriteState.disabledSprite = loadedResource;
						allButtonInChildren[i].spriteState = spriteState;
					}				
				}
			}
		}
		
		// SpriteRenderers use the same selection and loading rules, but they get no native sizing
		// and no HDTriggerPostProcess adjustment.
		var allChildren = gameObject.GetComponentsInChildren<SpriteRenderer>();
		for (int i=0; i<allChildren.Length; i++)  {
			if(null != allChildren[i].sprite)       {
				if(allChildren[i].sprite.name.Contains("@") && !allChildren[i].sprite.name.Contains("@" + quality) || LanguageManager.SharedInstance.Localizable(allChildren[i].sprite.name)){  
					var strName = allChildren[i].sprite.name.Split('@')[0];
					strName = LanguageManager.SharedInstance.LocalizeFileName(strName);
					strName = strName + "@" + quality;
					Sprite loadedResource = Resources.Load<Sprite>(strName);				
					// As with the UI components, the unlocalized base name is tried only when the
					// original sprite name is localizable.
					if (null == loadedResource && LanguageManager.SharedInstance.Localizable(allChildren[i].sprite.name)){
						
						strName = allChildren[i].sprite.name.Split('@')[0];							
						strName = strName+"@"+quality;
						loadedResource = Resources.Load<Sprite>(strName);
					}
					if (loadedResource){
						allChildren[i].sprite = loadedResource;
					}				
				}
			}
		}
	}
}
