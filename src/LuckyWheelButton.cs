using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LuckyWheelButton : MonoBehaviour
{
    public Button button;
    public Image[] stars;
    public Text starsText;

    int shown;      // stars shown filled
    int targeted;   // stars sent flying here so far

    // animate: one more star has landed (up to Var.stars); else show Var.stars at once
    public void Refresh(bool animate)
    {
        shown = animate ? Mathf.Min(shown + 1, Var.stars) : Mathf.Min(Var.stars, Var.luckyWheelCost);
        targeted = animate ? Mathf.Max(targeted, shown) : shown;

        for (int i = 0; i < stars.Length; i++)
            stars[i].sprite = i < shown ? The.gameUI.starActiveSprite : The.gameUI.starInactiveLuckyWheelSprite;
        starsText.text = shown + "/" + Var.luckyWheelCost;
        button.interactable = shown >= Var.luckyWheelCost;

        if (animate && shown > 0 && shown <= stars.Length)
        {
            Transform star = stars[shown - 1].transform;
            star.DOKill();
            star.localScale = Vector3.one * 1.5f;
            star.DOScale(1f, 0.3f).SetEase(Ease.OutElastic);
        }
    }

    public Transform GetStarTarget()
    {
        return stars[Mathf.Clamp(targeted++, 0, stars.Length - 1)].transform;
    }
}
