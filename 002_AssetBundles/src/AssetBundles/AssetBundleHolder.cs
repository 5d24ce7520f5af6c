/*
 * Wraps a loaded Unity AssetBundle with a reference count and an Unloaded event, so other code
 * learns when the bundle is released. The constructor sets the count to 1 for the first owner, and
 * no method here changes it, so increments, decrements and the decision to unload rest with the
 * caller. Each unload method calls AssetBundle.Unload and then raises Unloaded. The handler
 * methods attach or detach listeners on that same event.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
	public class AssetBundleHolder
	{
		public AssetBundle Bundle;
		/// <summary>
		/// Starts at 1 in the constructor, counting the holder's creator as the first user.
		/// </summary>
		public int RefCount;

		/// <summary>
		/// Null while no handler is attached, which is why every unload method checks it before
		/// invoking it.
		/// </summary>
		internal event Action Unloaded;

		public AssetBundleHolder(AssetBundle bundle)
		{
			Bundle = bundle;
			RefCount = 1;
		}

		/// <summary>
		/// Unload(true) also destroys every object already loaded from the bundle, so references
		/// taken from it become invalid; handlers run only after that.
		/// </summary>
		internal void UnloadAllObjects()
		{
			Bundle.Unload(true);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadAllObjectsRepeat()
		{
			Bundle.Unload(true);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadAllObjectsAgain()
		{
			Bundle.Unload(true);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadAllObjectsLast()
		{
			Bundle.Unload(true);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadAllObjectsNotify()
		{
			Bundle.Unload(true);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		/// <summary>
		/// Unload(false) frees the bundle itself but leaves objects already loaded from it alive,
		/// so they have to be released separately.
		/// </summary>
		internal void UnloadKeepObjectsFinal()
		{
			Bundle.Unload(false);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadKeepObjectsExtra()
		{
			Bundle.Unload(false);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadKeepObjects()
		{
			Bundle.Unload(false);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadKeepObjectsEnd()
		{
			Bundle.Unload(false);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadKeepObjectsAgain()
		{
			Bundle.Unload(false);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadKeepObjectsRepeat()
		{
			Bundle.Unload(false);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadKeepObjectsNotify()
		{
			Bundle.Unload(false);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		internal void UnloadKeepObjectsTail()
		{
			Bundle.Unload(false);
			if (Unloaded != null)
			{
				Unloaded();
			}
		}

		/// <summary>
		/// Normal delegate rules apply: adding the same handler twice makes it run twice per
		/// unload, and each removal takes away one occurrence.
		/// </summary>
		internal void AddUnloadedHandler(Action handler)
		{
			Unloaded += handler;
		}

		internal void AddUnloadedHandler2(Action handler)
		{
			Unloaded += handler;
		}

		internal void RemoveUnloadedHandler(Action handler)
		{
			Unloaded -= handler;
		}

		internal void RemoveUnloadedHandler2(Action handler)
		{
			Unloaded -= handler;
		}

		internal void AddUnloadedHandler3(Action handler)
		{
			Unloaded += handler;
		}

		internal void AddUnloadedHandler4(Action handler)
		{
			Unloaded += handler;
		}

		internal void RemoveUnloadedHandler3(Action handler)
		{
			Unloaded -= handler;
		}

		internal void AddUnloadedHandler11(Action handler)
		{
			Unloaded += handler;
		}

		internal void AddUnloadedHandler5(Action handler)
		{
			Unloaded += handler;
		}

		internal void AddUnloadedHandler6(Action handler)
		{
			Unloaded += handler;
		}

		internal void AddUnloadedHandler7(Action handler)
		{
			Unloaded += handler;
		}

		internal void AddUnloadedHandler8(Action handler)
		{
			Unloaded += handler;
		}

		internal void AddUnloadedHandler9(Action handler)
		{
			Unloaded += handler;
		}

		internal void RemoveUnloadedHandler4(Action handler)
		{
			Unloaded -= handler;
		}

		internal void RemoveUnloadedHandler5(Action handler)
		{
			Unloaded -= handler;
		}

		internal void RemoveUnloadedHandler6(Action handler)
		{
			Unloaded -= handler;
		}

		internal void AddUnloadedHandler10(Action handler)
		{
			Unloaded += handler;
		}
	}
}
