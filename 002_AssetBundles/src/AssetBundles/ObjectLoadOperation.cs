/*
 * Wraps an object that is already loaded as an AssetLoader that reports itself finished and
 * error-free, so code written for asynchronous loads can take it at once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using AssetBundles;

namespace AssetBundles
{
    public class ObjectLoadOperation : AssetLoader
    {
        UnityEngine.Object loadedObject;

        public ObjectLoadOperation(UnityEngine.Object obj)
        {
            loadedObject = obj;
        }

        public override bool HasError()
        {
            return false;
        }

        /// <summary>
        /// The as cast gives null when the stored object is not a T, rather than throwing.
        /// </summary>
        public override T LoadAsset<T>()
        {
            return loadedObject as T;
        }

        public override bool IsFinished()
        {
            return true;
        }

        public override bool IsReady()
        {
            return false;
        }

        public override string GetStatusText()
        {
            return "";
        }
    }
}
