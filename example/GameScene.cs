/*
 * Drives a scripted run of the game. Build assembles the prefabs under an inactive holder and the
 * scene under an inactive root, setting serialized references and button listeners by hand, and
 * only then activates the scene so its components wake with their references in place. Frame
 * advances the player by one 60 Hz step, and Settle then acts for the animator controllers,
 * consuming triggers to play screen states and animation callbacks. Swipe, Click, Wait and the
 * key, pause and phone calls feed input between frames. Execute turns a typed command into these
 * calls, and Look prints the map grid and the visible UI as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using DorreMex.Framework.Ads;
using DorreMex.Framework.Analytics;
using DorreMex.Framework.Audio;
using DorreMex.Framework.Facebook;
using DorreMex.Framework.GUITools;
using DorreMex.Framework.Localization;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.Rendering;
using DorreMex.HappySliders;
using PhoneStandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UIBehaviour = DorreMex.HappySliders.UIBehaviour;

namespace DorreMex.Example
{
    /// <summary>
    /// The engine's part: builds the prefabs and the scene a Unity project would load, runs its frames, feeds its
    /// input and fires the animation events and screen states its animator controllers would.
    /// </summary>
    public class GameScene
    {
        /// <summary>
        /// One simulated frame of 1/60 s. Frame hands it to the player, Settle ages floating texts
        /// by it, and Wait divides by it, so half a second is 30 frames.
        /// </summary>
        private const float c_FrameTime = 1f / 60f;
        /// <summary>
        /// Seconds a floating text lives before Settle ends its animation, which is roughly sixty
        /// Settle calls at c_FrameTime.
        /// </summary>
        private const float c_FloatingTextLife = 1f;
        /// <summary>
        /// Swipe moves the pointer in this many equal steps over c_SwipeLength pixels. With 300 / 6
        /// that is 50 px per frame, from offset 0 to 300.
        /// </summary>
        private const int c_SwipeFrames = 6;
        private const float c_SwipeLength = 300;

        /// <summary>
        /// Names both the character prefabs registered under "Characters/" with their "Lite" shop
        /// copies and the order of the shop's character list.
        /// </summary>
        private static readonly string[] c_Characters = { "Penguin", "Seal", "Walrus", "Husky", "Puffin", "PolarBear" };

        /// <summary>
        /// Age in seconds of each floating text seen so far, counted by Settle. An entry is dropped
        /// when its text reaches c_FloatingTextLife.
        /// </summary>
        private readonly Dictionary<CurrencyFloatingText, float> m_FloatingTexts = new Dictionary<CurrencyFloatingText, float>();
        /// <summary>
        /// State behaviours created once in Build. EnterScreenState and PlayScreen call them
        /// directly in place of a screen animator controller.
        /// </summary>
        private StateMachineBehaviour m_ShownState;
        private StateMachineBehaviour m_HiddenState;
        private StateMachineBehaviour m_TransitionState;

        public GameObject Root { get; private set; }
        public ApplicationController Application { get; private set; }
        public UIBehaviour UI { get; private set; }
        public UIFlowController Flow { get; private set; }

        public MapBehaviour Map
        {
            // Reads the map's static instance, so it returns whatever map is current, not a
            // reference this class keeps.
            get { return MapBehaviour.Instance; }
        }

        #region Building
        /// <summary>
        /// The state behaviours must exist before the final Settle, which uses them. The prefab
        /// holder stays inactive, so its templates never run. The scene root stays inactive while
        /// it is filled and is only activated afterwards, so components wake with their fields set.
        /// A Settle and one Frame then play the screens' initial states before the caller sees the
        /// scene.
        /// </summary>
        public static GameScene Build()
        {
            GameScene scene = new GameScene();
            scene.m_ShownState = ScriptableObject.CreateInstance<ShownStateBehaviour>();
            scene.m_HiddenState = ScriptableObject.CreateInstance<HiddenStateBehaviour>();
            scene.m_TransitionState = ScriptableObject.CreateInstance<TransitionStateBehaviour>();

            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            // The coin is returned instead of registered, because BuildScene hands it straight to
            // the application controller.
            GameObject coin = BuildGamePrefabs(prefabs.transform);

            scene.Root = new GameObject("Scene");
            scene.Root.SetActive(false);
            scene.BuildScene(scene.Root.transform, prefabs.transform, coin);
            scene.Root.SetActive(true);
            scene.Settle();
            scene.Frame();
            return scene;
        }

        /// <summary>
        /// The prefabs the data names by path, registered as the Resources folders would hold them; returns the coin,
        /// which only the scene references.
        /// </summary>
        private static GameObject BuildGamePrefabs(Transform parent)
        {
            // Register makes an object loadable by its path, here "Ice/Map", through
            // Player.RegisterResource.
            Register(Node("Map", parent, typeof(IceMapBehaviour)), "Ice/Map");

            GameObject tile = Node("Tile", parent, typeof(Animator), typeof(TileBehaviour));
            TileBehaviour tileBehaviour = tile.GetComponent<TileBehaviour>();
            tileBehaviour.m_Above = true;
            tileBehaviour.m_TopSide = Node("TopSide", tile.transform, typeof(SpriteRenderer));
            tileBehaviour.m_FrontSide = Node("FrontSide", tile.transform, typeof(SpriteRenderer));
            tileBehaviour.m_Particles = Node("Particles", tile.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // The tile's particle object starts inactive inside the tile prefab.
            tileBehaviour.m_Particles.gameObject.SetActive(false);
            Register(tile, "Ice/Tile");

            // Each obstacle gets one small and one big sprite loaded from "Art/" plus name plus
            // size, e.g. "Art/RockSmall", and is registered as "Ice/Rock" or "Ice/Snowman".
            foreach (string obstacle in new[] { "Rock", "Snowman" })
            {
                GameObject root = Node(obstacle, parent);
                SetRandomSprite sprite = Node("Sprite", root.transform, typeof(SpriteRenderer), typeof(SetRandomSprite)).GetComponent<SetRandomSprite>();
                sprite.m_SmallSpriteList = new List<Sprite> { Art<Sprite>(obstacle + "Small") };
                sprite.m_BigSpriteList = new List<Sprite> { Art<Sprite>(obstacle + "Big") };
                Register(root, "Ice/" + obstacle);
            }
            Register(Node("Hole", parent, typeof(SpriteRenderer)), "Ice/Hole");
            Register(Ui("UITile", parent, typeof(CanvasGroup), typeof(Image)), "Ice/UITile");

            foreach (string name in c_Characters)
            {
                // Each character gets two expression sprites, e.g. "Art/SealHappy" and
                // "Art/SealFace", plus a UI "Lite" copy for the shop whose glow starts hidden.
                GameObject character = Node(name, parent, typeof(Animator), typeof(CharacterBehaviour), typeof(AnimationSpriteSheetOverride));
                foreach (string expression in new[] { "Happy", "Face" })
                {
                    character.GetComponent<AnimationSpriteSheetOverride>().m_Sprites.Add(new AnimationSpriteSheetOverride.ExpressionSprite { m_Expression = expression, m_Sprite = Art<Sprite>(name + expression) });
                }
                Register(character, "Characters/" + name);

                GameObject lite = Ui(name + "Lite", parent, typeof(Animator), typeof(CharacterShopBehaviour));
                CharacterShopBehaviour shopCharacter = lite.GetComponent<CharacterShopBehaviour>();
                shopCharacter.m_Character = Ui("Character", lite.transform, typeof(Image));
                shopCharacter.m_Shadow = Ui("Shadow", lite.transform, typeof(Image));
                shopCharacter.m_Glow = Ui("Glow", lite.transform, typeof(Image));
                shopCharacter.m_Glow.SetActive(false);
                Register(lite, "Characters/" + name + "Lite");
            }

            // The coin sits under the same inactive holder as the registered prefabs, so it never
            // wakes there.
            return Node("Coin", parent, typeof(Animator), typeof(SpriteRenderer), typeof(Coin));
        }

        private void BuildScene(Transform root, Transform prefabs, GameObject coin)
        {
            // The main camera carries the MainCamera tag. The secondary camera starts disabled
            // with its screenshot sprite hidden, and the path line renderer starts inactive.
            GameObject mainCamera = Node("Main Camera", root, typeof(Camera), typeof(MainCameraBehaviour));
            mainCamera.tag = "MainCamera";
            GameObject secondaryCamera = Node("Secondary Camera", root, typeof(Camera), typeof(SecondaryCameraBehaviour));
            secondaryCamera.GetComponent<Camera>().enabled = false;
            SecondaryCameraBehaviour secondary = secondaryCamera.GetComponent<SecondaryCameraBehaviour>();
            secondary.m_ScreenshotObject = Node("Screenshot", secondaryCamera.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            secondary.m_ScreenshotObject.gameObject.SetActive(false);
            GameObject path = Node("Path", root, typeof(LineRenderer));
            path.SetActive(false);

            // The sound and the texts come first: the controller's Awake already uses them, and the others need its profile.
            GameObject app = Node("Application", root, typeof(SoundManager), typeof(LocalizationManager), typeof(ApplicationController),
                typeof(MusicManager), typeof(TutorialController), typeof(IronSourcePlatform), typeof(AdManager), typeof(NativeToolsHelper),
                typeof(PrimitiveNative), typeof(AchievementManager), typeof(GameIAPManager), typeof(GiftManager), typeof(TenjinManager),
                typeof(FacebookManager));
            // Eight mono stems of 44100 * 16 samples at 44100 Hz, so sixteen seconds each, are
            // created empty here rather than loaded.
            for (int i = 0; i < 8; i++)
            {
                app.GetComponent<SoundManager>().m_MusicStems.Add(AudioClip.Create("Stem" + i, 44100 * 16, 1, 44100, false));
            }
            Application = app.GetComponent<ApplicationController>();
            Application.m_Camera = mainCamera.GetComponent<MainCameraBehaviour>();
            Application.m_SecondaryCamera = secondary;
            Application.m_PathRenderer = path.GetComponent<LineRenderer>();
            // Difficulty settings come from Resources. "Penguin" is the first of c_Characters, and
            // "Ice" is the prefix under which the tiles and obstacles were registered.
            Application.m_DifficultySettings = Resources.Load<DifficultySettings>("DifficultySettings");
            Application.m_EnvironmentName = "Ice";
            Application.m_CharacterName = "Penguin";
            Application.m_CoinPrefab = coin;
            AdManager ads = app.GetComponent<AdManager>();
            ads.m_EnableBanners = true;
            ads.m_EnableVideoInterstitials = true;
            ads.m_VideoInterstitialMaxCount = 10;
            ads.m_VideoInterstitialEvery = 2;
            ads.m_EnableRewardedAds = true;
            // These keys are set through Set by reflection rather than by assignment. A misspelt
            // field name throws MissingFieldException.
            Set(app.GetComponent<IronSourcePlatform>(), "m_IronSourceAndroidAppKey", "example-android-key");
            Set(app.GetComponent<IronSourcePlatform>(), "m_IronSourceiOSAppKey", "example-ios-key");
            Set(app.GetComponent<TenjinManager>(), "m_APIKey", "example-tenjin-key");
            // One achievement is loaded. The "removeads" product ID is the same string the home
            // screen's RemoveAdsButton buys.
            app.GetComponent<AchievementManager>().m_AllAchievements = new List<AchievementData> { Resources.Load<AchievementData>("AchievementData/ReachLevel10") };
            app.GetComponent<GameIAPManager>().m_ProductIDs = new List<string> { "removeads", "char_husky" };
            GiftManager gifts = app.GetComponent<GiftManager>();
            // Gifts load as "GiftData/Gift1" through "GiftData/Gift3", in that order.
            for (int i = 1; i <= 3; i++)
            {
                gifts.m_Gifts.Add(Resources.Load<GiftData>("GiftData/Gift" + i));
            }
            gifts.m_AndroidNotificationSmallIcon = Art<Texture2D>("NotificationSmall");
            gifts.m_AndroidNotificationBigIcon = Art<Texture2D>("NotificationBig");

            // BuildUI runs only after Application is set, since it assigns Application.m_UI and
            // wires buttons to the controller.
            BuildUI(root, prefabs, app, ads);
        }

        private void BuildUI(Transform root, Transform prefabs, GameObject app, AdManager ads)
        {
            GameObject canvas = Ui("UI", root, typeof(Canvas), typeof(UIBehaviour));
            UI = canvas.GetComponent<UIBehaviour>();
            Application.m_UI = UI;
            NativeToolsHelper native = app.GetComponent<NativeToolsHelper>();
            GameIAPManager iap = app.GetComponent<GameIAPManager>();

            // Flow must be assigned before MakeScreen, which parents each screen under Flow's
            // transform.
            Flow = Ui("Screens", canvas.transform, typeof(CanvasGroup), typeof(UIFlowController)).GetComponent<UIFlowController>();
            // Only Home starts visible. Each call returns the screen's Root child, which holds its
            // contents, because EnterScreenState shows or hides a screen by toggling that Root.
            Transform home = MakeScreen("Home", true, out UIFlowScreen homeScreen);
            Transform game = MakeScreen("Game", false, out UIFlowScreen gameScreen);
            // The Pause and LastChance screens are written straight into UI fields through out.
            Transform pause = MakeScreen("Pause", false, out UI.m_PauseScreen);
            Transform lastChance = MakeScreen("LastChance", false, out UI.m_LastChanceScreen);
            Transform gameOver = MakeScreen("GameOver", false, out UIFlowScreen gameOverScreen, typeof(GameOverScreenBehaviour));
            Transform shop = MakeScreen("Shop", false, out UIFlowScreen shopScreen, typeof(ShopBehaviour));
            Transform gacha = MakeScreen("Gacha", false, out UIFlowScreen gachaScreen, typeof(GachaScreenBehaviour));
            Transform achievement = MakeScreen("Achievement", false, out UIFlowScreen achievementScreen, typeof(AchievementScreenBehaviour));
            UI.m_GameScreen = gameScreen;

            // Home
            UI.m_BestLevelText = Localized("BestLevel", home, "text_UI_BestLevel");
            // The play button navigates to the game screen and also calls Play. Persistent
            // listeners run in the order they were added.
            Wire(NavButton("PlayButton", home, gameScreen, false), Application, "Play");
            ShopButton(home, shopScreen);
            Button button = MakeButton("SoundButton", home, UI, "ToggleSound");
            UI.m_SoundOffIcon = Ui("SoundOff", button.transform, typeof(Image));
            MakeButton("ShareButton", home, native, "ShareGame");
            MakeButton("RateButton", home, native, "Rate");
            MakeButton("LeaderboardsButton", home, native, "ShowLeaderboards");
            MakeButton("MailButton", home, native, "ContactMail");
            MakeButton("WebsiteButton", home, native, "OpenWebsite");
            // The click shows the filter first and then starts the "removeads" purchase. The
            // button is also listed among the ad manager's no-ads elements.
            button = Wire(MakeButton("RemoveAdsButton", home, UI, "ShowFilter"), iap, "BuyProduct", "removeads");
            ads.m_NoAdsElements.Add(button.gameObject);
            Wire(MakeButton("RestoreButton", home, UI, "ShowFilter"), iap, "RestorePurchases");

            // Game HUD
            UI.m_LevelText = Ui("Level", game, typeof(Text)).GetComponent<Text>();
            UI.m_Timer = Ui("Timer", game, typeof(Slider)).GetComponent<Slider>();
            // The timer only displays time and cannot be dragged. Look prints its value when it is
            // shown.
            UI.m_Timer.interactable = false;
            UI.m_PauseButton = MakeButton("PauseButton", game, Application, "Pause").gameObject;

            // Pause, last chance
            BackButton(Wire(NavButton("ResumeButton", pause, null, true), Application, "Unpause"));
            MakeButton("WatchButton", lastChance, native, "ShowSaveMeAd");
            // The skip decision is passed as the enum's int value, the argument the persistent
            // listener carries.
            MakeButton("SkipButton", lastChance, Application, "SetLastChanceDecision", (int)ApplicationController.LastChanceDecision.Skip);

            // Game over
            GameOverScreenBehaviour gameOverBehaviour = gameOverScreen.GetComponent<GameOverScreenBehaviour>();
            UI.m_GameOverScreen = gameOverBehaviour;
            gameOverBehaviour.m_BestText = Localized("BestText", gameOver, "text_UI_BestLevel");
            gameOverBehaviour.m_NewBestObject = Ui("NewBest", gameOver, typeof(Text));
            gameOverBehaviour.m_NewBestObject.GetComponent<Text>().text = "NEW BEST!";
            gameOverBehaviour.m_BestJingle = Art<AudioClip>("BestJingle");
            // The reminder's gacha target already exists, because MakeScreen added
            // GachaScreenBehaviour above.
            gameOverBehaviour.m_Reminder = BuildReminder(gameOver, native, app.GetComponent<GiftManager>(), gachaScreen.GetComponent<GachaScreenBehaviour>());
            Transform bottom = Ui("BottomUI", gameOver).transform;
            gameOverBehaviour.m_BottomUI = bottom.gameObject;
            Wire(NavButton("RestartButton", bottom, gameScreen, false), Application, "RestartGame");
            ShopButton(bottom, shopScreen);
            MakeButton("ShareButton", bottom, native, "ShareScreenshot");
            MakeButton("LeaderboardsButton", bottom, native, "ShowLeaderboards");
            MakeButton("FreeCoinsButton", bottom, native, "ShowCoinAd");

            // Shop
            ShopBehaviour shopBehaviour = shopScreen.GetComponent<ShopBehaviour>();
            UI.m_Shop = shopBehaviour;
            // The shop tile template is built under the prefab holder and reached only through the
            // shop's prefab field.
            shopBehaviour.m_ShopUITilePrefab = BuildShopTile(prefabs);
            shopBehaviour.m_CharacterUnlockedMaterial = Art<Material>("CharacterUnlocked");
            shopBehaviour.m_CharacterLockedMaterial = Art<Material>("CharacterLocked");
            shopBehaviour.m_CharacterCount = Ui("CharacterCount", shop, typeof(Text)).GetComponent<Text>();
            ScrollRect scroll = Ui("Scroll", shop, typeof(ScrollRect)).GetComponent<ScrollRect>();
            Transform content = Ui("Content", scroll.transform, typeof(ShopScrollBehaviour)).transform;
            // The scroll content is the object carrying ShopScrollBehaviour. Shop tiles and
            // achievement tiles get separate containers under it.
            scroll.content = (RectTransform)content;
            shopBehaviour.m_ShopScroll = content.GetComponent<ShopScrollBehaviour>();
            shopBehaviour.m_ShopTilesTransform = Ui("ShopTiles", content).transform;
            shopBehaviour.m_AchievementTilesTransform = Ui("AchievementTiles", content).transform;
            // The shop's character list follows c_Characters order, with each entry looked up
            // through CharacterData.
            foreach (string name in c_Characters)
            {
                shopBehaviour.m_CharacterList.Add(CharacterData.GetCharacterData(name));
            }
            BackButton(Wire(NavButton("BackButton", shop, null, true), UI, "ForceHome"));

            // Gacha
            GachaScreenBehaviour gachaBehaviour = gachaScreen.GetComponent<GachaScreenBehaviour>();
            GameObject capsule = Ui("Capsule", gacha, typeof(Animator), typeof(Image), typeof(Button), typeof(GachaAnimatorMessenger));
            // Clicking the capsule advances the gacha. The messenger on the same object is where
            // Settle turns the Crackle and Retry triggers into effects.
            capsule.GetComponent<Button>().onClick.AddPersistentListener(gachaBehaviour, "NextStep");
            GachaAnimatorMessenger messenger = capsule.GetComponent<GachaAnimatorMessenger>();
            messenger.m_Screen = gachaBehaviour;
            messenger.m_CrackleSystem = Node("Crackle", capsule.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            messenger.m_FlashEffect = Ui("Flash", gacha, typeof(Animator), typeof(Image), typeof(FlashEffect)).GetComponent<FlashEffect>();
            // The shake component sits on the gacha screen's Root itself.
            messenger.m_ShakeEffect = gacha.gameObject.AddComponent<UIShake>();
            gachaBehaviour.m_GachaAnimator = capsule.GetComponent<Animator>();
            gachaBehaviour.m_CharacterFace = Ui("CharacterFace", gacha, typeof(Image)).GetComponent<Image>();
            gachaBehaviour.m_NewCharacterUnlockedText = Localized("RewardText", gacha, "text_UI_NewCharacter");
            gachaBehaviour.m_RetryButton = MakeButton("RetryButton", gacha, gachaBehaviour, "Retry").gameObject.AddComponent<CanvasGroup>();
            // Equip is a back navigation button that, in listener order, equips the won character
            // and then forces the home screen.
            Wire(Wire(NavButton("EquipButton", gacha, null, true), gachaBehaviour, "EquipWonCharacter"), UI, "ForceHome");
            MakeButton("ShareButton", gacha, native, "ShareCharacterScreenshot");
            BackButton(Wire(NavButton("BackButton", gacha, null, true), UI, "ForceHome"));

            // Achievement
            AchievementScreenBehaviour achievementBehaviour = achievementScreen.GetComponent<AchievementScreenBehaviour>();
            UI.m_AchievementScreen = achievementBehaviour;
            achievementBehaviour.m_CharacterFace = Ui("CharacterFace", achievement, typeof(Image)).GetComponent<Image>();
            achievementBehaviour.m_LevelReachedText = Localized("LevelReached", achievement, "text_UI_LevelReached");
            achievementBehaviour.m_GachaAnimator = Ui("Capsule", achievement, typeof(Animator), typeof(Image)).GetComponent<Animator>();
            MakeButton("NextButton", achievement, achievementBehaviour, "NextReward");

            // Always on top of the screens
            GameObject header = Ui("CurrencyHeader", canvas.transform, typeof(Animator), typeof(CurrencyHeader));
            CurrencyHeader currency = header.GetComponent<CurrencyHeader>();
            currency.m_Text = Ui("CoinCount", header.transform, typeof(Text)).GetComponent<Text>();
            currency.m_CoreTransform = (RectTransform)header.transform;
            currency.m_TrailDestinationTransform = Ui("CoinIcon", header.transform, typeof(Image)).transform;
            currency.m_TrailItemPrefab = BuildTrailItem(prefabs);
            // The floating text template lives in the prefab holder with a TextMeshPro child.
            // Copies of it are what Settle ages and ends.
            currency.m_FloatingTextPrefab = Ui("CoinFloatingText", prefabs, typeof(CurrencyFloatingText));
            Ui("Text", currency.m_FloatingTextPrefab.transform, typeof(TextMeshProUGUI));

            // The tutorial has its own Canvas and starts inactive. TutorialController gets both
            // its canvas and its animator.
            GameObject tutorial = Ui("Tutorial", canvas.transform, typeof(Canvas), typeof(Animator));
            Ui("Hint", tutorial.transform, typeof(Text)).GetComponent<Text>().text = "Swipe to slide to the hole";
            tutorial.SetActive(false);
            TutorialController tutorialController = app.GetComponent<TutorialController>();
            tutorialController.m_TutorialCanvas = tutorial.GetComponent<Canvas>();
            tutorialController.m_TutorialAnimator = tutorial.GetComponent<Animator>();

            // The filter is created last, after the other canvas children, and starts hidden.
            // ShowFilter buttons turn it on, and Look reports it.
            UI.m_Filter = Ui("Filter", canvas.transform, typeof(Image));
            UI.m_Filter.SetActive(false);
        }

        private Reminder BuildReminder(Transform parent, NativeToolsHelper native, GiftManager gifts, GachaScreenBehaviour gacha)
        {
            GameObject go = Ui("Reminder", parent, typeof(Animator), typeof(Reminder));
            ((RectTransform)go.transform).sizeDelta = new Vector2(800, 160);
            Reminder reminder = go.GetComponent<Reminder>();
            reminder.m_Content = Ui("ReminderButton", go.transform, typeof(Image), typeof(Button));
            reminder.m_Content.GetComponent<Button>().onClick.AddPersistentListener(reminder, "Action");
            reminder.m_Text = Localized("ReminderText", reminder.m_Content.transform, null);
            reminder.m_ImageContainer = (RectTransform)Ui("IconContainer", reminder.m_Content.transform).transform;
            reminder.m_ImageContainer.sizeDelta = new Vector2(140, 140);
            reminder.m_ImageIcon = Ui("Icon", reminder.m_ImageContainer, typeof(Image)).GetComponent<Image>();
            // Two reminders are ordered and four unordered. Four have targets (the gift manager,
            // the gacha screen and the native helper twice); GiftDelay and GachaNotEnoughCoin have
            // none. OpenGift receives the reminder content's transform as its argument.
            reminder.m_ReminderList = new List<Reminder.ReminderDescription>
            {
                Reminding(Reminder.ReminderType.GiftAvailable, true, gifts, "OpenGift", reminder.m_Content.transform),
                Reminding(Reminder.ReminderType.GachaOpen, true, gacha, "GachaTime", null),
                Reminding(Reminder.ReminderType.GiftDelay, false, null, null, null),
                Reminding(Reminder.ReminderType.RewardedAd, false, native, "ShowCoinAd", null),
                Reminding(Reminder.ReminderType.RateGame, false, native, "Rate", null),
                Reminding(Reminder.ReminderType.GachaNotEnoughCoin, false, null, null, null),
            };
            return reminder;
        }

        /// <summary>
        /// Only a reminder with an action gets an icon, which makes it clickable; after its action another one comes.
        /// </summary>
        private static Reminder.ReminderDescription Reminding(Reminder.ReminderType type, bool ordered, Object target, string method, object argument)
        {
            // m_Text is a localisation ID built from the type, so GiftAvailable gives
            // "text_UI_GiftAvailable". Both events start empty, so a reminder without a target has
            // no listener.
            Reminder.ReminderDescription description = new Reminder.ReminderDescription
            {
                m_ReminderType = type,
                m_Priority = ordered ? Reminder.PriorityType.Ordered : Reminder.PriorityType.Unordered,
                m_Text = "text_UI_" + type,
                m_ShowAction = new UnityEvent(),
                m_Action = new UnityEvent(),
                m_KeepShooting = target != null,
            };
            if (target != null)
            {
                // The icon loads as "Art/Reminder" plus the type, e.g. "Art/ReminderRateGame".
                description.m_Sprite = Art<Sprite>("Reminder" + type);
                description.m_Action.AddPersistentListener(target, method, argument);
            }
            return description;
        }

        private static GameObject BuildShopTile(Transform prefabs)
        {
            // A click anywhere on a tile calls its Click. The price text uses the ID
            // "text_UI_UnlockAtLevel".
            GameObject tile = Ui("ShopTile", prefabs, typeof(Button), typeof(ShopTileBehaviour));
            ShopTileBehaviour behaviour = tile.GetComponent<ShopTileBehaviour>();
            tile.GetComponent<Button>().onClick.AddPersistentListener(behaviour, "Click");
            behaviour.m_Lock = Ui("Lock", tile.transform, typeof(Image));
            behaviour.m_CurrentCheckmark = Ui("Checkmark", tile.transform, typeof(Image));
            behaviour.m_PriceText = Localized("Price", tile.transform, "text_UI_UnlockAtLevel");
            behaviour.m_NewIcon = Ui("New", tile.transform, typeof(Image));
            behaviour.m_MysteryCube = Ui("MysteryCube", tile.transform, typeof(Image));
            behaviour.m_FBLike = Ui("FBLike", tile.transform, typeof(Image));
            return tile;
        }

        private static GameObject BuildTrailItem(Transform prefabs)
        {
            GameObject item = Ui("CoinTrailItem", prefabs, typeof(Image), typeof(CurrencyTrailItem));
            CurrencyTrailItem trail = item.GetComponent<CurrencyTrailItem>();
            // Over normalised time 0 to 1, speed rises linearly, scale shrinks from 1 to 0.6, and
            // displacement peaks at 1 halfway before returning to 0.
            trail.m_TrailSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
            trail.m_TrailScaleCurve = AnimationCurve.Linear(0, 1, 1, 0.6f);
            trail.m_TrailDisplacementXCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            // X and Y share one curve instance, so a change to either curve changes both.
            trail.m_TrailDisplacementYCurve = trail.m_TrailDisplacementXCurve;
            trail.m_Duration = 0.6f;
            trail.m_MaxConeAngle = 90;
            trail.m_MaxVelocity = 200;
            trail.m_MaxScaleNoise = 0.3f;
            trail.m_MaxDurationNoise = 0.3f;
            return item;
        }

        private Transform MakeScreen(string name, bool visible, out UIFlowScreen screen, params Type[] behaviours)
        {
            // The extra behaviour types go on the same object as UIFlowScreen, so callers fetch
            // them with GetComponent on the screen.
            GameObject go = Ui(name, Flow.transform, typeof(Animator), typeof(UIFlowScreen));
            foreach (Type type in behaviours)
            {
                go.AddComponent(type);
            }
            screen = go.GetComponent<UIFlowScreen>();
            screen.m_InitiallyVisible = visible;
            return Ui("Root", go.transform).transform;
        }

        private void ShopButton(Transform parent, UIFlowScreen shop)
        {
            // Each shop button navigates to the shop, also calls Force3DShop, and carries a
            // new-item icon.
            Button button = Wire(NavButton("ShopButton", parent, shop, false), UI, "Force3DShop");
            Ui("NewIcon", button.transform, typeof(Image), typeof(ShopButtonNewIcon));
        }

        private static UIFlowNavigationButton NavButton(string name, Transform parent, UIFlowScreen show, bool back)
        {
            UIFlowNavigationButton button = Ui(name, parent, typeof(Image), typeof(UIFlowNavigationButton)).GetComponent<UIFlowNavigationButton>();
            button.m_ScreenToShow = show;
            button.m_IsBackButton = back;
            return button;
        }

        private static void BackButton(Button button)
        {
            // The AndroidBackButton is pointed at the very button it sits on.
            button.gameObject.AddComponent<AndroidBackButton>().m_ButtonToClick = button;
        }

        private static Button MakeButton(string name, Transform parent, Object target, string method, object argument = null)
        {
            // Each button made here has an Image and one persistent listener. A null argument
            // means the listener takes none.
            return Wire(Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>(), target, method, argument);
        }

        private static Button Wire(Button button, Object target, string method, object argument = null)
        {
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        private static LocalizedText Localized(string name, Transform parent, string textID)
        {
            LocalizedText text = Ui(name, parent, typeof(LocalizedText)).GetComponent<LocalizedText>();
            ((RectTransform)text.transform).sizeDelta = new Vector2(600, 100);
            text.m_TextID = textID;
            return text;
        }

        /// <summary>
        /// Components are added once the object hangs under its inactive parent, so none wakes before the scene is set.
        /// </summary>
        private static GameObject Node(string name, Transform parent, params Type[] components)
        {
            return Attach(new GameObject(name), parent, components);
        }

        private static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            return Attach(new GameObject(name, typeof(RectTransform)), parent, components);
        }

        private static GameObject Attach(GameObject go, Transform parent, Type[] components)
        {
            // With worldPositionStays false, the child keeps its default local position, rotation
            // and scale instead of being adjusted for the parent.
            go.transform.SetParent(parent, false);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }

        private static void Register(GameObject prefab, string path)
        {
            // The path is the Resources-style name that code loading the prefab asks for.
            Player.RegisterResource(path, prefab);
        }

        private static T Art<T>(string name) where T : Object
        {
            // Art loads from the "Art/" Resources folder. Resources.Load returns null when nothing
            // matches.
            return Resources.Load<T>("Art/" + name);
        }

        /// <summary>
        /// A private serialized field, set as the scene file would.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            // GetField does not return private fields declared on base classes, so the loop walks
            // up BaseType. The most derived type declaring the name wins.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
        #endregion

        #region Running
        public void Frame()
        {
            // Settle follows each player step, so triggers set during the frame are acted on
            // before the next one.
            Player.Frame(c_FrameTime);
            Settle();
        }

        public void Wait(float seconds)
        {
            // The frame count is rounded, so 1.5 s gives 90 frames and anything under half a frame
            // gives none. Negative input also gives none.
            for (int i = Mathf.RoundToInt(seconds / c_FrameTime); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>
        /// A drag over a few frames, long enough for a swipe.
        /// </summary>
        public void Swipe(Vector2 direction)
        {
            // The swipe starts at the screen centre. The pointer is held down for seven frames at
            // offsets 0, 50 and so on up to 300 px, then released at 300 px for one more frame,
            // eight frames in all.
            Vector3 start = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
            for (int i = 0; i <= c_SwipeFrames; i++)
            {
                Player.SetPointer(start + (Vector3)(direction * (c_SwipeLength * i / c_SwipeFrames)), true);
                Frame();
            }
            Player.SetPointer(start + (Vector3)(direction * c_SwipeLength), false);
            Frame();
        }

        /// <summary>
        /// A pointer click on the active object of that name: it goes, as in the event system, to the first
        /// click handler on the object or above it. False when nothing takes it.
        /// </summary>
        public bool Click(string name)
        {
            GameObject target = Find(name);
            // When no object has the name, the loop never runs, no frame passes and the result is
            // false.
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                IPointerClickHandler[] handlers = t.GetComponents<IPointerClickHandler>();
                if (handlers.Length > 0)
                {
                    // Every click handler on the first object that has any receives the click, in
                    // GetComponents order.
                    foreach (IPointerClickHandler handler in handlers)
                    {
                        handler.OnPointerClick(new PointerEventData());
                    }
                    // A single Frame follows the click, whatever the number of handlers.
                    Frame();
                    return true;
                }
            }
            return false;
        }

        public GameObject Find(string name)
        {
            // The first match in hierarchy order wins. The "(Clone)" form matches copies
            // instantiated from prefabs.
            foreach (Transform t in Root.GetComponentsInChildren<Transform>())
            {
                if (t.name == name || t.name == name + "(Clone)")
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// What the animator controllers would do after this frame: screen states and the animation events that
        /// carry the game on.
        /// </summary>
        private void Settle()
        {
            // The order is screens, coins, tiles, gacha messengers, then floating texts. Each
            // trigger is consumed as it is handled, so its callback fires once for each time it
            // was set.
            foreach (UIFlowScreen screen in Root.GetComponentsInChildren<UIFlowScreen>())
            {
                PlayScreen(screen);
            }
            foreach (Coin coin in Root.GetComponentsInChildren<Coin>())
            {
                if (Consume(coin.GetComponent<Animator>(), "Collect"))
                {
                    coin.EndCollect();
                }
            }
            foreach (TileBehaviour tile in Root.GetComponentsInChildren<TileBehaviour>())
            {
                if (Consume(tile.GetComponent<Animator>(), "Fall"))
                {
                    tile.TileFallCallback();
                }
            }
            foreach (GachaAnimatorMessenger messenger in Root.GetComponentsInChildren<GachaAnimatorMessenger>())
            {
                Animator animator = messenger.GetComponent<Animator>();
                // The single | evaluates both Consume calls, so both triggers are reset in the
                // same frame. Either trigger plays the four effects once.
                if (Consume(animator, "Crackle") | Consume(animator, "Retry"))
                {
                    messenger.Crackle();
                    messenger.Shake(0.5f);
                    messenger.Flash();
                    messenger.Burst();
                }
            }
            foreach (CurrencyFloatingText text in Root.GetComponentsInChildren<CurrencyFloatingText>())
            {
                // TryGetValue leaves age at 0 for a new text, so its first Settle stores 1/60.
                m_FloatingTexts.TryGetValue(text, out float age);
                m_FloatingTexts[text] = age + c_FrameTime;
                // The text ends once the stored age plus one more frame reaches the life, and its
                // entry is removed first.
                if (age + c_FrameTime >= c_FloatingTextLife)
                {
                    m_FloatingTexts.Remove(text);
                    text.EndOfAnimation();
                }
            }
        }

        /// <summary>
        /// The screen controller: a screen shows or hides its Root in one step, passing through the transition state.
        /// </summary>
        private void PlayScreen(UIFlowScreen screen)
        {
            Animator animator = screen.GetComponent<Animator>();
            // The Initialization trigger enters shown or hidden according to the animator's
            // InitiallyVisible bool.
            if (Consume(animator, "Initialization"))
            {
                EnterScreenState(animator, screen, animator.GetBool("InitiallyVisible"));
            }
            // Each Transition value except None is read as a trigger of the same name. A name
            // starting with "Show" shows the screen; any other hides it.
            foreach (UIFlowScreen.Transition transition in Enum.GetValues(typeof(UIFlowScreen.Transition)))
            {
                if (transition != UIFlowScreen.Transition.None && Consume(animator, transition.ToString()))
                {
                    // The transition state is entered and exited at once, because no animation
                    // time passes here.
                    m_TransitionState.OnStateEnter(animator, new AnimatorStateInfo(), 0);
                    m_TransitionState.OnStateExit(animator, new AnimatorStateInfo(), 0);
                    EnterScreenState(animator, screen, transition.ToString().StartsWith("Show"));
                }
            }
        }

        private void EnterScreenState(Animator animator, UIFlowScreen screen, bool shown)
        {
            // Root is toggled before the state behaviour runs, so that behaviour sees the screen
            // already in its new state.
            screen.transform.Find("Root").gameObject.SetActive(shown);
            (shown ? m_ShownState : m_HiddenState).OnStateEnter(animator, new AnimatorStateInfo(), 0);
        }

        private static bool Consume(Animator animator, string trigger)
        {
            // A set trigger reads as true through GetBool. ResetTrigger clears it, so the same
            // trigger is handled only once. A null animator counts as not set.
            if (animator == null || !animator.GetBool(trigger))
            {
                return false;
            }
            animator.ResetTrigger(trigger);
            return true;
        }

        private static int Key(int x, int y)
        {
            // Packs a grid cell into one int, e.g. (3, 7) becomes 3007. Cells stay distinct while
            // y is below 1000.
            return x * 1000 + y;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Runs one typed command; false once the session should end.
        /// </summary>
        public bool Execute(string command, TextWriter output)
        {
            // Splitting into at most two parts keeps the rest of the line as one argument, so
            // "click  Play Button " gives the command "click" and the argument "Play Button".
            string[] words = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words.Length > 0 ? words[0] : string.Empty)
            {
                case "":
                    // An empty line does nothing and keeps the session going.
                    break;
                case "look":
                    Look(output);
                    break;
                case "swipe":
                    Vector2 direction;
                    switch (argument)
                    {
                        case "left": direction = Vector2.left; break;
                        case "right": direction = Vector2.right; break;
                        case "up": direction = Vector2.up; break;
                        case "down": direction = Vector2.down; break;
                        // An unknown direction prints the usage and returns at once, with no
                        // frame.
                        default: output.WriteLine("swipe left|right|up|down"); return true;
                    }
                    Swipe(direction);
                    break;
                case "click":
                    if (!Click(argument))
                    {
                        output.WriteLine("nothing to click named " + argument);
                    }
                    break;
                case "wait":
                    float seconds;
                    // Invariant culture means "0.5" parses the same on any system locale.
                    if (float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                    {
                        Wait(seconds);
                    }
                    else
                    {
                        output.WriteLine("wait <seconds>");
                    }
                    break;
                case "key":
                    if (argument != "escape")
                    {
                        output.WriteLine("key escape");
                        break;
                    }
                    Player.PressKey(KeyCode.Escape);
                    Frame();
                    break;
                case "pause":
                case "resume":
                    // Sends the pause or resume signal to the application, then runs one frame.
                    Player.SendApplicationPause(words[0] == "pause");
                    Frame();
                    break;
                case "press":
                    int button;
                    PhoneDialog dialog = Phone.OpenDialog;
                    // The button index must fall inside the open dialog's buttons. With two
                    // buttons the message reads "press 0..1".
                    if (dialog == null || !int.TryParse(argument, out button) || button < 0 || button >= dialog.Buttons.Length)
                    {
                        output.WriteLine(dialog == null ? "no dialog is open" : "press 0.." + (dialog.Buttons.Length - 1));
                        break;
                    }
                    Phone.PressButton(button);
                    Frame();
                    break;
                case "watch":
                    // Only sets a flag for the next rewarded video. No frame runs.
                    IronSourceStandIn.WatchNextRewardedVideo = true;
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("commands: look, swipe left|right|up|down, click <name>, wait <seconds>, key escape, pause, resume, press <n>, watch, quit");
                    break;
            }
            return true;
        }

        /// <summary>
        /// The level from the map logic (@ the character, O the hole, # obstacles, $ coins, ~ water, * the score's risen tiles), then the
        /// current screen, the active texts and buttons, and the open phone dialog.
        /// </summary>
        private void Look(TextWriter output)
        {
            MapBehaviour map = Map;
            Dictionary<int, TileBehaviour> visuals = new Dictionary<int, TileBehaviour>();
            // Tile visuals are keyed by their logic position, so each grid cell can be matched to
            // its visual.
            foreach (TileBehaviour visual in map.GetTilesTransform().GetComponentsInChildren<TileBehaviour>())
            {
                visuals[Key(visual.GetLogic().Position.x, visual.GetLogic().Position.y)] = visual;
            }
            CharacterBehaviour character = Application.Character;
            // The character's cell comes from its world x and z, rounded. -1 marks no active
            // character and matches no cell with x and y of 1 or more.
            int at = character != null && character.gameObject.activeInHierarchy
                ? Key(Mathf.RoundToInt(character.transform.position.x), Mathf.RoundToInt(character.transform.position.z))
                : -1;
            // Rows print from the top y down to 1, and columns from 1 to Width, separated by
            // spaces.
            for (int y = map.Height; y >= 1; y--)
            {
                StringBuilder row = new StringBuilder();
                for (int x = 1; x <= map.Width; x++)
                {
                    Tile tile = map.GetLogic().GetTile(x, y);
                    TileBehaviour visual;
                    visuals.TryGetValue(Key(x, y), out visual);
                    // The first matching case wins: the character hides a risen tile, and a risen
                    // tile hides the tile's own kind. A coin shows only while its visual still
                    // holds the added object.
                    char c = at == Key(x, y) ? '@'
                        : visual != null && visual.GetComponent<Animator>().GetBool("Rise") ? '*'
                        : tile.IsObjective ? 'O'
                        : tile.IsObstacle ? '#'
                        : tile.IsDeath ? '~'
                        : tile.HasCoin && visual != null && visual.m_AddedObject != null ? '$'
                        : '.';
                    row.Append(c).Append(' ');
                }
                output.WriteLine(row.ToString().TrimEnd());
            }

            // Prints the current screen's name, with the filter and sound-off states appended when
            // their objects are active.
            output.WriteLine("screen: " + Flow.GetCurrentScreen().name + (UI.m_Filter.activeSelf ? " (filter)" : string.Empty)
                + (UI.m_SoundOffIcon.activeSelf ? " (sound off)" : string.Empty));
            List<string> texts = new List<string>();
            foreach (Text text in UI.GetComponentsInChildren<Text>())
            {
                // Only non-empty legacy UI Text is listed, by object name and quoted content.
                if (!string.IsNullOrEmpty(text.text))
                {
                    texts.Add(text.name + " \"" + text.text + "\"");
                }
            }
            if (UI.m_Timer.gameObject.activeInHierarchy)
            {
                // The timer value is printed with two decimals in invariant culture.
                texts.Add("Timer " + UI.m_Timer.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            }
            output.WriteLine("texts: " + string.Join(", ", texts));
            List<string> buttons = new List<string>();
            foreach (Selectable selectable in UI.GetComponentsInChildren<Selectable>())
            {
                // Only Buttons that are interactable are listed.
                if (selectable is Button && selectable.IsInteractable())
                {
                    // A shop tile is clicked through its character.
                    CharacterShopBehaviour tileCharacter = selectable.GetComponentInChildren<CharacterShopBehaviour>();
                    buttons.Add(tileCharacter != null ? tileCharacter.name.Replace("(Clone)", string.Empty) : selectable.name);
                }
            }
            output.WriteLine("buttons: " + string.Join(", ", buttons));
            // Prints the open phone dialog's title and its buttons in index order, the indices
            // that "press" takes.
            if (Phone.OpenDialog != null)
            {
                output.WriteLine("dialog: " + Phone.OpenDialog.Title + " [" + string.Join("] [", Phone.OpenDialog.Buttons) + "]");
            }
        }
        #endregion
    }
}
