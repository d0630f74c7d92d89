/*
 * Builds each game scene in code: Register hands Headless one builder per build index, and each
 * builder creates the scene's GameObjects, sets the fields the game's presenters read, and wires
 * clicks and events to methods named by string. Prefabs come from factory lambdas passed to
 * Prefab, and they nest where one prefab holds another: pyramid, row, challenge node. Every
 * builder calls Fill on its scene root, and Main, MapSaga and Game add their event listeners after
 * that call. Object names matter beyond looks, because they become the path segments that Tree
 * prints and Find resolves; renaming one changes the paths a player types.
 */
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using Norbevex.Foundation.Unity.Configuration;
using Norbevex.Foundation.Unity.Logging;
using Norbevex.Foundation.Unity.TimeManagement;
using Obi;
using Raltevo.Presentation.Tutorial;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The build list: each scene's objects and the wiring its code reads (SceneName values are
    /// the build indexes).
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Pairs each build index, 0 to 5, with a scene name and the method that builds it; these
        /// indexes must stay in step with the game's SceneName values.
        /// </summary>
        public static void Register()
        {
            Headless.RegisterScene(0, "Main", BuildMain);
            Headless.RegisterScene(1, "Splash", BuildSplash);
            Headless.RegisterScene(2, "MapSaga", BuildMapSaga);
            Headless.RegisterScene(3, "Game", BuildGame);
            Headless.RegisterScene(4, "Hub", BuildHub);
            Headless.RegisterScene(5, "Loading", BuildLoading);
        }

        /// <summary>
        /// Main with the services the game finds in its two containers.
        /// </summary>
        private static void BuildMain()
        {
            // Main is the root, and both service containers are made as its children, so every
            // service sits under Main/PrimaryServices or Main/SecondaryServices.
            var main = new GameObject("Main").AddComponent<Main>();
            main.primaryServicesContainer = Node(main.transform, "PrimaryServices");
            var primary = main.primaryServicesContainer.transform;
            // The configuration manager gets the one master loaded from Resources at
            // Configuration/Master; if that asset is absent, Resources.Load yields null and the
            // array holds a null entry.
            Add<UnityConfigurationManager>(primary, "UnityConfigurationManager").configurationMasters =
                new[] { Resources.Load<UnityConfigurationMaster>("Configuration/Master") };
            Add<SeganX.UIManager>(primary, "UIManager").gameObject.AddComponent<Canvas>();
            Add<UnityClock>(primary, "UnityClock");
            // SoundManager's chromaticCardCollect field is set by name through Set, so the string
            // must match the field's declared name.
            Set(Add<SoundManager>(primary, "SoundManager"), "chromaticCardCollect", Blanks<AudioClip>("chromaticCardCollect", 1));
            Add<SceneLoadingManager>(primary, "SceneLoadingManager").loadingType = LoadingType.Scene;
            var logger = Add<UnityInGameMessageLogger>(primary, "InGameMessageLogger");
            logger.messageLabel = Add<RTLTextMeshPro>(logger.transform, "messageLabel");
            // The in-game message label starts hidden and lives under the logger's own object.
            logger.messageLabel.gameObject.SetActive(false);
            Add<UnityTimeManager>(primary, "UnityTimeManager");
            main.secondaryCommonServicesContainer = Node(main.transform, "SecondaryServices");
            var toggles = main.secondaryCommonServicesContainer;
            // Both toggle-activeness components sit on the secondary container; the daily-reward
            // one is created inline below as its listener's target.
            toggles.AddComponent<LiveOpsSpecialOfferToggleActiveness>();
            Fill(main.gameObject);
            // When Main raises onMainInitialized, ToggleDailyRewardActiveness is called on that
            // component with true; the method is named by string, so renaming it breaks this
            // wiring.
            main.onMainInitialized.AddPersistentListener(toggles.AddComponent<DailyRewardToggleActiveness>(), "ToggleDailyRewardActiveness", true);
        }

        private static void BuildSplash()
        {
            Camera();
            var splash = new GameObject("Splash");
            splash.AddComponent<SplashPresenter>();
            splash.AddComponent<SplashDecorator>();
            splash.AddComponent<IntroVideoPlayer>();
            // The version Text and its VersionIcon share one object under Splash.
            Add<Text>(splash.transform, "Version").gameObject.AddComponent<VersionIcon>();
            Fill(splash);
        }

        /// <summary>
        /// The map holds one portion per chunk, in chunk order: the chunk's house and a node for
        /// each of its levels.
        /// </summary>
        private static void BuildMapSaga()
        {
            Camera();
            var map = new GameObject("Map").AddComponent<MapSagaPresenter>();
            map.gameObject.AddComponent<MapDecorator>();
            map.scrollRect = Add<ScrollRect>(map.transform, "scrollRect");
            // The scroll content holds both the portion container and the pin, so the pin scrolls
            // with the map.
            map.scrollRect.content = Add<RectTransform>(map.scrollRect.transform, "content");
            map.mapPortionContent = Add<RectTransform>(map.scrollRect.content, "mapPortionContent");
            map.pinPresenter = Add<PinPresenter>(map.scrollRect.content, "pin");
            var chunkManager = ServiceLocator.Find<ChunkManager>();
            var levelManager = ServiceLocator.Find<LevelManager>();
            // Portions follow chunkIndex, not config order: configs with chunkIndex 2, 0, 1 become
            // portions 1, 2, 3 for chunkIndex 0, 1, 2. Chunks and levels are read from
            // ServiceLocator while the scene is built, so the portion count is fixed from then on.
            var chunks = chunkManager.GetAllConfigs().OrderBy(chunk => chunk.chunkIndex).ToList();
            // Each portion gets a 1-based index, its chunk's id and its level count; only the
            // chunk that is the same object as the list's last gets the end sign. With no chunks
            // the list is empty and numberOfPortions is 0.
            map.mapPortionPrefabs = chunks.Select((chunk, i) => MapPortion(i + 1, chunk.id, levelManager.GetChunkLevelsSortedByIndex(chunk.id).Count, chunk == chunks.Last())).ToList();
            map.numberOfPortions = chunks.Count;
            // Both sizes equal the 1080 step at which MapPortion places portions, so a size change
            // has to be made in all three places together.
            map.scrollRectPotionSizeInPixels = 1080;
            map.mapPortionSizeInPixels = 1080;

            var hud = map.mapHudPresenter = Add<MapHudPresenter>(map.transform, "hud");
            var coins = Add<HudCoinIcon>(hud.transform, "coins");
            // The coin icon's RectTransform is what the map's coinIcon holds, and its label object
            // doubles as the HUD's coinLabel.
            map.coinIcon = coins.gameObject.AddComponent<RectTransform>();
            coins.coinLabel = Add<RTLTextMeshPro>(coins.transform, "coinLabel");
            hud.coinLabel = coins.coinLabel.gameObject;
            // The strings passed to Buttons are MapHudPresenter method names, so a rename there
            // must be matched here.
            Buttons(hud, "OnClickPlusIcon", "OnClickSettings", "OnClickFreeCoin");
            hud.harvestButtonObject = Node(hud.transform, "harvest");
            map.harvestPresenter = Add<HarvestIcon>(hud.harvestButtonObject.transform, "harvestIcon");
            var harvestButton = Add<HarvestButton>(map.harvestPresenter.transform, "OnClickHarvestButton");
            // A tap on the harvest button calls OnClickHarvestButton on the harvest icon, not on
            // the button; the button object just carries the same name.
            harvestButton.onClick.AddPersistentListener(map.harvestPresenter, "OnClickHarvestButton");
            var harvestTimer = map.harvestPresenter.harvestTimer = Add<RTLTextMeshPro>(map.harvestPresenter.transform, "harvestTimer");
            // The passed and total challenge labels are children of the challenge button's object,
            // so they show and hide with it.
            hud.challengeButtonObject = Button(hud.transform, hud, "GoToChallenges").gameObject;
            hud.passedChallengeLabel = Add<RTLTextMeshPro>(hud.challengeButtonObject.transform, "passedChallengeLabel");
            hud.totalChallengeLabel = Add<RTLTextMeshPro>(hud.challengeButtonObject.transform, "totalChallengeLabel");
            hud.specialOfferIcon = Add<SpecialOfferIcon>(hud.transform, "specialOffer");
            Buttons(hud.specialOfferIcon, "OnClick");
            hud.liveOpsSpecialOfferIcon = Add<LiveOpsSpecialOfferIcon>(hud.transform, "liveOpsSpecialOffer");
            // The live-ops timer sits in a timerPanel node between icon and label, giving the path
            // liveOpsSpecialOffer/timerPanel/timer.
            hud.liveOpsSpecialOfferIcon.timer = Add<RTLTextMeshPro>(Node(hud.liveOpsSpecialOfferIcon.transform, "timerPanel").transform, "timer");
            Buttons(hud.liveOpsSpecialOfferIcon, "OnClick");

            var dialogue = Add<DialoguePresenter>(map.transform, "dialogue");
            // The map's dialoguePresenter field is set by name through Set rather than assigned
            // directly.
            Set(map, "dialoguePresenter", dialogue);
            // The panel is made with false passed to Node, and in this code only the two dialogue
            // events below change its active state.
            var panel = Node(dialogue.transform, "panel", false);
            dialogue.characterSpine = Add<Spine.Unity.SkeletonGraphic>(panel.transform, "characterSpine");
            dialogue.dialogueLabel = Add<RTLTextMeshPro>(panel.transform, "dialogueLabel");
            // Next and skip are children of the panel, and Tree does not descend into inactive
            // objects, so neither is listed while the panel is off.
            Button(panel.transform, dialogue, "NextDialogue");
            Button(panel.transform, dialogue, "SkipDialogues");
            Fill(map.gameObject);
            dialogue.onEnableDialogue.AddPersistentListener(panel, "SetActive", true);
            dialogue.onDisableDialogue.AddPersistentListener(panel, "SetActive", false);
            // The harvest button shows once the harvest is ready; until then the time left does.
            map.harvestPresenter.onHarvestReady.AddPersistentListener(harvestButton.gameObject, "SetActive", true);
            map.harvestPresenter.onHarvestReady.AddPersistentListener(harvestTimer.gameObject, "SetActive", false);
            // onTimeRemaining does the reverse of onHarvestReady, so whichever event fired last
            // decides whether the button or the timer shows.
            map.harvestPresenter.onTimeRemaining.AddPersistentListener(harvestButton.gameObject, "SetActive", false);
            map.harvestPresenter.onTimeRemaining.AddPersistentListener(harvestTimer.gameObject, "SetActive", true);
        }

        /// <summary>
        /// Returns the prefab for one map portion; index is 1-based, levelCount sets how many level
        /// nodes it gets, and isLast adds the end sign.
        /// </summary>
        private static MapPortionPresenter MapPortion(int index, int chunkId, int levelCount, bool isLast)
        {
            return Prefab("MapPortion" + index, () =>
            {
                var portion = new GameObject("MapPortion" + index).AddComponent<MapPortionPresenter>();
                portion.index = index;
                // Portions lie side by side, each as wide as the view, their nodes left to right.
                portion.transform.localPosition = new Vector3((index - 1) * 1080, 0, 0);
                portion.chunks = Add<RectTransform>(portion.transform, "chunks");
                // The house icon carries the chunk id and is the only child of chunks.
                Add<ChunkIcon>(portion.chunks, "house").chunkId = chunkId;
                portion.nodes = Add<RectTransform>(portion.transform, "nodes");
                for (int i = 0; i < levelCount; i++)
                    LevelNode(portion.nodes, 120 * i);
                // Only the final portion gets the sign, and a tap on it calls OnClick on the
                // AnqaribIcon.
                if (isLast)
                    Buttons(Add<AnqaribIcon>(portion.transform, "sign"), "OnClick");
                return portion;
            });
        }

        /// <summary>
        /// Builds one level node at x under parent. Every node in a portion has the name
        /// LevelNodeIcon, so with two or more levels Tree tells them apart as LevelNodeIcon#1,
        /// LevelNodeIcon#2 and so on.
        /// </summary>
        private static void LevelNode(Transform parent, float x)
        {
            var node = Add<LevelNodeIcon>(parent, "LevelNodeIcon");
            node.transform.localPosition = new Vector3(x, 0, 0);
            var button = node.gameObject.AddComponent<Button>();
            button.onClick.AddPersistentListener(node, "OnClick");
            // The tutorial interactable points at the same Button whose click calls the node's
            // OnClick.
            node.gameObject.AddComponent<UiButtonTutorialInteractable>().targetButton = button;
            node.normalNode = Node(node.transform, "normal");
            node.levelIndexLabel = Add<RTLTextMeshPro>(node.normalNode.transform, "levelIndexLabel");
            node.platform = Add<Image>(node.normalNode.transform, "platform");
            node.starsContainer = Node(node.normalNode.transform, "stars");
            node.starImage = Add<Image>(node.starsContainer.transform, "starImage");
            node.starSprites = Blanks<Sprite>("stars", 4).ToArray();
            node.levelNodeTypeIcon = Add<Image>(node.transform, "levelNodeTypeIcon");
            // The type icon starts hidden, unlike the node's other parts.
            node.levelNodeTypeIcon.gameObject.SetActive(false);
            node.luckyWheelNode = Node(node.transform, "luckyWheel");
            node.luckyWheelImage = Add<Image>(node.luckyWheelNode.transform, "luckyWheelImage");
        }

        /// <summary>
        /// The game screen: GamePresenter with the dealer, the match reward and the streak coins on
        /// its object, the HUD whose buttons call the presenter, and the card prefabs.
        /// </summary>
        private static void BuildGame()
        {
            Camera();
            var game = new GameObject("Game").AddComponent<GamePresenter>();
            game.gameObject.AddComponent<Dealer_DeterministicAlgorithm>();
            game.gameObject.AddComponent<MatchRewardPresenter>();
            game.gameObject.AddComponent<StreakCoinReward>();
            // Each card kind gets its own prefab, built by CardPrefab from its name; that name
            // decides which special parts start active.
            game.cardPrefab = CardPrefab("Card");
            game.cardPrefabBigCard = CardPrefab("BigCard");
            game.cardPrefabBomb = CardPrefab("BombCard");
            game.cardPrefabLadder = CardPrefab("LadderCard");
            game.cardPrefabBird = CardPrefab("BirdCard");
            // The rope prefab keeps every Obi part, the renderer and the sorting group on one
            // object, and the presenter's fields point at them.
            game.ropePrefab = Prefab("Rope", () =>
            {
                var rope = new GameObject("Rope").AddComponent<RopePresenter>();
                rope.obiCurve = rope.gameObject.AddComponent<ObiCurve>();
                rope.obiRope = rope.gameObject.AddComponent<ObiRope>();
                rope.obiRopeCursor = rope.gameObject.AddComponent<ObiRopeCursor>();
                rope.obiSolver = rope.gameObject.AddComponent<ObiSolver>();
                rope.meshRenderer = rope.gameObject.AddComponent<MeshRenderer>();
                rope.sortingGroup = rope.gameObject.AddComponent<SortingGroup>();
                return rope;
            });
            game.showDiscardedCards = Button(game.transform, game, "ShowDiscardedCards").gameObject;
            game.hideDiscardedCards = Button(game.transform, game, "HideDiscardedCards").gameObject;
            // Hide starts inactive, so at first only ShowDiscardedCards is on screen and tappable.
            game.hideDiscardedCards.SetActive(false);
            game.rightCurtainOpened = Node(game.transform, "rightCurtainOpened", false);

            var hud = game.hudPresenter = Add<GameHudPresenter>(game.transform, "hud");
            hud.coinHudObject = Node(hud.transform, "coins");
            hud.coinLabel = Add<RTLTextMeshPro>(hud.coinHudObject.transform, "coinLabel");
            Button(hud.coinHudObject.transform, hud, "OnClickPlusIcon");
            hud.undoObject = Node(hud.transform, "undo");
            game.undoButton = Button(hud.undoObject.transform, game, "Undo");
            // The game's undoButton and the HUD's undo CanvasGroup are on the same object, so both
            // presenters act on one control.
            hud.undoButton = game.undoButton.gameObject.AddComponent<CanvasGroup>();
            hud.undoPriceLabel = PriceLabel(hud.undoObject, "undoPrice");
            hud.freeUndoLabel = PriceLabel(hud.undoObject, "freeUndo");
            hud.streakObject = Node(hud.transform, "streak");
            // The streak presenter lives under the HUD's streak node but is assigned to the game
            // presenter, not to the HUD.
            game.streakHudPresenter = Add<StreakHudPresenter>(hud.streakObject.transform, "streakHudPresenter");
            game.streakHudPresenter.dotContainerContent = Add<RectTransform>(game.streakHudPresenter.transform, "dots");
            // A template child goes under dots, made with false passed to Node.
            Node(game.streakHudPresenter.dotContainerContent, "template", false);
            // One reward icon for each streak reward type, Card and Coin, each with a sprite from
            // Blank named after it.
            game.streakHudPresenter.streakRewardIcons = new System.Collections.Generic.List<StreakHudPresenter.StreakRewardIcon>
            {
                new StreakHudPresenter.StreakRewardIcon { type = StreakHudPresenter.StreakRewardIcon.Type.Card, icon = Blank<Sprite>("cardReward") },
                new StreakHudPresenter.StreakRewardIcon { type = StreakHudPresenter.StreakRewardIcon.Type.Coin, icon = Blank<Sprite>("coinReward") },
            };
            hud.wildCardObject = Node(hud.transform, "wildCard");
            // A wild-card tap goes to GamePresenter.WildCard, while the panel around it is a HUD
            // field.
            Button(hud.wildCardObject.transform, game, "WildCard");
            hud.wildCardPriceLabel = PriceLabel(hud.wildCardObject, "wildCardPrice");
            hud.freeWildCardLabel = PriceLabel(hud.wildCardObject, "freeWildCard");
            hud.moreCardsObject = Node(hud.transform, "moreCards");
            hud.moreCardsButton = Button(hud.moreCardsObject.transform, game, "MoreCards").gameObject.AddComponent<RectTransform>();
            // Both start slid below the screen; the game shows them once the deck is empty.
            hud.moreCardsButton.anchoredPosition = new Vector2(0, -100);
            hud.moreCardPriceLabel = PriceLabel(hud.moreCardsObject, "moreCardPrice");
            hud.freeMoreCardLabel = PriceLabel(hud.moreCardsObject, "freeMoreCard");
            hud.endGameObject = Node(hud.transform, "endGame");
            // End game gets the same y of -100 as more cards. Tree counts a Selectable with a
            // negative anchored y as off screen, so these buttons are missing from the listing
            // until moved up.
            hud.endGameButton = Button(hud.endGameObject.transform, game, "EndGame").gameObject.AddComponent<RectTransform>();
            hud.endGameButton.anchoredPosition = new Vector2(0, -100);
            hud.menuObject = Node(hud.transform, "menu");
            Button(hud.menuObject.transform, hud, "OnClickSettings");
            // The cheat button hangs directly from the HUD, outside any panel.
            Button(hud.transform, hud, "OnClickCheat");

            var hinter = Add<InGameHinter>(game.transform, "hinter");
            // The hinter's pointer is made with false passed to Node.
            hinter.pointer = Node(hinter.transform, "pointer", false);
            game.missionTrackingPresenter = Add<MissionTrackingPresenter>(game.transform, "mission");
            // passStep is a bare object with only a Transform; the factory returns that Transform,
            // so .gameObject yields the prefab object.
            game.missionTrackingPresenter.passStep = Prefab("passStep", () => new GameObject("passStep").transform).gameObject;
            game.missionTrackingPresenter.missionStreakBar = Popups.MissionStreakBar(game.missionTrackingPresenter.transform);
            // The mission tracker starts inactive, so Tree lists nothing under it until it is
            // turned on.
            game.missionTrackingPresenter.gameObject.SetActive(false);
            Fill(game.gameObject);
            game.onGameStart.AddPersistentListener(hinter, "ActivateHinter");
        }

        /// <summary>
        /// A price label inside the panel that the HUD shows or hides with it.
        /// </summary>
        private static RTLTextMeshPro PriceLabel(GameObject button, string name)
        {
            // Each label sits in a panel of its own name: PriceLabel(undoObject, "undoPrice")
            // gives undo/undoPrice/undoPriceLabel, and "freeUndo" gives
            // undo/freeUndo/freeUndoLabel beside it.
            return Add<RTLTextMeshPro>(Node(button.transform, name).transform, name + "Label");
        }

        /// <summary>
        /// A card: its art flips on the animation root; the special-card parts start hidden
        /// until the card's kind shows them.
        /// </summary>
        private static CardPresenter CardPrefab(string name)
        {
            return Prefab(name, () =>
            {
                var card = new GameObject(name).AddComponent<CardPresenter>();
                card.gameObject.AddComponent<CardTutorialInteractable>();
                card.sortingGroup = card.gameObject.AddComponent<SortingGroup>();
                card.animationPlayer = card.gameObject.AddComponent<AnimationPlayer>();
                card.tweenAnimationController = card.gameObject.AddComponent<CardAnimationController>();
                card.rootAnimationTransform = Node(card.transform, "root").transform;
                // Tree shows front's sprite for a face-up or discarded card and back's sprite
                // otherwise, so both renderers must stay on these fields.
                card.front = Add<SpriteRenderer>(card.rootAnimationTransform, "front");
                card.back = Add<SpriteRenderer>(card.rootAnimationTransform, "back");
                card.birdCardIcon = Add<BirdIcon>(card.rootAnimationTransform, "bird");
                // The bird icon is active only on the BirdCard prefab, and the bomb node below
                // gets true only for BombCard.
                card.birdCardIcon.gameObject.SetActive(name == "BirdCard");
                var bomb = Node(card.rootAnimationTransform, "bomb", name == "BombCard");
                var bombIcon = Add<BombCardIcon>(bomb.transform, "bombCardIcon");
                Add<AnimationPlayer>(bombIcon.transform, "animationPlayer");
                // One text object serves as both the card's and the bomb icon's bombCounter.
                card.bombCounter = bombIcon.bombCounter = Add<RTLTextMeshPro3D>(bombIcon.transform, "bombCounter");
                // These card fields are set by name through Set, so each string must match a field
                // on CardPresenter.
                Set(card, "bombCardIcon", bombIcon);
                Set(card, "bombCardSpine", Add<Spine.Unity.SkeletonAnimation>(bomb.transform, "bombCardSpine"));
                var valueChanger = Add<ValueChangerIcon>(card.rootAnimationTransform, "valueChangerIcon");
                Set(card, "valueChangerIcon", valueChanger);
                var purpleX = Add<Spine.Unity.SkeletonAnimation>(card.rootAnimationTransform, "purpleXCard");
                Set(card, "purpleXCard", purpleX);
                card.purpleNumber = Add<RTLTextMeshPro3D>(purpleX.transform, "purpleNumber");
                card.flower = Add<SpriteRenderer>(card.rootAnimationTransform, "flower");
                card.butterfly = Node(card.rootAnimationTransform, "butterfly");
                // The rope ring hangs from the card, not from the animation root, so moving or
                // flipping root leaves it in place.
                card.ropeRing = Node(card.transform, "ropeRing").transform;
                // These parts start inactive on every card kind. Butterfly and ropeRing go in
                // through their Transforms so that all of them fit one Component array.
                foreach (var part in new Component[] { valueChanger, purpleX, card.flower, card.butterfly.transform, card.ropeRing })
                    part.gameObject.SetActive(false);
                return card;
            });
        }

        private static void BuildHub()
        {
            Camera();
            var hub = new GameObject("Hub").AddComponent<HubPresenter>();
            hub.pyramidPrefab = PyramidPrefab();
            var scroll = Add<ScrollRect>(hub.transform, "pyramids");
            // The ScrollRect's content and the hub's content are the same RectTransform, and
            // Tree's scroll-snap check needs exactly that of a page's parent.
            hub.content = scroll.content = Add<RectTransform>(scroll.transform, "content");
            // With a scroll snap present, Tree lists only the page at
            // round(horizontalNormalizedPosition × (pages − 1)); with 3 pyramids at 0.5, that is
            // page 1, the middle one.
            hub.horizontalScrollSnap = scroll.gameObject.AddComponent<HorizontalScrollSnap>();
            hub.leftButton = Button(hub.transform, hub, "OnClickLeftButton");
            hub.rightButton = Button(hub.transform, hub, "OnClickRightButton");
            hub.challengeHudPresenter = Add<ChallengeHudPresenter>(hub.transform, "hud");
            // The coin label follows coin changes as the map's does.
            var coins = Add<HudCoinIcon>(hub.challengeHudPresenter.transform, "coins");
            // One label is both the challenge HUD's coinValueLabel and the coin icon's coinLabel.
            hub.challengeHudPresenter.coinValueLabel = coins.coinLabel = Add<RTLTextMeshPro>(coins.transform, "coinLabel");
            // GoToMap sits with the plus and settings buttons on the challenge HUD.
            Buttons(hub.challengeHudPresenter, "OnClickPlusIcon", "GoToMap", "OnClickSettings");
            Fill(hub.gameObject);
        }

        /// <summary>
        /// A pyramid: its rows are instantiated into the content around the row reward message.
        /// </summary>
        private static PyramidPresenter PyramidPrefab()
        {
            return Prefab("Pyramid", () =>
            {
                var pyramid = new GameObject("Pyramid").AddComponent<PyramidPresenter>();
                pyramid.content = Add<RectTransform>(pyramid.transform, "rows");
                // The row reward message is a child of the rows content and starts hidden.
                pyramid.rowRewardMessage = Add<RectTransform>(pyramid.content, "rowRewardMessage");
                pyramid.rowRewardMessage.gameObject.SetActive(false);
                pyramid.goldenHeadContainer = Node(pyramid.transform, "goldenHead", false);
                pyramid.goldenHead = Add<Image>(pyramid.goldenHeadContainer.transform, "goldenHead");
                pyramid.chestContainer = Node(pyramid.transform, "chest");
                pyramid.chestHead = Add<Image>(pyramid.chestContainer.transform, "chestHead");
                pyramid.pyramidOneArrowObject = Node(pyramid.transform, "pyramidOneArrow", false);
                // The row prefab is made inside the pyramid factory, and the challenge node prefab
                // inside the row factory, so each prefab holds the one below it.
                pyramid.rowPrefab = Prefab("Row", () =>
                {
                    // Passing typeof(RectTransform) gives the row a RectTransform from creation
                    // instead of a plain Transform.
                    var row = new GameObject("Row", typeof(RectTransform)).AddComponent<RowPresenter>();
                    row.levelNodeIconPrefab = Prefab("ChallengeLevelNode", ChallengeLevelNode);
                    return row;
                });
                return pyramid;
            });
        }

        private static ChallengeLevelNodeIcon ChallengeLevelNode()
        {
            var node = new GameObject("ChallengeLevelNode").AddComponent<ChallengeLevelNodeIcon>();
            // A tap on the node calls its OnClick.
            node.gameObject.AddComponent<Button>().onClick.AddPersistentListener(node, "OnClick");
            node.completedState = Node(node.transform, "completed");
            node.starGameObjects = Nodes(node.completedState.transform, "star", 3);
            node.openState = Node(node.transform, "open");
            node.difficultyImages = Nodes(node.openState.transform, "difficulty", 3);
            // The three stars under completed and the three difficulty images under open all start
            // inactive; closed has no children.
            foreach (var part in node.starGameObjects.Concat(node.difficultyImages))
                part.SetActive(false);
            node.closeState = Node(node.transform, "closed");
            return node;
        }

        /// <summary>
        /// Loading holds only a camera and the LoadingScene object.
        /// </summary>
        private static void BuildLoading()
        {
            Camera();
            Fill(new GameObject("Loading").AddComponent<LoadingScene>().gameObject);
        }

        /// <summary>
        /// Tagging the camera MainCamera lets Camera.main find it; every scene but Main builds one.
        /// </summary>
        private static void Camera()
        {
            new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
        }
    }
}
