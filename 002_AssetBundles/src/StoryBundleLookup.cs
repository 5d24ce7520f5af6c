using System.Collections.Generic;

// Story number -> profile-pack slot of its sharded cutscenes (AssetProfileData.FindCutsceneSpriteByEnv).
public static class StoryBundleLookup
{
	public static Dictionary<int, int> StoryAnthologyIndex = new Dictionary<int, int>();
}
