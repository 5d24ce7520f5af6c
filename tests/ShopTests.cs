// The shop's jobs from the lobby of the host's start, on the server's tables and content that the test writes
// (ShopScene.cs): products listed and bought, the wheel of fortune, live events and offers.
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[Collection("Engine")]
public class ShopTests
{
    /// <summary>
    /// The shared generic popup, read afresh at each use, so a check always sees its current state.
    /// </summary>
    static GenericPopupManager Popup => CommonUserInterface.Instance.genericPopup;

    /// <summary>
    /// True only while the popup is shown and its body equals the localized text for the key, so a
    /// hidden popup still holding that text does not count.
    /// </summary>
    static bool Shows(string key) => Popup.gameObject.activeInHierarchy && Popup.textBody.text == HostRun.Text(key);

    /// <summary>
    /// Reads the chosen label of the tiles that are active, in list order, skipping those left
    /// inactive; FillPurchasingView adds three tiles of each kind, so two diamond products yield
    /// just ["100", "500"].
    /// </summary>
    static string[] Amounts(System.Collections.Generic.List<ProductThumbnailManager> tiles, System.Func<ProductThumbnailManager, TMPro.TextMeshProUGUI> amount) =>
        tiles.Where(t => t.gameObject.activeSelf).Select(t => amount(t).text).ToArray();

    [Fact]
    public void TheDiamondsButtonOpensTheShopWhoseProductsAreDeclinedOrPaidAndCredited()
    {
        // The shop's tables give the new account 5 diamonds and 2 energy, the StartDiamonds and
        // StartEnergy that the asserts build on.
        ShopScene.Run((log, lobby) =>
        {
            PurchasingViewManager view = ShopScene.FillPurchasingView();
            lobby.OnBuyHardCurrencyClick();
            Assert.True(Engine.RunUntil(() => view.gameObject.activeInHierarchy, 120), log.ToString());
            // The view has just become active; two more frames pass before its tile texts are
            // read.
            Engine.RunFrames(2);
            // The server's products, each in its kind of tile; the shop opens on its diamonds side.
            Assert.Equal(new[] { "100", "500" }, Amounts(view.regularProductThumbnailsHard, t => t.hardCurrencyAmountText));
            // The prices are the table's "dp" strings followed by "US$".
            Assert.Equal(new[] { "0,99 US$", "3,99 US$" }, Amounts(view.regularProductThumbnailsHard, t => t.pricingText));
            Assert.Equal(new[] { "20" }, Amounts(view.regularProductThumbnailsEnergy, t => t.energyAmountText));
            // offer300 is the one product with "o": 1, so it alone fills an offer tile, showing
            // its 300 diamonds.
            Assert.Equal(new[] { "300" }, Amounts(view.offerProductThumbnails, t => t.hardCurrencyAmountText));
            Assert.True(view.hardCurrencyTrigger.activeSelf && !view.energyTrigger.activeSelf);

            view.PurchaseProduct("gems100");
            // NextPurchasePays is not yet set, so this first purchase ends on the declined
            // message.
            Assert.True(Engine.RunUntil(() => Shows("pmtdeclined"), 120), log.ToString());

            // An empty product id starts nothing.
            int asked = log.ToString().Split("Store stand-in: purchase of").Length;
            view.PurchaseProduct("");
            Engine.RunFrames(60);
            Assert.Equal(asked, log.ToString().Split("Store stand-in: purchase of").Length);

            StoreStandIn.NextPurchasePays = true;
            view.PurchaseProduct("gems500");
            Assert.True(Engine.RunUntil(() => Shows("pmtsuccess"), 180), log.ToString());
            Assert.Contains("answered basicSync, processTransaction", log.ToString());
            // The paid purchase passes through the server's basicSync and processTransaction
            // before the store confirms it.
            Assert.Contains("Store stand-in: confirmed gems500", log.ToString());

            // Back in the lobby, its diamonds are the ones that the purchase's sync reported.
            view.OnPurchasingViewLeave();
            Assert.True(Engine.RunUntil(() => !view.gameObject.activeInHierarchy, 120));
            Engine.RunFrames(2);
            // 5 starting diamonds plus the 500 bought, so the lobby must show "505".
            Assert.Equal((ShopScene.StartDiamonds + 500).ToString(), lobby.diamondsText.text);
        });
    }

