/*
 * Exercises the coin economy through the headless host: the HUD coin label, the shop panels,
 * unpaid and paid store purchases, free-coin tasks, the video cooldown, the daily chest, the lucky
 * wheel after a won level, and the two timed offers. BootToMap boots with the daily reward marked
 * as taken so its popup stays shut, and each test adds the service data it needs as name and JSON
 * pairs. Purchases stay unpaid until a test sets the purchase plugin's PayForPurchases flag.
 * Links, ads and billing calls show up as tagged lines in Headless.Lines, which the tests count.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Norbevex.Foundation.Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestGame;

/// <summary>
/// Coins, shop, purchases, free coins, ads, lucky wheel, daily reward and offers, played through
/// the host as a player does.
/// </summary>
public class ShopAndRewardTests
{
    private readonly GameHost host = new GameHost();
    /// <summary>
    /// Each test instance gets its own new temporary folder, so nothing stored by one test reaches
    /// another.
    /// </summary>
    private readonly string dataFolder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Looked up on every use, so it finds the inventory of the latest boot.
    /// </summary>
    private ConsumableInventory Inventory => ServiceLocator.Find<ConsumableInventory>();

    /// <summary>
    /// Boots on the data folder with these services' data stored, as an earlier visit would have
    /// left it, and today's daily reward already taken.
    /// </summary>
    private void BootToMap(params string[] stored)
    {
        // The caller's name and JSON pairs come first, followed by the pair for the daily reward.
        Boot(host, dataFolder, stored.Concat(new[] { "DailyRewardManager", DailyRewardTaken() }).ToArray());
    }

    [Fact]
    public void TheHudCoinCountFollowsGrantsAndSpendsAndNeverGoesBelowZero()
    {
        BootToMap();

        Inventory.Add(new ConsumableCoin(), 1500);
        // Two seconds let the label catch up with the new value; it shows thousands with a comma.
        host.Wait(2);
        Assert.Equal("1,500", Text("hud/coins/coinLabel"));

        // Consuming 2000 from a balance of 1500 changes nothing: the count stays at 1500.
        Inventory.Consume(new ConsumableCoin(), 2000);
        host.Wait(2);
        Assert.Equal(1500, Coins());
        Assert.Equal("1,500", Text("hud/coins/coinLabel"));

        // Consuming exactly the balance is allowed and leaves 0.
        Inventory.Consume(new ConsumableCoin(), 1500);
        host.Wait(2);
        Assert.Equal("0", Text("hud/coins/coinLabel"));
    }

    [Fact]
    public void TheShopListsTheConfiguredItemsWithPricesAndDiscountsInTheSmallBigAndTheFullPanel()
    {
        BootToMap();

        // The plus icon opens the compact shop with its small and big items. MoreButton switches
        // to the panel of all items, and both panels must list the same prices, discount and
        // names.
        host.Tap("hud/OnClickPlusIcon");
        string compact = host.Screen();
        host.Tap("MoreButton");
        string full = host.Screen();

        foreach (var screen in new[] { compact, full })
        {
            Assert.Contains("mainPrice \"99,900\"", screen);
            Assert.Contains("currentPrice \"79,900\"", screen);
            Assert.Contains("discountAmountLabel \"20%\"", screen);
            Assert.Contains("itemNameText \"Big bundle\"", screen);
            Assert.Contains("priceText \"19,900 تومان\"", screen);
        }
        Assert.Contains("smallBigItemsPanel", compact);
        Assert.Contains("allItemsPanel", full);
        Assert.DoesNotContain("smallBigItemsPanel", full);
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndAPaidOneIsVerifiedAndGrantedOnce()
    {
        BootToMap();
        host.Tap("hud/OnClickPlusIcon");

        // With the flag unset the purchase goes unpaid and nothing is granted.
        host.Tap("bigItems/ShopBigItem(Clone)/BuyButton");
        host.Wait(2);
        Assert.Equal(0, Coins());

        BazaarPurchasePlugin.PayForPurchases = true;
        host.Tap("bigItems/ShopBigItem(Clone)/BuyButton");
        host.Wait(2);

        // The paid big bundle grants 5000 coins, two wild cards and two level entries, and the
        // billing log shows a single consume for it.
        Assert.Equal(5000, Coins());
        Assert.Equal(2, Inventory.GetStockNumber(new ConsumableWildCard()));
        Assert.Equal(2, Inventory.GetStockNumber(new ConsumableLevelEntry()));
        Assert.Single(Headless.Lines.FindAll(line => line == "[billing] consume big_bundle"));
    }

    [Fact]
    public void FreeCoinTasksOpenTheirLinkAndPayOnceOrAfterTheirCooldownAndAMissingAppIsSaidSo()
    {
        // The video and WhatsApp tasks are stored as used just now. The SMS task was last used a
        // day and a minute ago, so its interval has passed.
        BootToMap("CreditManager", JsonUtility.ToJson(new CreditManagerPersistentLoader.Data
        {
            lastAdvertisementTime = SecondsAgo(0), lastWhatsappTime = SecondsAgo(0), lastSmsTime = SecondsAgo(86400 + 60)
        }));
        host.Tap("hud/OnClickFreeCoin");

        // With the app not installed, the task logs its message line and opens no link.
        host.Tap("telegram/OnButton");
        Assert.Contains("[message] برنامه مورد نظر یافت نشد", Headless.Lines);
        Assert.DoesNotContain(Headless.Lines, line => line.StartsWith("[OpenURL]"));

        // Both invite taps open the SMS link and both rate taps open rate's link once in total;
        // together the two tasks pay 300.
        host.Tap("invite/OnButton");
        host.Wait(3);
        host.Tap("invite/OnButton");
        host.Wait(3);
        host.Tap("rate/OnButton");
        host.Wait(3);
        host.Tap("rate/OnButton");
        host.Wait(3);

        Assert.Equal(100 + 200, Coins());
        Assert.Equal(2, Headless.Lines.Count(line => line.StartsWith("[OpenURL] sms:?body=")));
        Assert.Single(Headless.Lines.FindAll(line => line == "[OpenURL] https://example.org/survey"));
    }

    [Fact]
    public void WithTheAppsInstalledTelegramPaysOnceAndWhatsAppOnceAnInterval()
    {
        BootToMap();
        // Installing both packages makes their app checks pass.
        Headless.InstallPackage("org.thunderdog.challegram");
        Headless.InstallPackage("com.whatsapp");
        host.Tap("hud/OnClickFreeCoin");

        foreach (string task in new[] { "telegram", "telegram", "whatsapp", "whatsapp" })
        {
            host.Tap(task + "/OnButton");
            host.Wait(3);
        }

        // Telegram pays once and WhatsApp once in its interval, 300 in all. Each tap still opens
        // its link, so each link appears twice.
        Assert.Equal(200 + 100, Coins());
        Assert.Equal(2, Headless.Lines.Count(line => line == "[OpenURL] https://example.org/telegram"));
        Assert.Equal(2, Headless.Lines.Count(line => line.StartsWith("[OpenURL] whatsapp://send?text=")));
        Assert.DoesNotContain("[message] برنامه مورد نظر یافت نشد", Headless.Lines);
    }

    [Fact]
    public void DuringTheAdCooldownTheVideoButtonShowsTheTimeLeftAndIgnoresTaps()
    {
        // The last ad was 100 seconds ago. The timer shows 0:03:xx left, and a tap neither
        // requests an ad nor pays.
        BootToMap("CreditManager", JsonUtility.ToJson(new CreditManagerPersistentLoader.Data
        {
            lastAdvertisementTime = SecondsAgo(100), lastWhatsappTime = SecondsAgo(0), lastSmsTime = SecondsAgo(0)
        }));
        host.Tap("hud/OnClickFreeCoin");

        host.Tap("video/OnButton");
        host.Wait(3);

        Assert.StartsWith("0:03:", Text("video/timerPanel/timerText"));
        Assert.DoesNotContain(Headless.Lines, line => line.StartsWith("[ad] tapsell request"));
        Assert.Equal(0, Coins());
    }

    [Fact]
    public void TheDailyChestGrantsCoinsAndEntriesAtTheStartOfAVisitOnlyOnceAnInterval()
    {
        // Booting without taken-reward data opens the daily reward popup.
        Boot(host, dataFolder);
        // The first tap opens the chest and shows its reward; the second tap collects it.
        host.Tap("Popup_DailyReward(Clone)/OnButton#1");
        host.Wait(2);
        int coins = int.Parse(Text("rewardPanel/coinText"));
        string entryText = Text("rewardPanel/freeEntryText");
        // The entry text is empty when the chest gives no entries; otherwise its first word is the
        // count.
        int entries = entryText == "" ? 0 : int.Parse(entryText.Split(' ')[0]);
        host.Tap("Popup_DailyReward(Clone)/OnButton#1");
        host.Wait(3);

        Assert.Equal(coins, Coins());
        Assert.Equal(entries, Inventory.GetStockNumber(new ConsumableLevelEntry()));
        Assert.Equal(0, coins % 500);

        // A second boot on the same folder within the interval shows no popup, while one stored as
        // taken a day and a minute ago shows it.
        Boot(host, dataFolder);
        Assert.Null(Popup<Popup_DailyReward>());

        Boot(host, dataFolder, "DailyRewardManager", DailyRewardTaken(86400 + 60));
        Assert.NotNull(Popup<Popup_DailyReward>());
    }

    /// <summary>
    /// Plays level 4 of the first house, the one before its lucky level, on one ace over a king,
    /// and wins it.
    /// </summary>
    private void WinTheLevelBeforeTheLuckyLevel()
    {
        var levelManager = ServiceLocator.Find<LevelManager>();
        // A level built here with one ace of hearts on the tableau and a king of clubs as the only
        // deck card, drawn as the first target. The single tap plays the ace on the king and
        // clears the board.
        var level = new LevelConfig { id = 4, chunkId = 1, levelIndex = 4, pyramidId = 1 };
        level.drawPileCards.Add(new LevelConfig.CardEditorData { id = 101, rank = 13, suit = CardConfig.Suit.Clubs });
        level.cardPriorities.Add(new LevelConfig.CardEditorData { id = 1, rank = 1, suit = CardConfig.Suit.Hearts });
        levelManager.GetLevelDataById(4).isUnlocked = true;
        levelManager.SetCurrentLevelByConfig(level);
        SceneManager.LoadScene("Game");
        host.Wait(5);
        host.Find<GamePresenter>().GetCardPresenterOf(1).OnPointerClick(null);
        host.Wait(5);
    }

    [Fact]
    public void AfterTheLevelBeforeALuckyLevelTheWheelOpensItsFreeSpinPaysAndThePremiumSpinIsAPurchase()
    {
        BootToMap();
        WinTheLevelBeforeTheLuckyLevel();
        // The sum of all stock, so any prize raises it whatever item the wheel lands on.
        int stock = Inventory.GetInventoryItems().Sum(item => item.Value);

        host.Tap("Popup_Win(Clone)/LuckyWheel");
        host.Wait(8);
        Assert.NotNull(Popup<Popup_LuckyWheel>());
        host.Tap("normalSide/SpinNormalWheel");
        // Twenty seconds let the wheel stop and pay out.
        host.Wait(20);

        Assert.True(Inventory.GetInventoryItems().Sum(item => item.Value) > stock);
        // The free spin also records one round won on lucky level 5.
        Assert.Equal(1, ServiceLocator.Find<LevelManager>().GetLevelDataById(5).roundWon);

        host.Tap("normalSide/GetNormalWheelReward");
        host.Wait(2);
        stock = Inventory.GetInventoryItems().Sum(item => item.Value);
        // The premium spin is a store purchase. Unpaid here, the billing log records a cancel, the
        // button stays usable and the stock is unchanged.
        host.Tap("premiumSide/OnClickSpinPremiumButton");
        host.Wait(2);
        Assert.Contains("[billing] purchase lucky_wheel_premium: cancelled by the user", Headless.Lines);
        Assert.True(Popup<Popup_LuckyWheel>().premiumSpinButton.interactable);
        Assert.Equal(stock, Inventory.GetInventoryItems().Sum(item => item.Value));

        // Trying to close the premium side opens the lucky wheel shop.
        host.Tap("premiumSide/TryToClosePremiumWheel");
        Assert.NotNull(Popup<Popup_LuckyWheelShop>());
    }

    /// <summary>
    /// Opens the offer from its icon on the map and buys it, paid.
    /// </summary>
    private void PayForTheOfferOf(string icon, string popup)
    {
        // The flag is set before the tap so the offer's purchase is paid.
        BazaarPurchasePlugin.PayForPurchases = true;
        host.Tap("hud/" + icon + "/OnClick");
        host.Tap(popup + "(Clone)/OnTapBuyButton");
        host.Wait(3);
    }

    [Fact]
    public void AfterTheIdleTimeWithFewCoinsTheCustomOfferOpensWithItsTimerAndClosingKeepsIt()
    {
        // The idle timer started 31 minutes ago. With no coins, the custom offer opens once the
        // live-ops popup shown at boot is closed.
        BootToMap("CustomOfferManager", JsonUtility.ToJson(new CustomOfferManagerPersistentLoader.Data
        {
            isIdleTimerActive = true, idleStartTime = SecondsAgo(31 * 60), activeStartTime = "0", coolDownStartTime = "0"
        }));
        host.Tap("Popup_SpecialOfferLiveOps(Clone)/OnTapCloseButton");
        host.Wait(1);

        Assert.Equal("2,000", Popup<Popup_CustomOffer>().coinAmount.text);
        // Closing the offer keeps it on the map, with a timer just under two hours.
        host.Tap("Popup_CustomOffer(Clone)/OnTapCloseButton");
        host.Wait(2);
        Assert.Null(Popup<Popup_CustomOffer>());
        Assert.StartsWith("01:59:", Text("hud/specialOffer/timer"));

        // After the paid purchase the 2,000 coins are granted and the offer is no longer
        // available.
        PayForTheOfferOf("specialOffer", "Popup_CustomOffer");
        Assert.Equal(2000, Coins());
        Assert.False(ServiceLocator.Find<CustomOfferManager>().IsCustomOfferAvailable());
    }

    [Fact]
    public void TheLiveOpsOfferShowsWithItsCountdownAndBuyingIsAPurchase()
    {
        BootToMap();
        // A fresh boot shows the live-ops offer.
        Assert.NotNull(Popup<Popup_SpecialOfferLiveOps>());
        host.Tap("Popup_SpecialOfferLiveOps(Clone)/OnTapCloseButton");

        // Live ops end two days from now and the map is reloaded, so the HUD timer starts just
        // under 48 hours.
        ServiceLocator.Find<LiveOpsManager>().SetEndOfLiveOpsDate(DateTime.Now.AddDays(2));
        SceneManager.LoadScene("MapSaga");
        host.Wait(6);
        Assert.StartsWith("47:59:", Text("hud/liveOpsSpecialOffer/timerPanel/timer"));

        PayForTheOfferOf("liveOpsSpecialOffer", "Popup_SpecialOfferLiveOps");
        // Buying grants 8000 coins and counts one purchased offer.
        Assert.Equal(8000, Coins());
        Assert.Equal(1, ServiceLocator.Find<LiveOpsSpecialOfferManager>().NumberOfPurchasedOffers());
    }
}
