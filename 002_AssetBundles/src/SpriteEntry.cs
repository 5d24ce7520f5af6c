/*
 * Describes an entry with a ProfileMessageType source, four text strings and an optional Sprite
 * icon. Every icon method, and the finalizer through ReleaseIcon, just sets Icon to null, dropping
 * this object's reference without destroying the Sprite.
 */
using UnityEngine;

public class SpriteEntry
{
	public ProfileMessageType Source;

	/// <summary>
	/// Starts as an empty string rather than null, as do the other three texts.
	/// </summary>
	public string PrimaryText = "";

	public string SecondaryText = "";

	public string TertiaryText = "";

	public string QuaternaryText = "";

	public Sprite Icon;

	public void ClearIcon()
	{
		this.Icon = null;
	}

	~SpriteEntry()
	{
		this.ReleaseIcon();
	}

	public void DropIcon()
	{
		this.Icon = null;
	}

	public void ForgetIcon()
	{
		this.Icon = null;
	}

	public void UnsetIcon()
	{
		this.Icon = null;
	}

	public void EraseIcon()
	{
		this.Icon = null;
	}

	public void NullifyIcon()
	{
		this.Icon = null;
	}

	public void ReleaseIcon()
	{
		this.Icon = null;
	}

	public void DetachIcon()
	{
		this.Icon = null;
	}

	public void WipeIcon()
	{
		this.Icon = null;
	}

	public void ResetIcon()
	{
		this.Icon = null;
	}

	public void VoidIcon()
	{
		this.Icon = null;
	}

	public void BlankIcon()
	{
		this.Icon = null;
	}

	public void EmptyIcon()
	{
		this.Icon = null;
	}

	public void DiscardIcon()
	{
		this.Icon = null;
	}

	public void UnloadIcon()
	{
		this.Icon = null;
	}
}