    [Fact]
    public void TheWheelOpensWithItsBundlesArtStopsOnTheDrawnPrizeAndWithoutSpinsOffersMore()
    {
        ShopScene.Run((log, lobby) =>
        {
            WheelItem wheel = ShopScene.FillWheel(lobby);
            lobby.OnWheelOfFortuneClick();
            // FillWheel left the wheel inside its hidden fade, so this waits for the lobby's click
            // to open it.
            Assert.True(Engine.RunUntil(() => wheel.isActiveAndEnabled, 300), log.ToString());
            Engine.RunFrames(2);
            Assert.Equal(AssetsManager.Instance.profileDataAsset4.wheelStarsSprites.Select(s => s.name), new[] { "star0", "star1" });
            Assert.Equal(AssetsManager.Instance.profileDataAsset4.wheelStarsSprites, wheel.GetComponentsInChildren<ImageFrameAnimation>(true)[0].framesSD);
            // The first opening explains the wheel.
            Assert.True(Engine.RunUntil(() => Shows("woftutorial0"), 60));
            Popup.buttonPositive.onClick.Invoke();

            wheel.OnSpinWheelButtonPointerDown();
            Engine.RunFrames(5);
            wheel.OnSpinWheelButtonPointerUp();
            string congrats = HostRun.Text("congratstitle");
            Assert.True(Engine.RunUntil(() => Popup.gameObject.activeInHierarchy && Popup.textTitle.text == congrats, 300), log.ToString());
            // The server drew 3 energy, the wheel's sixth slot (36 degrees each), and credited it.
            Transform disc = wheel.GetComponentsInChildren<Transform>(true).First(t => t.name == "wheelAnimation");
            // Slot index 5 at 36 degrees a slot gives -180 degrees, and one further full turn
            // makes -540 about z.
            Assert.Equal(Quaternion.Euler(0f, 0f, -5 * 36 - 360f), disc.rotation);
            // Energy is read from FirstTypeSpent: 2 at the start plus the 3 drawn gives 5.
            Assert.Equal(ShopScene.StartEnergy + 3, Account.Current.FirstTypeSpent.GetValue());
            // No tokens are left after the spin, which is why the next press offers more spins
            // instead of spinning.
            Assert.Equal(0, Account.Current.Tokens.GetValue());

            wheel.OnSpinWheelButtonPointerDown();
            Engine.RunFrames(2);
            Assert.Equal(HostRun.Text("spinstitlenomorespins"), CommonUserInterface.Instance.genericPopupThreeButtonsInside.textTitle.text);
            Assert.True(CommonUserInterface.Instance.genericPopupThreeButtonsInside.gameObject.activeInHierarchy);

            // A spin whose request fails stops the wheel with the error alone, no prize.
            Popup.buttonPositive.onClick.Invoke();
            // One token lets the press start a spin; the dispatched exception event then fails its
            // request, and 300 frames let the wheel come to rest.
            Account.Current.Tokens.SetValue(1);
            wheel.OnSpinWheelButtonPointerDown();
            EventDispatcher.Instance.Dispatch(WheelItem.onBackendRequestSpinWheelException);
            Engine.RunFrames(300);
            Assert.Equal(HostRun.Text("errortitle"), Popup.textTitle.text);
        });
    }

    [Fact]
    public void LiveEventsShowTheirCardsAndTheHeldOfferOpensItsPopupAndTheShop()
    {
        ShopScene.Run((log, lobby) =>
        {
            // The table's event with type 1 and id "teaparty" makes free tea active.
            Assert.True(LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1));
            CardItem[] cards = lobby.largeItemsParent.GetComponentsInChildren<CardItem>(true);
            // The cards follow the events' content indexes 3 and 4, each taking its art from the
            // bundle that ShopScene.Run wrote.
            Assert.Equal(new[] { "front3", "front4" }, cards.Select(c => c.thumbnail.sprite.name));
            Assert.Equal(new[] { "logo3", "logo4" }, cards.Select(c => c.logo.sprite.name));
            Assert.True(cards.All(c => c.openFocusButton.gameObject.activeSelf));

            PurchasingViewManager view = ShopScene.FillPurchasingView();
            lobby.ShowProductOffer();
            PopupOfferManager offer = CommonUserInterface.Instance.popupOfferManager;
            Assert.True(offer.gameObject.activeInHierarchy);
            Assert.Equal("offer300offer", offer.imageOffer.sprite.name);
            // The offer popup shows offer300's "h" and "e" from the table, 300 diamonds and 10
            // energy.
            Assert.Equal(("+300", "+10"), (offer.diamondsText.text, offer.teaText.text));

            // Its button opens the shop, where the offer is bought as any product is (the diamonds button's test).
            offer.OnGetOfferClick();
            Assert.True(Engine.RunUntil(() => view.gameObject.activeInHierarchy, 120), log.ToString());
        });
    }
}
