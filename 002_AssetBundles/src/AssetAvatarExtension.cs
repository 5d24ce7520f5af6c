/*
 * MonoBehaviour base for avatar extensions that holds an identifier string and integer X and Y
 * offsets. It declares empty virtual hooks for loading, unloading, enabling, refreshing, offset
 * changes and rendering, which subclasses override. No method here calls another hook or reads the
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetAvatarExtension : MonoBehaviour
{
	public string extensionId = "";
	public int offsetX;
	public int offsetY;

	private void Start()
	{
	}

	/// <summary>
	/// Every hook has an empty body, so a hook that a subclass does not override does nothing.
	/// </summary>
	public virtual void InvokeExtension()
	{
		
	}

	public virtual void OnExtensionLoaded()
	{
		
	}

	public virtual void OnExtensionUnloaded()
	{
		
	}

	public virtual void OnAvatarChanged()
	{
		
	}

	public virtual void OnAvatarRefreshed()
	{
		
	}

	public virtual void OnOffsetChanged()
	{
		
	}

	public virtual void ApplyExtension()
	{
		
	}

	public virtual void OnExtensionInvoked()
	{
		
	}

	public virtual void ReleaseExtension()
	{
		
	}

	public virtual void OnExtensionEnabled()
	{
		
	}

	public virtual void OnExtensionDisabled()
	{
		
	}

	public virtual void OnAvatarLoaded()
	{
		
	}

	public virtual void OnAvatarUnloaded()
	{
		
	}

	public virtual void LateRefresh()
	{
		
	}

	public virtual void OnAnimationUpdate()
	{
		
	}

	public virtual void OnPreRender()
	{
		
	}

	public virtual void OnPostRender()
	{
		
	}
}
