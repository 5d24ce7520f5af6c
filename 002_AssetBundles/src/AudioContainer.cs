/*
 * Holds three lists of audio clips together with a scene name and a folder index, and hands itself
 * to AudioManager. Every Assign or Save method writes both fields from its two arguments. Every
 * Get method returns one of them unchanged: the string getters return sceneName and the int
 * getters return assetBundleFolderIndex. Awake registers the container and OnDestroy unregisters
 * it, each only when AudioManager is initialized and at least one clip list is non-empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioContainer : MonoBehaviour
{
    /// <summary>
    /// Written by every two-argument setter and returned by every string getter; it keeps its
    /// initializer until one of those setters runs.
    /// </summary>
    string sceneName = "";

    /// <summary>
    /// Paired with sceneName: each setter writes both in the same call, so the two always come from
    /// one assignment. As an int with no initializer it reads 0 before any setter runs.
    /// </summary>
    int  assetBundleFolderIndex;

    /// <summary>
    /// These three lists gate registration: Awake and OnDestroy only talk to AudioManager when at
    /// least one of them holds a clip, e.g. 0 sfx, 2 music and 0 ambient still qualifies.
    /// </summary>
    public List<AudioClip> sfxList;
    public List<AudioClip> musicList;
    public List<AudioClip> ambientList;

    /// <summary>
    /// Returns whatever index the most recent setter stored; every other int getter returns this
    /// same field.
    /// </summary>
    public int GetAssetBundleFolderIndex()
    { 
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForSfx()
    {
        return assetBundleFolderIndex;
    }

    /// <summary>
    /// Replaces both stored values at once; calling it again, or any other setter, overwrites the
    /// earlier pair rather than adding to it.
    /// </summary>
    public void AssignBundleAndIndex (string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public int GetFolderIndexForMusic()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForSfx()
    {
        return sceneName;
    }

    /// <summary>
    /// Registration needs three checks to pass in order: the display-quality default, an
    /// initialized AudioManager (tested before Instance is read), and a non-empty clip list. If any
    /// fails, the container is not handed to the manager here.
    /// </summary>
    void Awake()
    {
        if (DisplayQualityManager.IsEnabledByDefaultA() == true)
        {
            if (AudioManager.IsInitialized() == true)
            {
                if ((sfxList.Count > 0) || (musicList.Count > 0) || (ambientList.Count > 0))
                    AudioManager.Instance.RegisterAudioContainer(this); //don't call unregister in Disable(), that locks us in until the game is closed
            }
        }
    }


    /// <summary>
    /// Same effect as AssignBundleAndIndex: both fields take the arguments.
    /// </summary>
    public void AssignBundleAndFolder(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public string GetBundleNameForMusic()
    {
        return sceneName;
    }

    public int GetFolderIndexForAmbient()
    {
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForPreload()
    {
        return assetBundleFolderIndex;
    }

    /// <summary>
    /// Returns the stored sceneName, the same value every string getter gives.
    /// </summary>
    public string GetAssetBundleName()
    {
        return sceneName;
    }

    public int GetFolderIndexForUnload()
    {
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForLoad()
    {
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForCache()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForAmbient()
    {
        return sceneName;
    }

    public string GetBundleNameForQueue()
    {
        return sceneName;
    }

    public int GetFolderIndexForStream()
    {
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForBuild()
    {
        return assetBundleFolderIndex;
    }


    public int GetFolderIndexForCheck()
    {
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForVerify()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForPreload()
    {
        return sceneName;
    }

    public void AssignBundleForSfx(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public int GetFolderIndexForRegister()
    {
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForRelease()
    {

        return assetBundleFolderIndex;
    }

    public string GetBundleNameForUnload()
    {
        return sceneName;
    }

    public void AssignBundleForMusic(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    /// <summary>
    /// Stores the pair like the Assign methods; which getter later reads it back does not change
    /// the field returned.
    /// </summary>
    public void SaveSceneAndAssetBundleName(string _sceneName, int _assetBundleFolderIndex)
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public int GetFolderIndexForScene()
    {
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForBundle()
    {
        return assetBundleFolderIndex;
    }


    public string GetBundleNameForScene()
    {
        return sceneName;
    }

    public int GetFolderIndexForQueue()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForStream()
    {
        return sceneName;
    }

    public string GetBundleNameForBuild()
    {
        return sceneName;
    }

    public string GetBundleNameForLoad()
    {
        return sceneName;
    }

    public int GetFolderIndexForPath()
    {
        return assetBundleFolderIndex;
    }

    public void AssignBundleForAmbient(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public int GetFolderIndexForDownload()
    {
        return assetBundleFolderIndex;
    }

    public void AssignBundleForPreload(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public void AssignBundleForScene(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public void AssignBundleForStream(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public int GetFolderIndexForDisplay()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForPlayback()
    {
        return sceneName;
    }

    public int GetFolderIndexForEditor()
    {
        return assetBundleFolderIndex;
    }

    public void AssignBundleForBuild(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public string GetBundleNameForCache()
    {
        return sceneName;
    }

    public string GetBundleNameForVerify()
    {
        return sceneName;
    }

    /// <summary>
    /// Empty, so all of the container's setup happens in Awake.
    /// </summary>
    void Start()
    {
    }

    public int GetFolderIndexForRuntime()
    {
        return assetBundleFolderIndex;
    }

    public int GetFolderIndexForExport()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForRegister()
    {
        return sceneName;
    }

    public string GetBundleNameForRelease()
    {
        return sceneName;
    }

    public void AssignBundleForLoad(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }

    public string GetBundleNameForDisplay()
    {
        return sceneName;
    }

    public int GetFolderIndexForImport()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForPath()
    {
        return sceneName;
    }

    public string GetBundleNameForDownload()
    {
        return sceneName;
    }

    public int GetFolderIndexForSnapshot()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForExport()
    {
        return sceneName;
    }

    public string GetBundleNameForImport()
    {
        return sceneName;
    }

    public int GetFolderIndexForPlayback()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameForSnapshot()
    {
        return sceneName;
    }

    /// <summary>
    /// Unlike Awake, this skips the display-quality check, so unregistering depends only on an
    /// initialized AudioManager and a non-empty list; Instance is again read only after
    /// IsInitialized passes.
    /// </summary>
    void OnDestroy()
    {
        //We need to always be unregistered didn't register AudioContainers for ui!
        {
            if (AudioManager.IsInitialized() == true)
            {
                if ((sfxList.Count > 0) || (musicList.Count > 0) || (ambientList.Count > 0))
                    AudioManager.Instance.UnregisterAudioContainer(this);
            }
        }
    }

    /// <summary>
    /// Like every setter it replaces both values, so whichever setter ran last decides what all
    /// getters return.
    /// </summary>
    public void AssignBundleForCache(string _sceneName, int _assetBundleFolderIndex)  //sceneName, assetBundleFolderIndex
    {
        sceneName = _sceneName;
        assetBundleFolderIndex = _assetBundleFolderIndex;
    }
}
