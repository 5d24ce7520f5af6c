/*
 * Unity component for a panel of community buttons. Show and Hide toggle its GameObject, and each
 * click handler passes the matching link field of the lobby data asset from AssetsManager.Instance
 * to Application.OpenURL. Links are read at click time, so a change to the asset applies to the
 * next click.
 */
using UnityEngine;
public class PopupSocialSelect : MonoBehaviour
{
	public void OnCommunityVkontakteClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.vkontakteLink);
	}

	public void Show()
	{
		// Activating the GameObject makes Unity run Awake and Start the first time, if the panel
		// began inactive.
		gameObject.SetActive(true);
	}

	public void OnCommunityTumblrClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.tumblrLink);
	}

	public void OnCommunityTiktkoClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.tiktokLink);
	}

	public void OnCommunityBlueskyClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.blueskyLink);
	}

	/// <summary>
	/// Awake and Start are empty, so all behaviour lives in the public handlers.
	/// </summary>
	private void Awake()
	{
	}

	public void OnCommunityTwitterClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.twitterLink);
	}

	public void OnCommunityRedditClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.redditLink);
	}

	public void OnCommunityFacebookClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.facebookLink);
	}

	private void Start()
	{
	}

	public void OnCommunityThreadsClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.threadsLink);
	}

	public void OnCommunityYoutubeClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.youtubeLink);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnCommunityTelegramClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.telegramLink);
	}

	public void OnCommunityPinterestClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.pinterestLink);
	}

	public void OnCommunityInstagramClick()
	{
		Application.OpenURL(AssetsManager.Instance.lobbyDataAsset.instagramLink);
	}
}
