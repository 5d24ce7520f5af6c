/*
 * Swaps this Image's sprite for a localized one when the selected language changes. Awake caches
 * the Image, OnEnable subscribes to the language-change event and refreshes at once, and OnDisable
 * unsubscribes unless the app is quitting. The new sprite is loaded from Resources under a
 * localized name.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class LocalizationManagerImage : MonoBehaviour
{
    private int lastLanguage = -1;
    public bool setNativeSize;
    private Image image;
    private void OnEnable()
    {
        EventDispatcher.Instance.RegisterListener("OnLanguageChange", new UnityAction(RefreshSprite));
        RefreshSprite();
    }
    private void OnApplicationQuit()
    {
        AppManager.isQuitting = true;
    }
    private void CacheImage()
    {
        image = gameObject.GetComponent<Image>();
    }
    private void RefreshSprite()
    {
        // Does nothing if the language hasn't changed since the last refresh or no Image was
        // found.
        if ((int)LanguageManager.SharedInstance.GetSelectedLanguage() != lastLanguage && null != image)
        {
            lastLanguage = (int)LanguageManager.SharedInstance.GetSelectedLanguage();
            if (null != image.sprite && LanguageManager.SharedInstance.Localizable(image.sprite.name))
            {
                // Names are expected as base@suffix; only the base is localized, and the segment
                // after the first '@' is kept.
                string text = image.sprite.name.Split('@')[0];
                string suffix = image.sprite.name.Split('@')[1];
                text = LanguageManager.SharedInstance.LocalizeFileName(text);
                if (!image.sprite.name.Equals(text + "@" + suffix))
                {
                    Sprite localizedSprite = Resources.Load<Sprite>(text + "@" + suffix);
                    // If the load fails, the current sprite stays.
                    if (localizedSprite)
                    {
                        image.sprite = localizedSprite;
                        if (setNativeSize)
                        {
                            ((Graphic)image).SetNativeSize();
                        }
                    }
                }
            }
        }
    }
    private void OnDisable()
    {
        if (!AppManager.isQuitting)
        {
            EventDispatcher.Instance.UnregisterHandler("OnLanguageChange", new UnityAction(RefreshSprite));
        }
    }
    private void Awake()
    {
        CacheImage();
    }
}
