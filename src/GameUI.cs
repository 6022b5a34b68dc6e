/*
 * Runs the game's menus and in-game HUD. Awake registers this object in The, finds every menu
 * screen by name and places the progress stars; Start then fills the main menu and decides whether
 * to show its lucky wheel button. Button handlers open screens through MenuScreen.Open and hand
 * game flow to The.gameLogic. The garage, lucky wheel and tutorial screens set Time.timeScale to
 * 0, and OpenMainMenu or TutorialUnderstoodButton set it back to 1. The social buttons share flags
 * with OnApplicationPause to choose between the app link and the web link, and each fade replaces
 * any running fade coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rennotra.UI;
using DG.Tweening;

public class GameUI : MonoBehaviour
{
	/// <summary>
	/// Static, so it keeps its value when this component is rebuilt; Authenticate skips activating
	/// Play Games once it is true.
	/// </summary>
	public static bool gameCenterAuthenticated = false;

    /// <summary>
    /// Filled in Awake by name lookup; a screen registered under a name but of another type makes
    /// its cast throw there.
    /// </summary>
    internal MainMenu mainMenu;
    internal MenuScreen inGame;
    internal GameOver gameOver;
    internal LuckyWheel luckyWheel;
    internal Garage garage;
    internal OptionsMenu optionsMenu;
    internal MenuScreen integrationLoading;
    internal Revive revive;
    internal ExitFromGameController exitFromGame;
    internal IAPLoading iAPLoading;

    [Header("Sprites")]
    public Sprite starActiveSprite;
    public Sprite starInactiveSprite;
    public Sprite starInactiveLuckyWheelSprite;
    public Sprite watchAdSprite;

    [Header("Animation curves")]
    public AnimationCurve speedCurve;
    public AnimationCurve scaleCurve;
    public AnimationCurve scoreScaleCurve;

    [Header("Fade")]
    public Image fadeImage;
    public Color fadeColor;

    /// <summary>
    /// The single running fade, kept so a new Fade call can stop it before starting another.
    /// </summary>
    Coroutine fadeCoroutine;

    [Header("Main menu")]
    public LevelPlate levelPlate;
    public GameObject leaderboardButton;
    public Text mainMenuLevel;
    public Text bestScore;
	public LocalizedText mainMenuStarsCount;
    public Text mainMenuLuckyWheelText;
    public Text mainMenuBonusWheelText;
    public GameObject debugButton;

    public Button luckyWheelButton;


	[Header("In Game")]
    public GameObject tapToContinueScreen;
    public GameObject tutorialTapToContinueButton;
    public Text inGameScore;
    public Text powerUpText;
    public FillBar inGameProgress;
    public Image[] inGameProgressStars;
    public Text tutorial;

    public CanvasGroup tutorialCanvas;

    public Animator parkingSpotsLeftAnimator;
    public Text parkingSpotsLeft;

    public Text lastCarText;
    public Animator lastCarTextAnimator;

    void Awake()
    {
        The.gameUI = this;

        // Screens must be set up before GetByName can find any of them.
        MenuScreen.SetupMenuScreens(transform);
        mainMenu = (MainMenu)MenuScreen.GetByName("MainMenu");
        inGame = MenuScreen.GetByName("InGame");
        gameOver = (GameOver)MenuScreen.GetByName("GameOver");
        luckyWheel = (LuckyWheel)MenuScreen.GetByName("LuckyWheel");
        garage = (Garage)MenuScreen.GetByName("Garage");
        optionsMenu = (OptionsMenu)MenuScreen.GetByName("OptionsMenu");
        integrationLoading = MenuScreen.GetByName("IntegrationLoading");
        revive = (Revive)MenuScreen.GetByName("Revive");
        exitFromGame = (ExitFromGameController)MenuScreen.GetByName("ExitFromGame");
        iAPLoading = (IAPLoading)MenuScreen.GetByName("IAPLoading");

        tapToContinueScreen.SetActive(false);
        tutorial.gameObject.SetActive(false);

        // Needs at least one star image, and Var.starPercentages needs at least one entry per
        // star.
        RectTransform pb = (RectTransform)inGameProgressStars[0].transform.parent;
        for (int i = 0; i < inGameProgressStars.Length; i++)
        {
            Vector2 newPos = inGameProgressStars[i].rectTransform.anchoredPosition;
            // Places each star at its fraction of the bar height, e.g. a bar 400 high and a
            // percentage of 0.5 puts the star at y = 200.
            newPos.y = pb.sizeDelta.y * Var.starPercentages[i];
            inGameProgressStars[i].rectTransform.anchoredPosition = newPos;
        }
    }

    void Start()
    {
        Authenticate();
        RefreshMainMenu();

        // The button needs all three conditions: the random roll under the chance, enough losses,
        // and (outside the editor) a loaded rewarded ad.
        if (Random.value < Var.mainMenuLuckyWheelChance && Var.lossCount >= Var.mainMenuLuckyWheelLossCount && (Application.isEditor || SayKit.isRewardedAvailable("ad_rewarded_luckywheel_mainmenu")))
        {
            luckyWheelButton.gameObject.SetActive(true);
        }
        else
        {
            luckyWheelButton.gameObject.SetActive(false);
        }

        // A static request from elsewhere, consumed once here so the garage opens on this start
        // only.
        if (Garage.needsGarage)
        {
            OpenGarage();
            Garage.needsGarage = false;
        }
    }

    void Authenticate()
    {
        if (!gameCenterAuthenticated)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.PlayGamesPlatform.Activate();
        }
    }

    public void OpenMainMenu()
    {
        MenuScreen.Open(mainMenu, true);
        RefreshMainMenu();
        // Restores time that the garage or lucky wheel froze.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// The start position is read before the 0.25 s pause, while the target position is read every
    /// frame, so the flyer tracks a moving target. At flyDuration 1 and 60 fps, t grows about
    /// 0.0167 per frame, taking about 60 frames. The action runs before the flyer is hidden.
    /// </summary>
    public IEnumerator FlyToTarget(Transform target, Transform flyer, float flyDuration = 1f, float scaleMult = 1f, System.Action action = null)
    {
        float t = 0;
        float targetInterpolation = 0;
        Vector3 position = flyer.position;
        yield return new WaitForSeconds(0.25f);
        while (t < 1)
        {
            t += Time.deltaTime / flyDuration;
            targetInterpolation = speedCurve.Evaluate(t);
            // The scale curve adds to a base scale of 1, scaled by scaleMult.
            flyer.localScale = Vector3.one + Vector3.one * scaleMult * scaleCurve.Evaluate(t);
            flyer.position = Vector3.Lerp(position, target.position, targetInterpolation);
            yield return null;
        }
        if (action != null)
            action();
        flyer.gameObject.SetActive(false);
        yield break;
    }

    public void RefreshMainMenu()
    {
        tutorialCanvas.alpha = 0f;
        RefreshParkingSpotsLeftText();
        levelPlate.Refresh();
        debugButton.SetActive(Debug.isDebugBuild);
        mainMenuLevel.text = The.world.currentEnvironment.levelName.ToUpper();
        // Fills the "GOAL" placeholder of the localized text with the points needed for the
        // current level.
        mainMenuStarsCount.SetText("GOAL", Var.GetPointsToBeatLevel(Var.currentLevel).ToString());

        bestScore.text = "BEST: $" + Var.bestScore;
    }

    public void RefreshParkingSpotsLeftText()
    {
        parkingSpotsLeft.text = GameLogic.parkingsLeft.ToString();
        // Shows the banner only while the level is unfinished: 0 cars left gives "NO MORE CARS", 1
        // gives the other text, and more than 1 hides it.
        if (GameLogic.parkingsLeft <= 1 && !The.gameLogic.levelComplete)
        {
            lastCarText.gameObject.SetActive(true);
            lastCarTextAnimator.SetTrigger("Appear");
            if (GameLogic.parkingsLeft <= 0)
            {
            	lastCarText.text = "NO MORE CARS";
            }
            else
            {
            	lastCarText.text = "上一辆车";
            }
        }
        else
        {
            lastCarText.gameObject.SetActive(false);
        }
    }

    public void RefreshInGame()
    {
        inGameScore.text = "$ " + Var.score;
        powerUpText.text = "POWERUP: " + GameLogic.activePowerup;
    }

    public void UpdateScore()
    {
        // Progress as a fraction of the score needed for the next level, compared against each
        // star's percentage below.
        float v = Var.score / Var.scoreToNextLevel;
        inGameScore.text = "$ " + Var.score;
        inGameProgress.SetValue(v);

        for (int i = 0; i < inGameProgressStars.Length; i++)
        {
            // Stars are only switched to the active sprite here and never back to inactive.
            if (v >= Var.starPercentages[i])
            {
                inGameProgressStars[i].sprite = starActiveSprite;
            }
        }
    }

    /// <summary>
    /// Closes the tutorial path of StartGame by undoing its time freeze before starting.
    /// </summary>
    public void TutorialUnderstoodButton()
    {
        Time.timeScale = 1f;
        The.gameLogic.StartGame();
    }

    public void StartGame()
    {
        // With the tutorial popup, the game start waits for TutorialUnderstoodButton.
        if (!Var.tutorialComplete && SayKit.gameConfig.showTutorialPopup)
        {
            MenuScreen.Open("TutorialPopup", true);
            tutorialTapToContinueButton.SetActive(false);
            // The coroutine must use real time, because the time freeze below would stall a scaled
            // wait.
            StartCoroutine(ShowTutorialButton());
            Time.timeScale = 0f;
        }
        else
        {
            The.gameLogic.StartGame();
        }
    }

    IEnumerator ShowTutorialButton()
    {
        yield return new WaitForSecondsRealtime(4f);
        tutorialTapToContinueButton.SetActive(true);
    }

    public void RestartGame()
    {
        The.gameLogic.Reset(GameState.MainMenu);
    }

    public void ContinueRevive()
    {
        tapToContinueScreen.SetActive(false);
        The.gameLogic.ContinueRevive();
        RefreshParkingSpotsLeftText();
    }

    public void ContinueGame()
    {
        // Score and the won-car list are cleared before any game-over branch runs.
        LuckyWheel.lastCars = new List<string>();
        Var.score = 0;

        if (!Var.needsRateUs)
        {
            The.gameLogic.shouldShowGameOverInterstitial = true;
        }

        // A loss adds to the count that gates the main menu lucky wheel button, and a win resets
        // it; both go back to the main menu, and any other type only gets the resets above.
        switch (GameLogic.gameOverType)
        {
            case GameOverType.Lose:
                Var.lossCount++;

                RestartGame();
                break;
            case GameOverType.Win:
                Var.lossCount = 0;
                
                RestartGame();
                break;
        }
    }

    public void LeaderboardButtonClick()
    {
        GameLogic.ShowLeaderboard();
    }

    public void OpenRevive()
    {
        MenuScreen.Open(revive, true);
        The.revive.Setup();
    }

    public void OpenBonusWheel()
    {
        MenuScreen.Open(luckyWheel, true);
        The.luckyWheel.StartWheel(LuckyWheel.Type.Powerups);
    }

    public void OpenGarage()
    {
        MenuScreen.Open(garage, false);
        Audio.PlayClip(The.resources.sounds.garageOpen);
        The.garage.Setup();
        Time.timeScale = 0f;
    }

    public void OpenLuckyWheel()
    {
        // Spends all stars, not just the cost: 7 stars with a cost of 5 leaves 0.
        if (Var.stars >= Var.luckyWheelCost)
        {
            Var.stars = 0;
            OpenLuckyWheelMenu();
        }
    }

    public void OpenLuckyWheelRewardedAd()
    {

        // The editor skips the ad; outside it, a declined ad falls back to ContinueGame.
        if (Application.isEditor)
        {
            OpenLuckyWheelMenu();
        }
        else
        {
            SayKit.showRewarded("ad_rewarded_win_car", (wasRewarded) =>
            {
                if (wasRewarded)
                {
                    OpenLuckyWheelMenu();
                }
                else
                {
                    ContinueGame();
                }
            });
        }
    }

    public void OpenLuckyWheelRewardedAdMainMenu()
    {
        // Hidden first so the button cannot start a second ad; a declined ad does nothing more.
        luckyWheelButton.gameObject.SetActive(false);

        if (Application.isEditor)
        {
            OpenLuckyWheelMenu();
        }
        else
        {
            SayKit.showRewarded("ad_rewarded_luckywheel_mainmenu", (wasRewarded) =>
            {
                if (wasRewarded)
                {
                    OpenLuckyWheelMenu();
                }
            });
        }
    }

    void OpenLuckyWheelMenu()
    {
        MenuScreen.Open(luckyWheel, true);
        // Freezes game time while the wheel is open; OpenMainMenu restores it.
        Time.timeScale = 0f;
        The.luckyWheel.StartWheel(LuckyWheel.Type.Cars);
    }

    public void OpenOptionsMenu()
    {
        MenuScreen.Open(optionsMenu, true);
        The.optionsMenu.Refresh();
    }

    [Header("Integrations")]
    public Text integrationBlockerText;

    public void ShowBlocker(string text = "Contacting App Store...")
    {
        MenuScreen.Open("IntegrationLoading");
        integrationBlockerText.text = text;

        // A timer left from an earlier call is stopped so it cannot close this blocker early; the
        // new one closes it after 2 real seconds.
        if (blockerCoroutine != null)
            StopCoroutine(blockerCoroutine);
        blockerCoroutine = StartCoroutine(CloseBlocker());
    }

    /// <summary>
    /// Set by UseSocial so the next pause is read as the social app opening.
    /// </summary>
    bool clickedSocialButton = false;

    public void FacebookButton()
    {
        UseSocial(Var.facebookWebLink, Var.facebookAppLink);
    }

    public void InstagramButton()
    {
        UseSocial(Var.instagramWebLink, Var.instagramAppLink);
    }

    public void TwitterButton()
    {
        UseSocial(Var.twitterWebLink, Var.twitterAppLink);
    }

    /// <summary>
    /// Tries the app link first; CheckApp opens the web link after 0.5 s unless OnApplicationPause
    /// has set launchedApp in the meantime.
    /// </summary>
    public void UseSocial(string webLink, string appLink)
    {
        Application.OpenURL(appLink);

        clickedSocialButton = true;

        ShowBlocker("Contacting social network...");

        if (socialCoroutine != null)
            StopCoroutine(socialCoroutine);

        socialCoroutine = StartCoroutine(CheckApp(webLink));

        StartCoroutine(UseSocialDelay());
    }

    Coroutine socialCoroutine;
    Coroutine blockerCoroutine;

    public IEnumerator CloseBlocker()
    {
        yield return new WaitForSecondsRealtime(2f);
        if (integrationLoading.open)
        {
            integrationLoading.Close();
        }
    }

    /// <summary>
    /// True when a pause followed a social tap; CheckApp and UseSocialDelay both clear it.
    /// </summary>
    bool launchedApp = false;

    public IEnumerator UseSocialDelay()
    {
        yield return new WaitForSecondsRealtime(1f);
        launchedApp = false;
    }

    public IEnumerator CheckApp(string webLink)
    {
        // A scaled wait, so it does not finish while Time.timeScale is 0.
        yield return new WaitForSeconds(0.5f);
        if (!launchedApp)
        {
            Application.OpenURL(webLink);
        }
        launchedApp = false;
    }

    /// <summary>
    /// Any pause also closes the loading blocker, so it is not left open when play resumes.
    /// </summary>
    void OnApplicationPause() // detect play returning from social app
    {
        if (clickedSocialButton)
        {
            clickedSocialButton = false;
            launchedApp = true;
        }

        if (integrationLoading.open)
        {
            integrationLoading.Close();
        }
    }

    public void Fade(FadeGoal fadeGoal, float duration, bool force = false)
    {
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }

        float goalAlpha;
        float startAlpha;
        // Black fades 0 to 1 and Game fades 1 to 0; any other goal fades to 0 from the image's
        // current alpha.
        switch (fadeGoal)
        {
            case FadeGoal.Black:
                goalAlpha = 1;
                startAlpha = 0;
                break;
            case FadeGoal.Game:
                goalAlpha = 0;
                startAlpha = 1;
                break;
            default:
                goalAlpha = 0;
                startAlpha = fadeImage.color.a;
                break;
        }

        // The start alpha is applied only when forced; otherwise FadeSequence starts from whatever
        // alpha the image has.
        if (force)
        {
            Color fadeImageColor = fadeImage.color;
            fadeImageColor.a = startAlpha;
            fadeImage.color = fadeImageColor;
        }


        fadeCoroutine = StartCoroutine(FadeSequence(goalAlpha, duration));
    }

    IEnumerator FadeSequence(float goalAlpha, float duration)
    {
        fadeImage.gameObject.SetActive(true);

        float t = 0;
        float oldAlpha = fadeImage.color.a;

        while (t < 1)
        {
            // Unscaled time lets fades run while the game is frozen. A duration of 0 makes t
            // infinite on the first step, so the fade jumps to its goal in one frame.
            t += Time.unscaledDeltaTime / duration;
            // Color comes from fadeColor each frame; only its alpha is interpolated.
            Color col = fadeColor;
            col.a = Mathf.Lerp(oldAlpha, goalAlpha, t);
            fadeImage.color = col;
            yield return null;
        }

        // A fully faded-out image is disabled so it no longer covers the screen.
        if (goalAlpha <= 0)
        {
            fadeImage.gameObject.SetActive(false);
        }
    }

    public void ClickFeedback()
    {
        Audio.PlayClip(The.resources.sounds.click);
    }   

    /// <summary>
    /// The selected flag chooses the Selected sprite set; Legendary uses the Epic sprite and any
    /// unlisted rarity uses Common.
    /// </summary>
    public static Sprite GetCarRaritySprite(CarRarity rarity, bool selected = false)
    {
        if (selected)
        {
            switch (rarity)
            {
                case CarRarity.Common:
                    return The.resources.sprites.buttonCommonSelected;
                case CarRarity.Rare:
                    return The.resources.sprites.buttonRareSelected;
                case CarRarity.Epic:
                    return The.resources.sprites.buttonEpicSelected;
                case CarRarity.Legendary:
                    return The.resources.sprites.buttonEpicSelected;
                default:
                    return The.resources.sprites.buttonCommonSelected;
            }
        }
        else
        {
            switch (rarity)
            {
                case CarRarity.Common:
                    return The.resources.sprites.buttonCommon;
                case CarRarity.Rare:
                    return The.resources.sprites.buttonRare;
                case CarRarity.Epic:
                    return The.resources.sprites.buttonEpic;
                case CarRarity.Legendary:
                    return The.resources.sprites.buttonEpic;
                default:
                    return The.resources.sprites.buttonCommon;
            }
        }
    }
}
