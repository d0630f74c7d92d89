/*
 * Registers a builder with Headless for each popup prefab the game loads from "Popups/TYPE" and
 * for each tutorial suite it loads from "Tutorials/NAME"; no object exists until the game loads
 * that path. GameHost.Boot calls Register after resetting statics and before loading the first
 * scene. Each popup builder runs in a fixed order: the per-popup callback creates and assigns the
 * parts that matter, Buttons adds one child button per handler, and Build.Fill runs last. Fill
 * only sets serialized fields that are still null or destroyed, so every part assigned here
 * survives it and only the rest gets placeholders.
 */
using System;
using System.Linq;
using DalreTor.HexaWord.Presentation.UserIntruction;
using Raltevo.Presentation.Tutorial;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// One prefab per popup at "Popups/TYPE", where UIManager loads it: the popup's objects, parts
    /// that start hidden until the popup shows them, and a button per handler. "Back" buttons
    /// close a popup the way the back key does.
    /// </summary>
    public static class Popups
    {
        /// <summary>
        /// Only records factories. The lambdas below run later, each time the resource loader
        /// builds a path that has not been built yet.
        /// </summary>
        public static void Register()
        {
            Popup<Popup_LevelStart>(popup =>
            {
                // Three inactive children, all named "star", so the popup turns on as many as the
                // level earned.
                popup.starObjects = Hidden(popup.transform, "star", 3);
                // Starts inactive; its text label is a child of it, so it shows only when the
                // popup activates the panel.
                popup.noEntranceObject = Node(popup.transform, "noEntrance", false);
                popup.noEntranceText = Add<RTLTextMeshPro>(popup.noEntranceObject.transform, "noEntranceText");
                // The play button is kept in a field, so it is built here. "OnClickClose" comes
                // from the handler list through Buttons after this callback.
                popup.startPlayButton = Button(popup.transform, popup, "OnClickPlay");
            }, "OnClickClose");
            Popup<Popup_ChallengeLevelStart>(popup =>
            {
                popup.hardnessImages = Hidden(popup.transform, "hardness", 3).ToList();
                popup.starObjects = Hidden(popup.transform, "star", 3);
                popup.noEntranceObject = Node(popup.transform, "noEntrance", false);
                popup.noEntranceText = Add<RTLTextMeshPro>(popup.noEntranceObject.transform, "noEntranceText");
            }, "OnClickPlay", "OnClickClose");
            Popup<Popup_Shop>(popup =>
            {
                // Build.Prefab registers "Prefabs/ShopBigItem", loads it at once, and Fills the
                // root. The popup therefore holds the loaded component, not the ShopItem builder.
                popup.bigItemPrefab = Prefab("ShopBigItem", ShopItem<ShopBigItem>);
                popup.smallItemPrefab = Prefab("ShopSmallItem", ShopItem<ShopSmallItem>);
                popup.smallBigItemsPanel = Node(popup.transform, "smallBigItemsPanel");
                popup.smallBig_bigItemGridLayout = Node(popup.smallBigItemsPanel.transform, "bigItems").transform;
                popup.smallBig_smallItemGridLayout = Node(popup.smallBigItemsPanel.transform, "smallItems").transform;
                // The "more" button sits inside the small-and-big panel and is not kept in any
                // field.
                Button(popup.smallBigItemsPanel.transform, popup, "MoreButton");
                // The all-items panel starts inactive, so only the small-and-big panel is visible
                // at first.
                popup.allItemsPanel = Node(popup.transform, "allItemsPanel", false);
                popup.all_bigItemGridLayout = Node(popup.allItemsPanel.transform, "bigItems").transform;
                popup.all_smallItemGridLayout = Node(popup.allItemsPanel.transform, "smallItems").transform;
            }, "CloseButton");
            Popup<Popup_PauseMenu>(popup =>
            {
                // These fields hold the buttons' GameObjects, not the Button components.
                popup.BackToMap = Button(popup.transform, popup, "OnClickBackToMapButton").gameObject;
                popup.ExitGame = Button(popup.transform, popup, "OnClickExitButton").gameObject;
            }, "ShopButton", "SettingButton", "Back");
            Popup<Popup_Setting>(popup =>
            {
                popup.musicSlider = Add<Slider>(popup.transform, "musicSlider");
                // GameHost.Slide sets Slider.value, which raises onValueChanged. This listener
                // then carries the change to the popup's handler.
                popup.musicSlider.onValueChanged.AddPersistentListener(popup, "OnMusicSliderChange");
                // Each slider's "off" marker is its child and starts hidden.
                popup.musicOffLine = Node(popup.musicSlider.transform, "off", false);
                popup.soundSlider = Add<Slider>(popup.transform, "soundSlider");
                popup.soundSlider.onValueChanged.AddPersistentListener(popup, "OnSoundSliderChange");
                popup.soundOffLine = Node(popup.soundSlider.transform, "off", false);
            }, "HelpButton", "Credits", "SupportEmail", "MoreGames", "Back");
            // A null builder leaves everything but the handler buttons to Fill.
            Popup<Popup_Help>(null, "Back");
            Popup<Popup_Credits>(null, "Back");
            // The code opens it with no message, so its question is the prefab's own.
            Popup<Popup_Confirmation>(popup => (popup.messageLabel = Add<RTLTextMeshPro>(popup.transform, "messageLabel")).text = "آیا مطمئن هستید؟", "OnClickYesButton", "OnClickNoButton");
            // Only the OK handler button; all other fields come from Fill.
            Popup<Popup_Message>(null, "ClickOk");
            Popup<Popup_RateUs>(popup =>
            {
                // Five hidden stars, one for each rating button below.
                popup.starsObject = Hidden(popup.transform, "star", 5);
                // All five buttons are named "StarButton" and each passes its index as the
                // argument. For example, the third one calls StarButton(2).
                for (int i = 0; i < 5; i++)
                    Button(popup.transform, popup, "StarButton", i);
                popup.submitButton = Button(popup.transform, popup, "OnClickSubmit");
                // A Button ignores a click while it is not interactable, so GameHost.Tap on submit
                // does nothing until the popup turns interactable on.
                popup.submitButton.interactable = false;
                // The submit image sits on the button's own object, not on a child.
                popup.submitImage = popup.submitButton.gameObject.AddComponent<Image>();
            }, "OnClickCancelButton");
            Popup<Popup_DailyReward>(popup =>
            {
                // Two "OnButton" children are built. Only the second is kept in claimButtonObject,
                // and that one starts inactive, so at first only the first is visible.
                Button(popup.transform, popup, "OnButton");
                popup.claimButtonObject = Button(popup.transform, popup, "OnButton").gameObject;
                popup.claimButtonObject.SetActive(false);
                // The reward panel starts hidden; both reward labels are its children.
                popup.rewardPanel = Node(popup.transform, "rewardPanel", false);
                popup.coinText = Add<RTLTextMeshPro>(popup.rewardPanel.transform, "coinText");
                popup.freeEntryText = Add<RTLTextMeshPro>(popup.rewardPanel.transform, "freeEntryText");
                popup.coinRectTransform = popup.coinText.gameObject.AddComponent<RectTransform>();
            });
            // No builder and no handlers: the prefab is a bare popup whose fields all come from
            // Fill.
            Popup<Popup_CoinRewardFlow>(null);
            Popup<Popup_FreeCoin>(popup =>
            {
                // Every social item gets a hidden "doItAgainPanel"; the video item below gets a
                // hidden "timerPanel" instead.
                popup.telegramItem = CreditItem<CreditItem>(popup, "telegram", "doItAgainPanel");
                popup.instagramItem = CreditItem<CreditItem>(popup, "instagram", "doItAgainPanel");
                popup.inviteItem = CreditItem<CreditItem>(popup, "invite", "doItAgainPanel");
                popup.whatsappItem = CreditItem<CreditItem>(popup, "whatsapp", "doItAgainPanel");
                popup.rateItem = CreditItem<CreditItem>(popup, "rate", "doItAgainPanel");
                popup.videoItem = CreditItem<CreditVideoItem>(popup, "video", "timerPanel");
                // This reads timerPanel back from the item, which works only because CreditItem
                // just stored it there by name.
                popup.videoItem.timerText = Add<RTLTextMeshPro>(popup.videoItem.timerPanel.transform, "timerText");
            }, "Back");
            Popup<Popup_Harvest>(popup =>
            {
                // The grid is nested under the scroll content, not placed directly under the
                // popup.
                popup.scrollContent = Node(popup.transform, "scrollContent").transform;
                popup.gridLayoutParent = Node(popup.scrollContent, "grid").transform;
            }, "CollectButton", "CloseButton", "LeftButton", "RightButton");
            // No handler list: every lucky-wheel button is built inside LuckyWheel.
            Popup<Popup_LuckyWheel>(LuckyWheel);
            Popup<Popup_LuckyWheelShop>(popup =>
            {
                // Both messages are the bare format "{0}", so formatting leaves only the argument.
                // For example, 250 formats to "250".
                popup.message = "{0}";
                popup.priceMessage = "{0}";
            }, "OnClickSpinButton", "Back");
            Popup<Popup_CustomOffer>(null, "OnTapBuyButton", "OnTapCloseButton");
            Popup<Popup_SpecialOfferLiveOps>(null, "OnTapBuyButton", "OnTapCloseButton");
            // As above, the label format is just its argument.
            Popup<Popup_ChunkFinish>(popup => popup.labelText = "{0}", "OnClickOkButton");
            Popup<Popup_Win>(popup =>
            {
                popup.starObjects = Hidden(popup.transform, "star", 3);
                popup.nextLevelButton = Button(popup.transform, popup, "NextLevel").gameObject;
                popup.luckyWheelButton = Button(popup.transform, popup, "LuckyWheel").gameObject;
                // retryButton holds the Button component, while the other two fields hold
                // GameObjects.
                popup.retryButton = Button(popup.transform, popup, "RetryGame");
            }, "Back");
            // Only the next-level button is kept in a field; the retry and back buttons come from
            // the handler list.
            Popup<Popup_Lose>(popup => popup.nextLevelButton = Button(popup.transform, popup, "NextLevel").gameObject, "RetryGame", "Back");
            Popup<Popup_ChallengeWin>(popup =>
            {
                // The start content is visible and the win content hidden. Stars, buttons and
                // counters all go under the win content, so they show once the popup swaps the
                // two.
                popup.startContent = Node(popup.transform, "startContent");
                popup.winContent = Node(popup.transform, "winContent", false);
                // Adding a RectTransform replaces a GameObject's plain Transform, so the stars
                // become UI rects and the field receives those rects.
                popup.starObjects = Hidden(popup.winContent.transform, "star", 3).Select(star => star.AddComponent<RectTransform>()).ToArray();
                foreach (var handler in new[] { "NextLevel", "RetryGame", "Back" })
                    Button(popup.winContent.transform, popup, handler);
                // These fields are private, so Set writes them by name. A name that matches no
                // field makes GetField return null, and SetValue then throws.
                foreach (var label in new[] { "creditCollected", "levelClearanceReward", "endChallengeReward", "totalReward" })
                    Set(popup, label, Counter(popup.winContent.transform, label));
            });
            Popup<Popup_ChallengeLose>(popup =>
            {
                popup.startContent = Node(popup.transform, "startContent");
                popup.missionStreakBar = MissionStreakBar(popup.startContent.transform);
                popup.levelName = Add<RTLTextMeshPro>(popup.startContent.transform, "levelName");
                // Six check and line marks, each inactive and written to the field of the same
                // name.
                foreach (var mark in new[] { "check1", "unCheck1", "redLine1", "check2", "unCheck2", "redLine2" })
                    Set(popup, mark, Node(popup.startContent.transform, mark, false));
                Button(popup.startContent.transform, popup, "OnClickOk");
                popup.loseContent = Node(popup.transform, "loseContent", false);
                // These strings must match the popup's field names exactly as they stand, or Set
                // throws.
                foreach (var label in new[] { "creditConllected", "levelClearaneReward", "endChallengeReward", "totlaReward" })
                    Set(popup, label, Counter(popup.loseContent.transform, label));
                Button(popup.loseContent.transform, popup, "RetryGame");
                Button(popup.loseContent.transform, popup, "Back");
            });
            Popup<Popup_ShowMission>(popup =>
            {
                // The streak bar goes under "content", not directly under the popup.
                popup.content = Node(popup.transform, "content").transform;
                popup.missionStreakBar = MissionStreakBar(popup.content);
            }, "OnClose");
            // The two loading popups are bare popups filled entirely by Fill.
            Popup<Popup_LoadingScene>(null);
            Popup<Popup_Loading>(null);
            // The map tutorial is a single tap page whose finder targets the level node at chunk
            // 1, level 1.
            Tutorial("Map", suite =>
            {
                var levelNode = Tap<ElementFinderLevelNode, ElementHighlighter>(suite, "map_level_node");
                levelNode.chunkIndex = 1;
                levelNode.levelIndex = 1;
            });
            Tutorial("Level1", suite =>
            {
                // The level config is loaded when the suite is built, not when Register runs.
                Page<InitializerLevel1TutorialPage>(suite, "level1_setup").levelConfig = Resources.Load<LevelConfig>("Levels/1");
                var instruction = Page<TextTutorialPage>(suite, "level1_instruction");
                instruction.message = "کارتی را بزنید که یکی بالاتر یا پایین‌تر از کارت رو باشد.";
                // This button on the instruction page advances the tutorial.
                Button(instruction.transform, instruction, "GoToNextPage");
                // While this page is open, the coin HUD and the in-game settings button are
                // hidden.
                Stage(instruction, "CoinHudSetting", "InGameSettingsButtonSetting");
                // Once a match leaves the jack to play, the jack is lifted above the others and
                // waited for, then the queen it uncovers.
                Page<MatchHintTutorialPage>(suite, "level1_match_hint");
                // The Tap pages are built last, so their step numbers follow the match hint: 4 for
                // the jack page and 5 for the queen page.
                Tap<ElementFinderByCardRank, CardElementHighlighter>(suite, "level1_jack").cardRank = 11;
                Tap<ElementFinderByCardId, CardElementHighlighter>(suite, "level1_queen").cardId = 1;
            });
            Tutorial("Level2", suite =>
            {
                Page<InitializerLevel2TutorialPage>(suite, "level2_setup").levelConfig = Resources.Load<LevelConfig>("Levels/2");
                var matchHint = Page<MatchHintTutorialPage>(suite, "level2_match_hint");
                // This page and the one in Level3 turn the special text off.
                matchHint.isSpecialTextAvailable = false;
                Stage(matchHint, "CoinHudSetting");
                // A wrong draw shows the draw page, and the next draw goes back to the match hint.
                Page<ShowDeckDiscardTutorialPage>(suite, "level2_draw").mainTutorialPageOffset = 1;
            });
            Tutorial("Level3", suite =>
            {
                Page<InitializerLevel3TutorialPage>(suite, "level3_setup").levelConfig = Resources.Load<LevelConfig>("Levels/3");
                var matchHint = Page<MatchHintTutorialPage>(suite, "level3_match_hint");
                matchHint.isSpecialTextAvailable = false;
                Stage(matchHint, "CoinHudSetting");
                // The undo page runs with isHintType set.
                Page<ShowUndoTutorialPage>(suite, "level3_undo").isHintType = true;
            });
            // A single page, so its step number is 1.
            Tutorial("Win", suite => Page<DisableRetryButtonInWinPopupTutorialPage>(suite, "win_retry"));
        }

        /// <summary>
        /// The suite a tutorial of the data opens ("Tutorials/NAME"): its pages in the order they
        /// show.
        /// </summary>
        private static void Tutorial(string name, Action<TutorialSuite> build)
        {
            // The factory runs when "Tutorials/NAME" is first loaded. For example,
            // "Tutorials/Level1" builds a root named "TutorialLevel1".
            Headless.RegisterResource("Tutorials/" + name, () =>
            {
                var suite = new GameObject("Tutorial" + name).AddComponent<TutorialSuite>();
                build(suite);
                // Fill comes after build, so the pages and their hand-set fields are kept and only
                // the remaining nulls are filled.
                Fill(suite.gameObject);
                return suite.gameObject;
            });
        }

        /// <summary>
        /// A page, with the name and step its tutorial event reports when it closes.
        /// </summary>
        private static T Page<T>(TutorialSuite suite, string pageName) where T : TutorialPage
        {
            // Each page is a child named after its type. tutorialStep is read after the child is
            // added, so pages count from 1 in the order they are built: in Level1 the setup page
            // is 1 and the instruction page is 2.
            var page = Add<T>(suite.transform, typeof(T).Name);
            page.pageName = pageName;
            page.tutorialStep = suite.transform.childCount;
            return page;
        }

        /// <summary>
        /// A page that lifts what its finder finds above the rest and waits for a tap on it.
        /// </summary>
        private static TFinder Tap<TFinder, THighlighter>(TutorialSuite suite, string pageName) where TFinder : ElementFinder where THighlighter : ElementHighlighter
        {
            // The finder and highlighter go on the page's own object, not on new children, so they
            // do not change later pages' step numbers.
            var page = Page<InteractiveTutorialPage>(suite, pageName);
            page.elementFinder = page.gameObject.AddComponent<TFinder>();
            page.elementHighlighter = page.gameObject.AddComponent<THighlighter>();
            // The highlighter must point at the same finder as the page. Marking it clickable lets
            // a tap on the lifted element go through.
            page.elementHighlighter.elementFinder = page.elementFinder;
            page.elementHighlighter.clickable = true;
            page.elementHighlighter.sortingLayerName = "UI";
            // The cast is needed because the page stores the finder as an ElementFinder; the
            // caller then sets its own finder's fields.
            return (TFinder)page.elementFinder;
        }

        /// <summary>
        /// The tutorial stage a page opens: the HUD parts it names (TutorialGameSettings) hide.
        /// </summary>
        private static void Stage(TutorialPage page, params string[] hiddenParts)
        {
            // Each name gets the namespace prefix. For example, "CoinHudSetting" becomes
            // "Raltevo.Gameplay.Tutorial.CoinHudSetting".
            var stage = page.gameObject.AddComponent<StageSettingsInitializer>();
            stage.gameSettings = hiddenParts.Select(part => new StageSettingsInitializer.GameSetting { gameSetting = "Raltevo.Gameplay.Tutorial." + part }).ToList();
            // A new event replaces any event the page had, so SetupSettings is its only listener.
            page.OnPageOpened = new UnityEvent();
            page.OnPageOpened.AddPersistentListener(stage, "SetupSettings");
        }

        private static void Popup<T>(Action<T> build, params string[] handlers) where T : SeganX.UIState
        {
            // The key uses the type name. For example, Popup_Shop is registered at
            // "Popups/Popup_Shop".
            Headless.RegisterResource("Popups/" + typeof(T).Name, () =>
            {
                var popup = new GameObject(typeof(T).Name).AddComponent<T>();
                // A null build skips straight to the handler buttons.
                build?.Invoke(popup);
                // Handler buttons come after the callback, so they follow the hand-built children
                // under the popup root.
                Buttons(popup, handlers);
                // Fill runs last, so it fills only what the callback and Buttons left unset.
                Fill(popup.gameObject);
                return popup.gameObject;
            });
        }

        /// <summary>
        /// A label an IntCounter counts up from the number it shows.
        /// </summary>
        private static RTLTextMeshPro Counter(Transform parent, string name)
        {
            // A counter label starts at "0", the number an IntCounter counts up from.
            var label = Add<RTLTextMeshPro>(parent, name);
            label.text = "0";
            return label;
        }

        private static GameObject[] Hidden(Transform parent, string name, int count)
        {
            // The nodes are created active and then turned off.
            var nodes = Nodes(parent, name, count);
            foreach (var node in nodes)
                node.SetActive(false);
            return nodes;
        }

        /// <summary>
        /// A shop tile: its events show the discounted prices or the plain price.
        /// </summary>
        private static T ShopItem<T>() where T : ShopItem
        {
            // The item root has no parent because it becomes a prefab root. Build.Prefab Fills it
            // after this returns.
            var item = new GameObject(typeof(T).Name).AddComponent<T>();
            var badge = Node(item.transform, "badge");
            // The badge, price and discount fields are private, so they are written by name.
            Set(item, "badgeObject", badge);
            Set(item, "badgeText", Add<RTLTextMeshPro>(badge.transform, "badgeText"));
            var price = Node(item.transform, "price");
            Set(item, "priceText", Add<RTLTextMeshPro>(price.transform, "priceText"));
            var discount = Node(item.transform, "discount");
            foreach (var label in new[] { "mainPrice", "currentPrice", "discountAmountLabel" })
                Set(item, label, Add<RTLTextMeshPro>(discount.transform, label));
            // With a discount, the discount block shows and the plain price hides; with no
            // discount, the reverse.
            Set(item, "OnDiscountAvailable", Shows(discount, price));
            Set(item, "OnNoDiscountAvailable", Shows(price, discount));
            // One "BuyButton" child whose click calls the item's BuyButton handler.
            Buttons(item, "BuyButton");
            return item;
        }

        private static UnityEvent Shows(GameObject shown, GameObject hidden)
        {
            var shows = new UnityEvent();
            // The shown object's SetActive(true) listener is added first, ahead of the hidden
            // one's SetActive(false).
            shows.AddPersistentListener(shown, "SetActive", true);
            shows.AddPersistentListener(hidden, "SetActive", false);
            return shows;
        }

        /// <summary>
        /// A free-coin task: its reward shows in the coin panel, or the other panel (done, or the
        /// time left) takes its place.
        /// </summary>
        private static T CreditItem<T>(Popup_FreeCoin popup, string name, string otherPanel) where T : MonoBehaviour
        {
            // The item's panel field names equal the node names. For example, "coinPanel" is both
            // the field and the child.
            var item = Add<T>(popup.transform, name);
            Buttons(item, "OnButton");
            var coinPanel = Node(item.transform, "coinPanel");
            Set(item, "coinPanel", coinPanel);
            Set(item, "coinText", Add<RTLTextMeshPro>(coinPanel.transform, "coinText"));
            Set(item, otherPanel, Node(item.transform, otherPanel, false));
            return item;
        }

        /// <summary>
        /// The mission's step cards, with the sprite sets the bar picks from: suits in the order
        /// Clubs, Diamonds, Hearts, Spades, colours Black then Red, ranks 1 to 13.
        /// </summary>
        internal static MissionStreakBar MissionStreakBar(Transform parent)
        {
            // The step prefab is a plain Image loaded from "Prefabs/missionStep".
            var bar = Add<MissionStreakBar>(parent, "missionStreakBar");
            bar.missionStepPrefab = Prefab("missionStep", () => new GameObject("missionStep").AddComponent<Image>()).gameObject;
            var suits = new[] { "Clubs", "Diamonds", "Hearts", "Spades" };
            var colors = new[] { "Black", "Red" };
            var ranks = Enumerable.Range(1, 13).ToList();
            // Each suit and colour name is passed directly as the sprite name, giving 4 suit
            // sprites and 2 colour sprites.
            bar.suiteCards = suits.Select(Blank<Sprite>).ToList();
            bar.colorCards = colors.Select(Blank<Sprite>).ToList();
            // There are 13 rank sprites, 26 colour-and-rank sprites named like "Red 7", and 52
            // suit-and-rank sprites named like "Hearts 12".
            bar.rankAndEmpty = ranks.Select(rank => Blank<Sprite>(rank.ToString())).ToList();
            bar.rankAndColor = colors.SelectMany(color => ranks.Select(rank => Blank<Sprite>(color + " " + rank))).ToList();
            bar.rankAndSuit = suits.SelectMany(suit => ranks.Select(rank => Blank<Sprite>(suit + " " + rank))).ToList();
            return bar;
        }

        /// <summary>
        /// The free spin's OK appears when the spin ends and turns the wheel premium; the premium
        /// side offers the paid spin and the close, and its OK appears when that spin ends.
        /// </summary>
        private static void LuckyWheel(Popup_LuckyWheel popup)
        {
            // The arrow is a child of "arrowPivot".
            popup.arrow = Add<RectTransform>(Node(popup.transform, "arrowPivot").transform, "arrow");
            popup.arrowImage = popup.arrow.gameObject.AddComponent<Image>();
            popup.normalItemsIcon = WheelItems(popup, "normalItems");
            popup.premiumItemsIcon = WheelItems(popup, "premiumItems");
            popup.normalRightSide = Add<CanvasGroup>(popup.transform, "normalSide");
            // The normal spin passes 0 as its handler argument.
            popup.normalSpinButton = Button(popup.normalRightSide.transform, popup, "SpinNormalWheel", 0);
            popup.okNormalButton = Button(popup.normalRightSide.transform, popup, "GetNormalWheelReward");
            popup.premiumRightSide = Add<CanvasGroup>(popup.transform, "premiumSide");
            popup.premiumPriceLabel = Add<RTLTextMeshPro>(popup.premiumRightSide.transform, "premiumPriceLabel");
            popup.premiumSpinButton = Button(popup.premiumRightSide.transform, popup, "OnClickSpinPremiumButton");
            Button(popup.premiumRightSide.transform, popup, "TryToClosePremiumWheel");
            popup.okPremiumButton = Button(popup.premiumRightSide.transform, popup, "GetPremiumWheelReward");
            // Both icon sets, the normal OK button, the whole premium side and its OK button start
            // hidden. Only the normal side and its spin button show at first.
            foreach (var hidden in new Component[] { popup.normalItemsIcon, popup.premiumItemsIcon, popup.okNormalButton, popup.premiumRightSide, popup.okPremiumButton })
                hidden.gameObject.SetActive(false);
            // Four arrays of eight names each. For example, "normalRotationItems1" through
            // "normalRotationItems8".
            foreach (var field in new[] { "normalRotationItems", "premiumRotationItems", "normalItemsSelection", "premiumItemsSelection" })
                Set(popup, field, Enumerable.Range(1, 8).Select(item => field + item).ToArray());
            // Fill runs here so that both spin-finish events exist before listeners are added to
            // them. The later Fill in Popup leaves them unchanged because they are no longer null.
            Fill(popup.gameObject);
            popup.onNormalSpinFinish.AddPersistentListener(popup.okNormalButton.gameObject, "SetActive", true);
            popup.onPremiumSpinFinish.AddPersistentListener(popup.okPremiumButton.gameObject, "SetActive", true);
        }

        private static LuckyWheelItemsIcon WheelItems(Popup_LuckyWheel popup, string name)
        {
            // Each icon set gets a CanvasGroup and eight "item" children, and each item gets two
            // "rewardAmount" labels.
            var items = Add<LuckyWheelItemsIcon>(popup.transform, name);
            items.gameObject.AddComponent<CanvasGroup>();
            items.itemIcons = Children<LuckyWheelItemIcon>(items.transform, "item", 8);
            foreach (var item in items.itemIcons)
                item.rewardAmountLabel = Children<RTLTextMeshPro>(item.transform, "rewardAmount", 2);
            return items;
        }
    }
}
