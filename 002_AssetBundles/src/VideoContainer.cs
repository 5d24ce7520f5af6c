/*
 * Marks a GameObject that carries video clips and reports it to VideoManager. It registers on
 * Awake and unregisters on OnDestroy, each only if VideoManager says it is initialized, so a
 * container awakened before the manager is ready is not registered by this code. It also keeps an
 * asset bundle name and folder index, which start as "" and 0. Several setters each overwrite both
 * together, and many getters return them unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class VideoContainer : MonoBehaviour
{
    /// <summary>
    /// Nothing in this class reads or changes the list; it is public for use by other code.
    /// </summary>
    public List<VideoClip> clipList;

    /// <summary>
    /// Stays 0 until one of the setters runs.
    /// </summary>
    private int assetBundleFolderIndex;

    private string assetBundleName = "";

    private void Awake()
    {
        if(VideoManager.IsInitialized())
        {
            VideoManager.Instance.RegisterVideoContainer(this);
        }
    }

    private void OnDestroy()
    {
        if (VideoManager.IsInitialized())
        {
            VideoManager.Instance.UnregisterVideoContainer(this);
        }
    }

    public string GetAssetBundleName()
    {
        return assetBundleName;
    }

    public int GetAssetBundleFolderIndex()
    {
        return assetBundleFolderIndex;
    }

    public int GetBundleIndex()
    {
        return assetBundleFolderIndex;
    }

    /// <summary>
    /// Every SetBundleInfo variant and SaveSceneAndAssetBundleName write the same two fields, so
    /// whichever runs last decides the stored values.
    /// </summary>
    public void SetBundleInfoA(string name, int index)
    {
        assetBundleName = name;
        assetBundleFolderIndex = index;
    }

    public int GetIndexCopy()
    {
        return assetBundleFolderIndex;
    }

    public int GetIndexSnapshot()
    {
        return assetBundleFolderIndex;
    }

    public void SetBundleInfoB(string name, int index)
    {
        assetBundleName = name;
        assetBundleFolderIndex = index;
    }

    public int GetIndexForDisplay()
    {
        return assetBundleFolderIndex;
    }

    public void SetBundleInfoE(string name, int index)
    {
        assetBundleName = name;
        assetBundleFolderIndex = index;
    }

    /// <summary>
    /// Returns the bundle name, the same value that GetAssetBundleName returns.
    /// </summary>
    public string GetSceneName()
    {
        return assetBundleName;
    }

    public int GetIndexFromFolder()
    {
        return assetBundleFolderIndex;
    }

    public string GetBundleNameCopy()
    {
        return assetBundleName;
    }

    public string GetBundleNameForLoad()
    {
        return assetBundleName;
    }

    public string GetBundleNameForUnload()
    {
        return assetBundleName;
    }

    public int GetIndexForLoad()
    {
        return assetBundleFolderIndex;
    }

    public void SetBundleInfoC(string name, int index)
    {
        assetBundleName = name;
        assetBundleFolderIndex = index;
    }

    public void SetBundleInfoD(string name, int index)
    {
        assetBundleName = name;
        assetBundleFolderIndex = index;
    }

    public int GetIndexForSave()
    {
        return assetBundleFolderIndex;
    }

    public void SaveSceneAndAssetBundleName(string name, int index)
    {
        assetBundleName = name;
        assetBundleFolderIndex = index;
    }
}
