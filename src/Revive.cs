/*
 * Offers a rewarded-ad revive after the player loses. Open titles the screen by lose type and
 * starts a five second countdown. The player can watch an ad, cancel, or let the countdown run
 * out, which cancels; buttonsPressed lets only the first outcome reach GameLogic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Revive : MenuScreen
{
    [Header("Revive Screen")]
    public GameObject copModel;
    public Transform carParent;
    public LocalizedText topText;
    public Text countdownText;
    public Animator countdownAnimator;

    bool buttonsPressed = false;

    public override void Awake()
    {
        base.Awake();
        The.revive = this;
    }

    public void Setup()
    {
        Instantiate(copModel, carParent);
        GameLogic.SetLayerRecursively(gameObject, 5);
    }

    public void ReviveBtn()
    {
        if (buttonsPressed) return;

        SayKit.showRewarded("ad_rewarded_continue", (wasRewarded) => {
            Continue(wasRewarded);
        });
    }

    /// <summary>
    /// A watched ad closes the screen and revives; a skipped ad ends the game as a loss, the same
    /// as cancelling.
    /// </summary>
    public void Continue(bool wasRewarded)
    {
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
            Close();
        }
    }

    public void CancelRevive()
    {
        if (buttonsPressed) return;

        buttonsPressed = true;
        GameLogic.gameState = GameState.InGame;
        The.gameLogic.GameOver(GameLogic.loseType, GameOverType.Lose, false);
        Close();
    }

    public override void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        if (GameLogic.loseType == LoseType.Crash)
        {
            // Lose types other than these three keep whatever text was set before.
            topText.SetText("撞毁");
        }
        else if (GameLogic.loseType == LoseType.IllegalPark)
        {
            topText.SetText("被捕");
        }
        else if (GameLogic.loseType == LoseType.DidntPark)
        {
            topText.SetText("错过车位");
        }

        base.Open(useAnimation, setPreviousMenu);
        StartCoroutine(CountdownSequence());
    }

    IEnumerator CountdownSequence()
    {
        float t = 0f;
        int duration = 5;
        int oldNumber = duration;
        countdownText.text = duration.ToString("F0");
        while (t < 1f)
        {
            // Uses scaled deltaTime, so the countdown pauses while timeScale is zero.
            t += Time.deltaTime / duration;
            // Rounding up shows 5 down to 1 during the run, e.g. t 0.3 gives 3.5, shown as 4; the
            // tick fires only when the shown number changes.
            int n = Mathf.CeilToInt(Mathf.Lerp(duration, 0f, t));
            if (n != oldNumber)
            {
                countdownText.text = n.ToString("F0");
                countdownAnimator.SetTrigger("Tick");
                Audio.PlayClip(The.resources.sounds.countdownTick);
            }
            oldNumber = n;
            yield return null;
        }
        // Reached after five seconds; if a button already settled the screen, buttonsPressed turns
        // this call into a no-op.
        CancelRevive();
    }
}
