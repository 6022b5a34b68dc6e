/*
 * Shows the current level number and a completed mark. With animate, it stops running tweens and
 * springs the plate from 1.3 times its size back to normal.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelPlate : MonoBehaviour
{
    public Text levelText;
    public GameObject completedMark;

    public void Refresh(Level.State state = default, bool animate = false)
    {
        levelText.text = Var.currentLevel.ToString();
        completedMark.SetActive(state == Level.State.Completed);

        if (animate)
        {
            transform.DOKill();
            transform.localScale = Vector3.one * 1.3f;
            transform.DOScale(1f, 0.4f).SetEase(Ease.OutElastic);
        }
    }
}
