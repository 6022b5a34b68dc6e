/*
 * Opens the main menu by moving the shared level plate into this screen's holder and sliding in
 * the watch-ad button, which then wiggles on an endless loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MenuScreen
{
    public RectTransform levelPlateHolder;
    LevelPlate levelPlate;
    public GameObject WatchAdToWinCarButton;

    public override void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        base.Open(useAnimation, setPreviousMenu);
        levelPlate = The.gameUI.levelPlate;
        levelPlate.transform.SetParent(levelPlateHolder);
        levelPlate.transform.localPosition = Vector3.zero;
        levelPlate.transform.localScale = Vector3.one;

        RectTransform tr = WatchAdToWinCarButton.GetComponent<RectTransform>();
        // Clears the looping wiggle tagged 1223 and any tween on the button left from an earlier
        // Open, so reopening does not stack animations.
        DOTween.Kill(1223, false);
        tr.DOKill();
        tr.anchoredPosition3D = new Vector3(100f, tr.anchoredPosition3D.y, tr.anchoredPosition3D.z);
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(0.2f);

        sequence.Append(tr.DOAnchorPosX(-45f, 0.7f, false).SetEase(Ease.OutElastic, 1.5f, 1.5f));
        // Runs once the button settles at -45: each loop waits 1 s, shakes four times between -50
        // and -45 at 0.15 s each and rests 2 s, a 3.6 s cycle repeated forever.
        sequence.AppendCallback(() => {
            var animSequence = DOTween.Sequence();
            animSequence.AppendInterval(1f);
            float duration = 0.15f;
            animSequence.Append(tr.DOAnchorPosX(-50f, duration, false).SetEase(Ease.InOutSine, 2.3f, 1));
            animSequence.Append(tr.DOAnchorPosX(-45f, duration, false).SetEase(Ease.InOutSine, 2.3f, 1));
            animSequence.Append(tr.DOAnchorPosX(-50f, duration, false).SetEase(Ease.InOutSine, 2.3f, 1));
            animSequence.Append(tr.DOAnchorPosX(-45f, duration, false).SetEase(Ease.InOutSine, 2.3f, 1));
            animSequence.AppendInterval(2f);
            animSequence.SetLoops(-1);
            animSequence.SetId(1223);
        });
    }


}
