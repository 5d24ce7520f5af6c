// Test setup for the shop: its content (the server's tables in a data file, the live events' bundles beside
// the lobby's and the profile's, whose profile data 4 holds the wheel's art) and what its scene files hold beyond the
// host's blank placeholders: the purchasing view's product tiles and each product's graphics (the scene of its bundle),
// the wheel of fortune inside its fade in the lobby, and the boot scene's Steam store kept inactive (the bridge
// activates only the Unity store's).
using System;
using System.IO;
using UnityEngine;

public static class ShopScene
{
    // The server's tables: three products and an offer held by the account (basicSync "off"), two live events (free tea
    // and a message) whose content is 3 and 4, a wheel whose draw always gives 3 energy, and a new account's balances.
    const string Data = @"{
        ""products"": [
            { ""pid"": ""gems100"", ""t"": 0, ""h"": 100, ""a"": 1, ""d"": 1, ""i"": 1, ""dp"": ""0,99"" },
            { ""pid"": ""gems500"", ""t"": 0, ""h"": 500, ""a"": 1, ""d"": 1, ""i"": 2, ""dp"": ""3,99"" },
            { ""pid"": ""tea20"", ""t"": 0, ""e"": 20, ""a"": 1, ""d"": 1, ""i"": 3, ""dp"": ""1,99"" },
            { ""pid"": ""offer300"", ""t"": 0, ""h"": 300, ""e"": 10, ""o"": 1, ""a"": 1, ""d"": 1, ""i"": 4, ""dp"": ""4,99"" } ],
        ""offers"": [{ ""pid"": ""offer300"" }],
        ""liveEvents"": [
            { ""eventType"": 1, ""liveEventId"": ""teaparty"", ""contentIndex"": 3, ""endsInSeconds"": 3600 },
            { ""eventType"": 0, ""liveEventId"": ""news"", ""contentIndex"": 4, ""endsInSeconds"": 7200 } ],
        ""wheel"": [{ ""it"": 0, ""a"": 25, ""w"": 0 }, { ""it"": 1, ""a"": 3, ""w"": 1 }],
        ""dropChances"": [{ ""it"": ""wofResourcesGems"", ""dc"": 60, ""dcx"": 60 }, { ""it"": ""wofResourcesTea"", ""dc"": 40, ""dcx"": 40 }],
        ""start"": { ""h"": 5, ""e"": 2, ""spns"": 1 } }";

    public const int StartDiamonds = 5, StartEnergy = 2;

    // A start of the game for a player past onboarding, on the shop's content and server, run until the lobby has loaded;
    // then `more` drives it.
    public static string Run(Action<StringWriter, SceneLobbyManager2> more)
    {
        using Cdn cdn = ProfileScene.Content();
        foreach ((int index, string id) in new[] { (3, "teaparty"), (4, "news") })
            cdn.Bundle("ablec" + index + id, Cdn.Asset<AssetLiveEventContent>("assetLiveEventContent" + index,
                new { index, thumbnailLargeFramesFront = new[] { "front" + index }, logo = "logo" + index }));
        string dir = ProfileScene.AccountWithAFinishedChapter();
        using var server = new ServerData(dir, Data);
        return ProfileScene.Lobby(dir, more);
    }

    // The purchasing view that its bundle's scene built: three tiles of each kind, and graphics for each product.
    public static PurchasingViewManager FillPurchasingView()
    {
        PurchaseManagerBridge.Instance.purchasingManagerSteam.gameObject.SetActive(false);
        PurchasingViewManager view = AssetsManager.Instance.GetPurchasingViewManager();
        LobbyScene.Add<AnimationTextIncrement>(view.teaText.gameObject);
        LobbyScene.Add<AnimationTextIncrement>(view.diamondsText.gameObject);
        for (int i = 0; i < 3; i++)
        {
            view.regularProductThumbnailsHard.Add(Tile(view, "hard" + i));
            view.regularProductThumbnailsEnergy.Add(Tile(view, "energy" + i));
            view.offerProductThumbnails.Add(Tile(view, "offer" + i));
        }
        foreach (string id in new[] { "gems100", "gems500", "tea20", "offer300" })
            view.productThumbnailsGraphics.Add(new ProducThumbnailGraphics { id = id, spriteWide = Art(id + "wide"), spriteSquare = Art(id + "square"), spriteOffer = Art(id + "offer") });
        return view;
    }

    // The wheel of fortune: a WheelItem on the lobby's wheel object, which sits hidden in its fade until the lobby opens it.
    // The lobby's opening transition ends on the profile's close button, so the profile is there too.
    public static WheelItem FillWheel(SceneLobbyManager2 lobby)
    {
        ProfileScene.Build(lobby);
        lobby.wheelFade.SetActive(false);
        lobby.wheelItem.transform.SetParent(lobby.wheelFade.transform, false);
        return LobbyScene.Add<WheelItem>(lobby.wheelItem);
    }

    static ProductThumbnailManager Tile(PurchasingViewManager view, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(view.transform, false);
        return LobbyScene.Add<ProductThumbnailManager>(go);
    }

    static Sprite Art(string name) => new Sprite { name = name };
}
