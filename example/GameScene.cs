// The game's scene, as the editor would hold it: camera, light, game logic, the street, the resources with their
// prefabs, the cars, and the canvas with every menu screen. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneTools;

/// <summary>
/// Game.Start registers Build as the "Game" scene. Build calls Content.Make first because
/// Content.SetUp reads what Make filled. Make keeps its first objects, so every load gets the same
/// cars and prefabs.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        Content.Make();

        var sun = Add<Light>("Sun");
        var world = Add<World>("World");
        Content.SetUp(world, sun);

        var logic = Add<GameLogic>("GameLogic");
        logic.startingCars = Content.startingCars;
        logic.playerCars = Content.playerCars;
        // GameLogic receives Content's arrays themselves, so logic.cars and logic.playerCars are
        // one array.
        logic.cars = Content.cars;
        logic.luckyWheelStartingSkins = Content.luckyWheelStartingSkins;

        var resources = Add<ResourceManager>("ResourceManager");
        Content.SetUp(resources);

        var camera = Add<Camera>("Main Camera");
        // The MainCamera tag is what Camera.main looks up. The 35 degree turn about X tilts the
        // camera downward.
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(35, 0, 0);
        var gameCamera = camera.gameObject.AddComponent<GameCamera>();
        gameCamera.shakeCurve = Curve(0, 1, 0);
        gameCamera.finishCutsceneCurve = Curve(0, 0.5f, 1);

        Add<LocalizationManager>("LocalizationManager");
        Add<Purchaser>("Purchaser");
        // The EventSystem, together with the GraphicRaycaster on the canvas below, is what lets
        // pointer input reach UI buttons.
        Add<EventSystem>("EventSystem").gameObject.AddComponent<StandaloneInputModuleV2>();

        var canvas = Ui<Canvas>("Canvas", null);
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        // Game.Hidden looks for buttons under mainCanvas. The debug menu, the secret menu and the
        // console hang directly on the canvas rather than under GameUI, so they are searched too.
        Rennotra.UI.UI.mainCanvas = canvas;
        BuildInterface(canvas.transform);
        // The console is the canvas's last child, so Unity draws it over the interface.
        Content.BuildConsole(canvas.transform);
    }

    /// <summary>
    /// Builds GameUI and its screens under the canvas. Each Press names a target component and a
    /// method, and Game's click command addresses buttons by that same component and method name.
    /// </summary>
    static void BuildInterface(Transform canvas)
    {
        var ui = Ui<GameUI>("GameUI", canvas);
        Transform root = ui.transform;
        ui.starActiveSprite = Art("starActive");
        ui.starInactiveSprite = Art("starInactive");
        ui.starInactiveLuckyWheelSprite = Art("starInactiveLuckyWheel");
        ui.watchAdSprite = Art("watchAd");
        ui.speedCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        ui.scaleCurve = Curve(0, 0.5f, 0);
        ui.scoreScaleCurve = Curve(1, 1.3f, 1);
        ui.fadeImage = Picture("Fade", root);
        ui.fadeImage.gameObject.SetActive(false);
        ui.fadeColor = Color.black;

        // Main menu
        var mainMenu = Ui<MainMenu>("MainMenu", root);
        // The holder must exist before MakeLevelPlate builds the plate into it. The plate is
        // stored on GameUI, not on MainMenu.
        mainMenu.levelPlateHolder = Ui("LevelPlateHolder", mainMenu.transform);
        // WatchAdToWinCar and LuckyWheelButton both call OpenLuckyWheelRewardedAdMainMenu on
        // GameUI, so Game.Hidden treats that method as hidden only when both are inactive.
        mainMenu.WatchAdToWinCarButton = Press("WatchAdToWinCar", mainMenu.transform, ui, "OpenLuckyWheelRewardedAdMainMenu").gameObject;
        ui.levelPlate = Content.MakeLevelPlate(mainMenu.levelPlateHolder);
        ui.leaderboardButton = Press("Leaderboard", mainMenu.transform, ui, "LeaderboardButtonClick").gameObject;
        ui.mainMenuLevel = Label("EnvironmentName", mainMenu.transform);
        ui.bestScore = Label("BestScore", mainMenu.transform);
        ui.mainMenuStarsCount = Localized("Goal", mainMenu.transform, "GOAL");
        ui.mainMenuLuckyWheelText = Label("LuckyWheelText", mainMenu.transform);
        ui.mainMenuBonusWheelText = Label("BonusWheelText", mainMenu.transform);
        // The debug button gets no target here. Its listener to DebugMenu.Enable is added further
        // down, once the DebugMenu exists.
        ui.debugButton = Press("DebugButton", mainMenu.transform, null, null).gameObject;
        ui.luckyWheelButton = Press("LuckyWheelButton", mainMenu.transform, ui, "OpenLuckyWheelRewardedAdMainMenu");
        // Play, Garage and Options are not stored in any field; they are reached only through
        // their GameUI methods.
        Press("Play", mainMenu.transform, ui, "StartGame");
        Press("Garage", mainMenu.transform, ui, "OpenGarage");
        Press("Options", mainMenu.transform, ui, "OpenOptionsMenu");

        // In game
        var inGame = Ui<MenuScreen>("InGame", root);
        Transform game = inGame.transform;
        var tapToContinue = Press("TapToContinue", game, ui, "ContinueRevive");
        tapToContinue.image.raycastTarget = true; // the whole screen takes the tap
        // The tap area is sized to the screen as it is when the scene is built.
        tapToContinue.image.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        ui.tapToContinueScreen = tapToContinue.gameObject;
        Label("TapToContinueText", ui.tapToContinueScreen.transform, "TAP TO CONTINUE");
        ui.inGameScore = Label("Score", game);
        ui.powerUpText = Label("PowerUp", game);
        var progress = Ui("Progress", game);
        // The progress holder is 40 by 600, and the bar and the three stars are its children.
        progress.sizeDelta = new Vector2(40, 600);
        ui.inGameProgress = Content.MakeFillBar("ProgressBar", progress);
        ui.inGameProgressStars = new[] { Picture("Star1", progress), Picture("Star2", progress), Picture("Star3", progress) };
        ui.tutorial = Label("Tutorial", game, "TAP TO PARK");
        ui.tutorialCanvas = Ui<CanvasGroup>("TutorialCanvas", game);
        ui.parkingSpotsLeft = Label("CarsLeft", game);
        ui.parkingSpotsLeftAnimator = ui.parkingSpotsLeft.gameObject.AddComponent<Animator>();
        ui.lastCarText = Label("LastCar", game);
        ui.lastCarTextAnimator = ui.lastCarText.gameObject.AddComponent<Animator>();

        // Tutorial popup
        var tutorialPopup = Ui<MenuScreen>("TutorialPopup", root);
        Label("TutorialText", tutorialPopup.transform, "Tap when you are beside a free spot to park");
        ui.tutorialTapToContinueButton = Press("TutorialUnderstood", tutorialPopup.transform, ui, "TutorialUnderstoodButton").gameObject;
        Label("TutorialUnderstoodText", ui.tutorialTapToContinueButton.transform, "GOT IT");

        BuildGameOver(root, ui);
        BuildRevive(root);
        BuildLuckyWheel(root, ui);
        BuildGarage(root);
        BuildOptions(root, ui);

        var loading = Ui<MenuScreen>("IntegrationLoading", root);
        loading.closePreviousMenu = loading.autoOrder = false; // an overlay, like IAPLoading
        ui.integrationBlockerText = Label("BlockerText", loading.transform);
        var exit = Ui<ExitFromGameController>("ExitFromGame", root);
        Label("ExitText", exit.transform, "Exit the game?");
        // Yes and No call Confirm and Cancel on the ExitFromGameController itself, not on GameUI.
        Press("Yes", exit.transform, exit, "Confirm");
        Press("No", exit.transform, exit, "Cancel");
        var iapLoading = Ui<IAPLoading>("IAPLoading", root);
        Label("IAPLoadingText", iapLoading.transform, "Contacting the store...");

        // Debug and secret menus
        var debug = Ui<DebugMenu>("DebugMenu", canvas);
        debug.menu = Ui("Menu", debug.transform).gameObject;
        debug.controlTypeText = Label("ControlType", debug.menu.transform);
        debug.directionText = Label("Direction", debug.menu.transform);
        // Each debug button is named after the DebugMenu method it calls. "click
        // DebugMenu.GiveStars" therefore matches the GiveStars button, and that method counts as
        // hidden while the Menu object is inactive.
        foreach (string method in new[] { "Disable", "ToggleControl", "ToggleDirection", "GiveStars", "GetAllCars", "SkipLevel", "ClearSave" })
            Press(method, debug.menu.transform, debug, method);
        // Enable is wired only to DebugButton, which lies under MainMenu, so DebugMenu.Enable can
        // be clicked only while the main menu is active.
        ui.debugButton.GetComponent<Button>().onClick.AddPersistentListener(debug, "Enable");

        var secret = Ui<SecretMenu>("SecretMenu", canvas);
        secret.secretMenu = Ui("Secret", secret.transform).gameObject;
        // The Secret object starts inactive, so its Version text is not printed by Game.Screen
        // until it is activated. SecretButton lies outside it and stays active.
        secret.secretMenu.SetActive(false);
        secret.versionText = Label("Version", secret.secretMenu.transform);
        secret.versionInfo = ScriptableObject.CreateInstance<VersionInfo>();
        secret.versionInfo.buildDate = "2026-12-18";
        secret.versionInfo.buildTime = "12:00";
        secret.versionInfo.buildDevice = "stand-in";
        secret.versionInfo.buildCount = "1";
        Press("SecretButton", secret.transform, secret, "SecretButtonClick");
    }

    static void BuildGameOver(Transform root, GameUI ui)
    {
        var screen = Ui<GameOver>("GameOver", root);
        Transform t = screen.transform;
        screen.gameObject.AddComponent<AudioSource>();
        screen.levelPlateHolder = Ui("LevelPlateHolder", t);
        screen.scoreBar = Content.MakeFillBar("ScoreBar", t);
        screen.scoreNumberText = Label("ScoreNumber", t);
        screen.levelText = Label("Level", t);
        screen.levelCompleteObj = Label("LevelComplete", t, "LEVEL COMPLETE").gameObject;
        screen.goalTextComplete = Localized("GoalComplete", screen.levelCompleteObj.transform, "GOAL_COMPLETE");
        // The stars holder and the not-enough-stars holder both sit inside GameOverButtons, so
        // switching that object off hides the lucky wheel, ad and continue buttons at once.
        screen.gameOverButtons = Ui("GameOverButtons", t).gameObject;
        screen.starsButtonsHolder = Ui("StarsButtons", screen.gameOverButtons.transform);
        Press("OpenLuckyWheel", screen.starsButtonsHolder, ui, "OpenLuckyWheel");
        screen.notEnoughStarsHolder = Ui("NotEnoughStars", screen.gameOverButtons.transform);
        // WinCarForAdHolder is a child of NotEnoughStars, so the ad button goes inactive whenever
        // that holder does.
        screen.winCarForAdButtonHolder = Ui("WinCarForAdHolder", screen.notEnoughStarsHolder).gameObject;
        screen.winCarForAdButton = Press("WinCarForAd", screen.winCarForAdButtonHolder.transform, ui, "OpenLuckyWheelRewardedAd").gameObject;
        screen.noThanksWinCarButton = Press("Continue", screen.notEnoughStarsHolder, ui, "ContinueGame").gameObject;
        screen.noThanksWinCarButton.AddComponent<Animator>();
        screen.luckyWheelButton = Content.MakeLuckyWheelButton(t, ui);
        screen.gameOverHeader = Label("GameOverHeader", t, "GAME OVER").gameObject;
        screen.sayPromo = Label("Promo", t, "Remove ads in the options").gameObject;
        screen.sayPromo.SetActive(false);
        screen.levelCompleteCheck = Picture("LevelCompleteCheck", t).gameObject;
        screen.scoreInfoText = Label("ScoreInfo", t).gameObject;
        screen.stars = new GameObject[3];
        // Each star is a picture inside its own slot picture, and stars[i] holds the inner one:
        // stars[0] is the Star under StarSlot1.
        for (int i = 0; i < 3; i++) screen.stars[i] = Picture("Star", Picture("StarSlot" + (i + 1), t).transform).gameObject;
        screen.starEmpty = Art("starEmpty");
        screen.starFull = Art("starFull");
        // The counter sound plays from a child AudioSource, separate from the AudioSource added to
        // the screen itself.
        screen.counterAudioSource = Add<AudioSource>("Counter", t);

        
        screen.reviveButtons = Ui("ReviveButtons", t).gameObject;
        Transform revive = screen.reviveButtons.transform;
        screen.reviveHeader = Label("ReviveHeader", revive, "CONTINUE?").gameObject;
        screen.continueHeader = Label("ContinueHeader", revive, "KEEP PARKING").gameObject;
        screen.continueCircleHolder = Picture("ContinueCircle", revive).gameObject;
        screen.continueCircleLabel = Label("ContinueCircleLabel", screen.continueCircleHolder.transform);
        screen.reviveAdButtonHolder = Ui("ReviveAdHolder", revive).gameObject;
        // ReviveBtn is also wired on the Revive screen below, but to a different component.
        // Game.Hidden matches target and method together, so each is judged by its own buttons.
        screen.reviveAdBtn = Press("ReviveAd", screen.reviveAdButtonHolder.transform, screen, "ReviveBtn");
        screen.extraReviveAdButtonHolder = Ui("ExtraParkingsHolder", revive).gameObject;
        screen.extraParkingAdButton = Press("ExtraParkingsAd", screen.extraReviveAdButtonHolder.transform, screen, "ExtraParkingsBtn");
        screen.reviveNoThanksBtn = Press("NoThanks", revive, screen, "CancelRevive");
        // noThanksReviceButton is the GameObject of reviveNoThanksBtn, not a second button.
        screen.noThanksReviceButton = screen.reviveNoThanksBtn.gameObject;
        screen.carHolder = Ui("CarHolder", revive).gameObject;
        screen.car = Ui("Car", screen.carHolder.transform).gameObject;
    }

    static void BuildRevive(Transform root)
    {
        var screen = Ui<Revive>("Revive", root);
        Transform t = screen.transform;
        // The Revive screen gets Content's single cop model object, the same one on every build.
        screen.copModel = Content.copModel;
        screen.carParent = Ui("CarParent", t);
        screen.topText = Localized("TopText", t, "REVIVE");
        screen.countdownText = Label("Countdown", t);
        screen.countdownAnimator = screen.countdownText.gameObject.AddComponent<Animator>();
        Press("ReviveBtn", t, screen, "ReviveBtn");
        Press("CancelRevive", t, screen, "CancelRevive");
    }

    static void BuildLuckyWheel(Transform root, GameUI ui)
    {
        var screen = Ui<LuckyWheel>("LuckyWheel", root);
        Transform t = screen.transform;
        screen.screenTitle = Label("Title", t);
        screen.carHolder = Ui("CarHolder", t);
        screen.carWheelHolder = Ui("CarWheel", t);
        // The car wheel holder is 400 by 1400 and holds carTemplate.
        screen.carWheelHolder.sizeDelta = new Vector2(400, 1400);
        screen.powerupWheelHolder = Ui("PowerupWheel", t);
        screen.carTemplate = Content.MakeUIVehicle(screen.carWheelHolder);
        screen.spinUIHolder = Ui("Spin", t).gameObject;
        // StopWheel sits in the Spin group and the three prize buttons sit in the Done group.
        // Which of them Game.Hidden lets through depends on which group is active.
        Press("StopWheel", screen.spinUIHolder.transform, screen, "StopWheel");
        screen.doneUIHolder = Ui("Done", t).gameObject;
        Transform done = screen.doneUIHolder.transform;
        // The CanvasGroup sits on the Done group, so its alpha and interactable settings apply to
        // every prize text, image and button inside it.
        screen.popupCanvasGroup = done.gameObject.AddComponent<CanvasGroup>();
        screen.topNameText = Label("CarName", done);
        screen.bottomEarningsText = Label("Earnings", done);
        screen.bottomRarityText = Label("Rarity", done);
        screen.topImage = Picture("TopImage", done);
        screen.bottomImage = Picture("BottomImage", done);
        screen.bg = Picture("Background", done);
        screen.takePrizeButton = Press("TakePrize", done, screen, "TakePrize");
        screen.getAnotherButton = Press("GetAnother", done, screen, "GetAnotherAd");
        screen.spinAgainButton = Press("SpinAgain", done, screen, "StartAgainAd");
        screen.newCarSprite = Art("newCar");
        screen.upgradeCarSprite = Art("upgradeCar");
        screen.commonColor = Color.white;
        screen.rareColor = Color.blue;
        screen.epicColor = new Color(0.6f, 0.2f, 0.8f);
        screen.legendaryColor = Color.yellow;
        screen.carSounds = Content.MakeGameSound(t);
        screen.darkFade = Picture("DarkFade", t);
        screen.carZoomCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    }

    static void BuildGarage(Transform root)
    {
        var screen = Ui<Garage>("Garage", root);
        Transform t = screen.transform;
        screen.content = Ui("Content", t);
        // The card template is made first, so it comes before the six titles and lists among
        // Content's children.
        screen.carObjectTemplate = MakeCard(screen.content);
        screen.carListTitles = new GameObject[6];
        screen.carListParents = new Transform[6];
        for (int i = 0; i < 6; i++)
        {
            // Titles read CARS for index 0 and LOCATION 1 to LOCATION 5 for the rest.
            screen.carListTitles[i] = Label("ListTitle" + i, screen.content, i == 0 ? "CARS" : "LOCATION " + i).gameObject;
            screen.carListParents[i] = Ui("List" + i, screen.content);
            screen.carListTitles[i].SetActive(i == 0); // the lists of the cities open when a car needs one
            screen.carListParents[i].gameObject.SetActive(i == 0);
        }
        screen.selectedCarParent = Ui("Selected", t);
        screen.clickedCardTarget = Ui("ClickedCardTarget", t);
        screen.unlockedGradient = Ui<CanvasGroup>("UnlockedGradient", t);
        // The SelectFade button's Image is kept as selectFadeBG, and tapping it calls
        // DeselectCardBtn.
        screen.selectFadeBG = Press("SelectFade", t, screen, "DeselectCardBtn").image;
        screen.bottomLine = Ui("BottomLine", t).gameObject;
        Press("Back", t, screen, "BackBtn");
        Press("Close", t, screen, "CloseGarage");
    }

    /// <summary>
    /// Each card carries its own Click button, which calls Click on that card. "click
    /// CarListObject#2.Click" takes the third active card, found through the same Active search
    /// that Game.Screen uses to number its cards.
    /// </summary>
    static CarListObject MakeCard(Transform parent)
    {
        var card = Ui<CarListObject>("Card", parent);
        Transform t = card.transform;
        card.gameObject.AddComponent<Animator>();
        card.unlockedContent = Ui("Unlocked", t).gameObject;
        // Unlocked, Locked and Empty are separate children of the card, and the Stars object
        // starts inactive.
        card.lockedContent = Label("Locked", t, "LOCKED").gameObject;
        card.emptyContent = Label("Empty", t, "EMPTY SLOT").gameObject;
        card.parkingBonusText = Label("Earnings", card.unlockedContent.transform);
        card.backgroundImages = new[] { Picture("Background", t) };
        card.carParent = Ui("CarParent", card.unlockedContent.transform);
        card.selectionTutorial = Label("SelectionTutorial", t, "TAP A SLOT").gameObject;
        card.contents = Ui("Contents", t);
        card.openContents = Ui("OpenContents", t).gameObject;
        card.stars = Ui("Stars", t).gameObject;
        card.stars.SetActive(false);
        Press("Click", t, card, "Click");
        return card;
    }

    static void BuildOptions(Transform root, GameUI ui)
    {
        var screen = Ui<OptionsMenu>("OptionsMenu", root);
        Transform t = screen.transform;
        screen.soundButton = Press("Sound", t, screen, "ToggleSound");
        screen.soundCheckmark = Label("SoundOn", screen.soundButton.transform, "SOUND ON").gameObject;
        // The vibration button sits inside HapticHolder, so making the holder inactive also hides
        // the button.
        screen._haptic_button_holder = Ui("HapticHolder", t).gameObject;
        screen.vibrationButton = Press("Vibration", screen._haptic_button_holder.transform, screen, "ToggleVibration");
        screen.vibrationCheckmark = Label("VibrationOn", screen.vibrationButton.transform, "VIBRATION ON").gameObject;
        screen.removeAdsButton = Press("NoAds", t, screen, "NoAdsButton");
        screen.removeads_sprite_purchased = Art("noAdsPurchased");
        screen.removeads_sprite_not_purchased = Art("noAds");
        Press("Restore", t, screen, "RestorePurchasesButton");
        Press("Privacy", t, screen, "PrivacyButton");
        // These buttons are named after and call GameUI methods, not OptionsMenu ones, so they are
        // clicked as GameUI.FacebookButton and so on.
        foreach (string social in new[] { "FacebookButton", "InstagramButton", "TwitterButton" })
            Press(social, t, ui, social);
        // Back here calls OptionsMenu.Back, while the garage's Back calls Garage.BackBtn.
        Press("Back", t, screen, "Back");
    }
}
