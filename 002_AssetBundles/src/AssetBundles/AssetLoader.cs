/*
 * Abstract scene load operation whose subclasses return the loaded asset, typed by the caller.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
	public abstract class AssetLoader : SceneLoadOperation
	{
		public abstract T LoadAsset<T>() where T : UnityEngine.Object;
	}
}
