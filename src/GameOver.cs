/*
 * Drives the end-of-level screen in one of two modes chosen by GameLogic.gameState: a revive offer
 * with an eight-second countdown and rewarded-ad buttons, or a results view that counts up the
 * score bar, number and stars. DoGameOver is the entry point: it resets the stars and bar,
 * classifies the result by comparing Var.score with Var.scoreToNextLevel, calls Refresh to lay out
 * the current mode, and in GameOver state starts GameOverSequence. Ad results flow through
 * Continue or GiveExtraParkings, which either close the screen and call The.gameLogic.Revive or
 * hand back to The.gameLogic.GameOver. DOTween ids 122, 123, 124 and 999 tag the looping pulses
 * and the countdown so that later calls can kill them.
 */
using DG.Tweening;
using Rennotra.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MenuScreen
{
    public RectTransform levelPlateHolder;
    public FillBar scoreBar;
    public Text scoreNumberText;
    public Text levelText;
    public GameObject levelCompleteObj;
    public LocalizedText goalTextComplete;
    public GameObject noThanksWinCarButton;
    public GameObject winCarForAdButton;
    public GameObject winCarForAdButtonHolder;
    public GameObject reviveAdButtonHolder;
    /// <summary>
    /// Added to GameLogic.parkingsLeft by GiveExtraParkings, and added to the configured revive
    /// count for the label in the NoCarsLeft layout.
    /// </summary>
    static int extraCarsCount = 5;
    public GameObject extraReviveAdButtonHolder;
    public GameObject continueCircleHolder;
    public GameObject continueHeader;
    public GameObject sayPromo;
    public GameObject noThanksReviceButton;
    public Text continueCircleLabel;
    public GameObject carHolder;
    public GameObject car;
    public GameObject scoreInfoText;
    public GameObject levelCompleteCheck;
    public AudioSource counterAudioSource;
    public LuckyWheelButton luckyWheelButton;
    public Button reviveAdBtn;
    public Button extraParkingAdButton;


    [Header("Stars")]
    public GameObject[] stars;
    public RectTransform starsButtonsHolder;
    public RectTransform notEnoughStarsHolder;


    public Button reviveNoThanksBtn;
    public GameObject reviveHeader;
    public GameObject gameOverHeader;
    public GameObject reviveButtons;
    public GameObject gameOverButtons;

    public Sprite starEmpty;
    public Sprite starFull;

    /// <summary>
    /// Set by Continue, by a rewarded GiveExtraParkings and by CancelRevive; ReviveBtn,
    /// ExtraParkingsBtn and CancelRevive return early once it is set. Nothing in this class clears
    /// it.
    /// </summary>
    bool buttonsPressed = false;

    /// <summary>
    /// Kept so that a repeated DoGameOver stops the earlier count-up before starting a new one.
    /// </summary>
    Coroutine gameOverCoroutine;
    LevelPlate levelPlate;

    /// <summary>
    /// Takes the shared level plate from The.gameUI and parents it under this screen's holder at
    /// zero position and unit scale. DoGameOver uses levelPlate, so Open must run first.
    /// </summary>
    public override void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        base.Open(useAnimation, setPreviousMenu);

        levelPlate = The.gameUI.levelPlate;
        levelPlate.transform.SetParent(levelPlateHolder);
        levelPlate.transform.localPosition = Vector3.zero;
        levelPlate.transform.localScale = Vector3.one;
    }
    public override void Awake()
    {
        base.Awake();
        // Registers this instance so other code can reach it through The.gameOver.
        The.gameOver = this;
    }
    public override void Start()
    {
        base.Start();

        luckyWheelButton.Refresh(false);
    }
    /// <summary>
    /// Resets the stars and bar, chooses Win or Lose, lays out the screen through Refresh, then
    /// fills the bar at once in Revive state or animates it through GameOverSequence in GameOver
    /// state.
    /// </summary>
    public void DoGameOver()
    {
        // Replaces LuckyWheel.lastCars with a new empty list on every game over.
        LuckyWheel.lastCars = new List<string>();
        scoreBar.SetValue(0);

        Refresh();

        levelPlate.Refresh(0, false);


        // Equality counts as a win: with a target of 100, a score of 100 or 120 gives Win and
        // shows levelCompleteObj, while 99 gives Lose.
        if (Var.score >= Var.scoreToNextLevel)
        {
            GameLogic.gameOverType = GameOverType.Win;
            
            levelCompleteObj.SetActive(true);
        }
        else
        {
            GameLogic.gameOverType = GameOverType.Lose;
            
            levelCompleteObj.SetActive(false);
        }

        // Hides every star and puts the empty sprite on its parent Image, which acts as the slot,
        // so the count-up starts with no star lit.
        foreach (GameObject star in stars)
        {
            star.SetActive(false);
            star.transform.parent.GetComponent<Image>().sprite = starEmpty;
        }

        if (gameOverCoroutine != null) StopCoroutine(gameOverCoroutine);

        // In revive mode the bar jumps straight to the fraction of the level goal, for example 50
        // of 200 gives 0.25. Mathf.Lerp clamps its third argument to 0..1, so a score above the
        // goal shows a full bar.
        if (GameLogic.gameState == GameState.Revive)
        {
            scoreBar.SetValue(Mathf.Lerp(0, 1, Var.score / Var.GetPointsToBeatLevel(Var.currentLevel)));
            scoreNumberText.text = "$ " + (int)Var.score + "/" + Var.GetPointsToBeatLevel(Var.currentLevel);
        }


        // Only the final results view runs the animated count-up.
        if (GameLogic.gameState == GameState.GameOver) gameOverCoroutine = StartCoroutine(GameOverSequence());

    }

    /// <summary>
    /// In the editor the ad is skipped and counts as rewarded; otherwise SayKit shows a rewarded ad
    /// for this placement and passes the reward result to Continue.
    /// </summary>
    public void ReviveBtn()
    {
        if (buttonsPressed) return;

        // Stops the clip that Refresh starts playing in revive mode.
        var audio = GetComponent<AudioSource>();
        audio.Stop();

        if (Application.isEditor)
        {
            Continue(true);
        }
        else
        {
            SayKit.showRewarded("ad_rewarded_continue", wasRewarded =>
            {
                Continue(wasRewarded);
            });
        }
    }
    /// <summary>
    /// Follows the same pattern as ReviveBtn, but uses its own placement and sends the result to
    /// GiveExtraParkings.
    /// </summary>
    public void ExtraParkingsBtn()
    {
        if (buttonsPressed) return;

        var audio = GetComponent<AudioSource>();
        audio.Stop();

        if (Application.isEditor)
        {
            GiveExtraParkings(true);
        }
        else
        {
            SayKit.showRewarded("ad_rewarded_extrapark", wasRewarded =>
            {
                GiveExtraParkings(wasRewarded);
            });
        }
    }

    /// <summary>
    /// A granted reward adds extraCarsCount parking spots (0 becomes 5), updates the on-screen
    /// count and revives. A refusal calls GameOver with the stored lose and game-over types and
    /// true, and leaves buttonsPressed unset.
    /// </summary>
    public void GiveExtraParkings(bool wasRewarded)
    {
        if (wasRewarded)
        {
            buttonsPressed = true;

            Close();

            GameLogic.parkingsLeft += extraCarsCount;

            The.gameUI.RefreshParkingSpotsLeftText();

            The.gameLogic.Revive();
        }
        else
        {
            The.gameLogic.GameOver(GameLogic.loseType, GameLogic.gameOverType, true);
        }
    }
    /// <summary>
    /// Both branches set buttonsPressed. A reward closes the screen and revives, and a refusal ends
    /// the game as a Lose with false as the third argument.
    /// </summary>
    public void Continue(bool wasRewarded)
    {
        var audio = GetComponent<AudioSource>();
        audio.Stop();

        if (wasRewarded)
        {
            buttonsPressed = true;

            Close();

            The.gameLogic.Revive();
        }
        else
        {
            buttonsPressed = true;
            The.gameLogic.GameOver(GameLogic.loseType, GameOverType.Lose, false);
        }
    }
    /// <summary>
    /// Kills the countdown tween first, so that it cannot fire its own onClick later, then switches
    /// to GameOver state, rebuilds the layout and pops in the plate, score text, bar and promo at
    /// 0.1 s intervals.
    /// </summary>
    public void CancelRevive()
    {
        var audio = GetComponent<AudioSource>();
        audio.Stop();

        DOTween.Kill(999);

        if (buttonsPressed) return;
        buttonsPressed = true;

        // Tells the game logic to show the game-over interstitial.
        The.gameLogic.shouldShowGameOverInterstitial = true;
        GameLogic.gameState = GameState.GameOver;

        Refresh();

        // Each element follows the same pattern: DOKill cancels its running tweens, its scale is
        // set to zero, and it grows back to 1 with an elastic ease over 0.4 s.
        levelPlateHolder.transform.DOKill();
        levelPlateHolder.transform.localScale = new Vector3(0, 0, 0);
        levelPlateHolder.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1);

        scoreNumberText.transform.DOKill();
        scoreNumberText.transform.localScale = new Vector3(0, 0, 0);
        DOTween.Sequence().AppendInterval(0.1f).Append(scoreNumberText.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));

        scoreBar.transform.DOKill();
        scoreBar.transform.localScale = new Vector3(0, 0, 0);
        DOTween.Sequence().AppendInterval(0.2f).Append(scoreBar.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));

        sayPromo.transform.DOKill();
        sayPromo.transform.localScale = new Vector3(0, 0, 0);
        DOTween.Sequence().AppendInterval(0.3f).Append(sayPromo.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));
        
    }
    /// <summary>
    /// Counts the bar and number up from zero over about 1.25 s, lights stars as their thresholds
    /// pass, then shows the final score, the win effects and the star or ad buttons.
    /// </summary>
    IEnumerator GameOverSequence()
    {
        scoreNumberText.text = "$0";
        notEnoughStarsHolder.gameObject.SetActive(false);
        starsButtonsHolder.gameObject.SetActive(false);

        // WaitForSecondsRealtime waits 0.3 s of unscaled time before counting begins.
        yield return new WaitForSecondsRealtime(0.3f);

        float barPos = 0;
        // Can exceed 1, for example 150 / 100 = 1.5. The bar's Lerp then clamps at full, while
        // star checks still use the unclamped value.
        var completionPercent = Var.score / Var.scoreToNextLevel;
        int oldScoreNumber = 0;
        int scoreNumber = 0;

        int starsReceived = 0;
        // Stars are all or nothing: 3 on reaching the target, otherwise 0. ResetStarsButtonHolders
        // reads this value.
        if (Var.score >= Var.scoreToNextLevel) Var.stars = 3;
        else Var.stars = 0;

        
        // barPos grows by 0.8 per second of frame time, so the loop runs about 1.25 s. The text is
        // written before the increment, so with a score of 80 the number shows 40 when barPos is
        // 0.5.
        while (barPos <= 1)
        {
            scoreBar.SetValue(Mathf.Lerp(0, completionPercent, barPos));
            scoreNumber = Mathf.CeilToInt(Var.score * barPos);
            // The tick sound only starts when the shown number changes, and it is never restarted
            // while it is already playing.
            if (oldScoreNumber != scoreNumber)
            {
                if (!counterAudioSource.isPlaying) counterAudioSource.Play();
                oldScoreNumber = scoreNumber;
            }
            scoreNumberText.text = "$ " + scoreNumber.ToString() + "/" + Var.scoreToNextLevel;

            barPos += Time.deltaTime * 0.8f;

            // Stars light in order, because i must equal starsReceived, but several can light in
            // the same frame. If starPercentages[0] were 0.5 and completionPercent 0.9, star 0
            // would light once barPos reached about 0.56. starPercentages needs at least
            // stars.Length entries.
            for (int i = 0; i < stars.Length; i++)
            {
                if (completionPercent * barPos >= Var.starPercentages[i] && i == starsReceived && !stars[i].activeSelf)
                {
                    stars[i].SetActive(true);
                    starsReceived++;

                    // Only the results view fills the slot and flies the star to the lucky wheel
                    // button, with AddStar passed as the arrival callback.
                    if (GameLogic.gameState == GameState.GameOver)
                    {
                        stars[i].transform.parent.GetComponent<Image>().sprite = starFull;
                        StartCoroutine(The.gameUI.FlyToTarget(luckyWheelButton.GetStarTarget(), stars[i].transform, 0.3f, 2, AddStar));
                    }
                }
            }

            yield return null;
        }
        counterAudioSource.Stop();

        // The loop's last frame can stop short of the full fraction, so a win snaps the bar to
        // full.
        if (Var.score >= Var.scoreToNextLevel)
        {
            scoreBar.SetValue(1);
        }

        scoreNumberText.text = "$ " + Mathf.Ceil(Var.score).ToString() + "/" + Var.scoreToNextLevel;



        // A win plays the board flash sound and switches the level plate to the Completed state.
        if (GameLogic.gameOverType == GameOverType.Win)
        {
            Audio.PlayClip(The.resources.sounds.levelBoardFlash, 1);
            levelPlate.Refresh(Level.State.Completed, true);
        }

        ResetStarsButtonHolders();

        yield return null;
    }

    /// <summary>
    /// Resets both holders' positions, then shows either the three-star buttons with the lucky
    /// wheel, or the not-enough-stars panel with a pulsing win-car offer. The win-car ad button is
    /// shown only when a rewarded ad is available, and in the editor it is always shown.
    /// </summary>
    private void ResetStarsButtonHolders()
    {
        starsButtonsHolder.anchoredPosition = Vector2.zero;
        notEnoughStarsHolder.anchoredPosition = Vector2.zero;

        bool isRewardedAvailable = Application.isEditor || SayKit.isRewardedAvailable("ad_rewarded_win_car");

        // Fires the Animator trigger so the no-thanks button's animator state appears at once.
        noThanksWinCarButton.GetComponent<Animator>().SetTrigger("immediateAppear");

        winCarForAdButton.SetActive(isRewardedAvailable);

        if (Var.stars == 3)
        {
            starsButtonsHolder.gameObject.SetActive(true);
            luckyWheelButton.transform.DOKill();
            luckyWheelButton.transform.localScale = new Vector3(0, 0, 0);
            DOTween.Sequence().AppendInterval(0.1f).Append(luckyWheelButton.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));
        }
        else
        {
            notEnoughStarsHolder.gameObject.SetActive(true);

            // Kills any pulse left from an earlier call, so that repeated calls never stack loops
            // on the same holder.
            DOTween.Kill(122);

            var winCarForAdButtonHolderScale = winCarForAdButtonHolder.transform;
            winCarForAdButtonHolderScale.DOKill();
            winCarForAdButtonHolderScale.localScale = new Vector3(0, 0, 0);
            var sequence = DOTween.Sequence();
                sequence.AppendInterval(0.4f);
                sequence.Append(winCarForAdButtonHolderScale.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));
                sequence.AppendCallback(() =>
                {
                    var pulsingAnimation = DOTween.Sequence();
                    // Each loop scales up to 1.085 over 0.5 s and then back, repeating until tween
                    // id 122 is killed.
                    pulsingAnimation.Append(winCarForAdButtonHolderScale.DOScale(new Vector3(1.085f, 1.085f, 1.085f), 0.5f).SetEase(Ease.InOutSine, 2.3f, 1));
                    pulsingAnimation.SetLoops(-1, LoopType.Yoyo);
                    pulsingAnimation.SetId(122);
                }
            );

            noThanksWinCarButton.transform.DOKill();
            noThanksWinCarButton.transform.localScale = new Vector3(0, 0, 0);
            var sequence2 = DOTween.Sequence();
            sequence2.AppendInterval(0.5f);
            sequence2.Append(noThanksWinCarButton.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));
        }
    }

    /// <summary>
    /// Runs when each flying star reaches the lucky wheel button, and refreshes the button with
    /// true.
    /// </summary>
    public void AddStar()
    {
        luckyWheelButton.Refresh(true);
    }



    /// <summary>
    /// Shows and hides the header, button groups and holders for the current state. Outside
    /// GameOver state it also starts the revive music, the car spin, the countdown and the
    /// staggered button animations.
    /// </summary>
    public void Refresh()
    {
        ResetStarsButtonHolders();

        if (GameLogic.gameState == GameState.GameOver)
        {
            gameOverHeader.SetActive(true);
            gameOverButtons.SetActive(true);
            reviveButtons.SetActive(false);
            continueHeader.SetActive(false);
            scoreBar.gameObject.SetActive(false);

            continueCircleHolder.SetActive(false);
            reviveAdButtonHolder.SetActive(false);
            reviveNoThanksBtn.gameObject.SetActive(false);
            levelPlateHolder.gameObject.SetActive(true);
            scoreBar.gameObject.SetActive(true);

            // The promo is shown only to players who have not bought no-ads.
            if (!Var.isNoAdsPurchased())
            {
                sayPromo.gameObject.SetActive(true);
            }
        }
        else
        {
            levelPlateHolder.gameObject.SetActive(false);
            // Running out of cars offers the extra-parking ad, and any other lose type offers the
            // plain revive ad.
            reviveAdButtonHolder.gameObject.SetActive(GameLogic.loseType != LoseType.NoCarsLeft);
            extraReviveAdButtonHolder.gameObject.SetActive(GameLogic.loseType == LoseType.NoCarsLeft);
            gameOverHeader.SetActive(false);
            gameOverButtons.SetActive(false);
            reviveButtons.SetActive(true);
            continueHeader.SetActive(true);
            scoreBar.gameObject.SetActive(true);
            

            continueCircleHolder.SetActive(true);
            reviveNoThanksBtn.gameObject.SetActive(true);
            sayPromo.gameObject.SetActive(false);

            var audioSource = GetComponent<AudioSource>();
            audioSource.Play();

            car.transform.localPosition = new Vector3(0, 0, 0);
            // Spins the car holder a full turn around Y every 5 s, adding to its current rotation,
            // and loops forever.
            var t = carHolder.transform.DOLocalRotate(new Vector3(0, -360, 0), 5f, RotateMode.LocalAxisAdd);
            t.SetLoops(-1);
            t.SetEase(Ease.Linear);

            continueHeader.transform.DOKill();
            continueHeader.transform.localScale = new Vector3(0, 0, 0);
            continueHeader.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1);

            scoreBar.transform.DOKill();
            scoreBar.transform.localScale = new Vector3(0, 0, 0);
            DOTween.Sequence().AppendInterval(0.1f).Append(scoreBar.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));

            continueCircleHolder.transform.DOKill();
            continueCircleHolder.transform.localScale = new Vector3(0, 0, 0);
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(0.2f);
            sequence.Append(continueCircleHolder.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));
            // The circle pops in at 0.2 s and finishes at 0.6 s. Its fill then drains linearly to
            // 0 over 8 s, and on completion the no-thanks button's onClick is invoked, so a
            // timeout acts like a tap. Id 999 lets CancelRevive stop the countdown early.
            sequence.AppendCallback(() =>
            {
                var continueCircleHolderImage = continueCircleHolder.GetComponent<Image>();
                var sequence2 = DOTween.Sequence();
                sequence2.Append(continueCircleHolderImage.DOFillAmount(0, 8f).SetEase(Ease.Linear));

                sequence2.OnComplete(() =>
                {
                    DOTween.Kill(999);
                    noThanksReviceButton.GetComponent<Button>().onClick.Invoke();
                });

                sequence2.SetId(999);
            });


            if (GameLogic.loseType == LoseType.NoCarsLeft)
            {
                // The label adds both counts, so a configured value of 3 shows "+8" followed by
                // the label's suffix.
                int adReward = SayKit.gameConfig.additionalReviveCars + extraCarsCount;
                continueCircleLabel.text = "+" + adReward + " 辆车";

                DOTween.Kill(123);
                extraReviveAdButtonHolder.transform.DOKill();
                extraReviveAdButtonHolder.transform.localScale = new Vector3(0, 0, 0);
                var sequence2 = DOTween.Sequence();
                sequence2.AppendInterval(0.3f);
                sequence2.Append(extraReviveAdButtonHolder.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));
                sequence2.AppendCallback(() =>
                {
                    var pulsingAnimation = DOTween.Sequence();
                    pulsingAnimation.Append(extraReviveAdButtonHolder.transform.DOScale(new Vector3(1.085f, 1.085f, 1.085f), 0.5f).SetEase(Ease.InOutSine, 2.3f, 1));
                    pulsingAnimation.SetLoops(-1, LoopType.Yoyo);
                    pulsingAnimation.SetId(123);
                }
                );
            }
            else
            {
                // Without NoCarsLeft the label shows only the configured revive count, and tween
                // id 124 tags this holder's pulse.
                continueCircleLabel.text = "+" + SayKit.gameConfig.additionalReviveCars + " 辆车";

                DOTween.Kill(124);
                reviveAdButtonHolder.transform.DOKill();
                reviveAdButtonHolder.transform.localScale = new Vector3(0, 0, 0);
                var sequence2 = DOTween.Sequence();
                sequence2.AppendInterval(0.3f);
                sequence2.Append(reviveAdButtonHolder.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));
                sequence2.AppendCallback(() =>
                {
                    var pulsingAnimation = DOTween.Sequence();
                    pulsingAnimation.Append(reviveAdButtonHolder.transform.DOScale(new Vector3(1.085f, 1.085f, 1.085f), 0.5f).SetEase(Ease.InOutSine, 2.3f, 1));
                    pulsingAnimation.SetLoops(-1, LoopType.Yoyo);
                    pulsingAnimation.SetId(124);
                }
                );
            }

            reviveNoThanksBtn.transform.DOKill();
            reviveNoThanksBtn.transform.localScale = new Vector3(0, 0, 0);
            // Holds the no-thanks button back for 2.5 s before it pops in, so the ad offer is seen
            // first.
            DOTween.Sequence().AppendInterval(2.5f).Append(reviveNoThanksBtn.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.OutElastic, 0.75f, 1));
        }
    }
}
