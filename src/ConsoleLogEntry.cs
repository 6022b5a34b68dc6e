/*
 * One console log row: enabling it hides the flash overlay and shows or hides the shading
 * background by passing its sibling index to Math.IsOdd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Rennotra.Math;

public class ConsoleLogEntry : MonoBehaviour
{
    public int index;
    public Text textField;
    public Image background;
    public Image flashImage;

    void OnEnable()
    {
        flashImage.gameObject.SetActive(false);
        background.gameObject.SetActive(Math.IsOdd(transform.GetSiblingIndex()));
    }

    public IEnumerator FlashSequence()
    {
        flashImage.gameObject.SetActive(true);
        var t = 0f;
        while (t < 1f)
        {
            // Unscaled time keeps the flash running at time scale 0; t reaches 1 after 0.2 s,
            // about 12 frames at 60 fps.
            t += Time.unscaledDeltaTime * 5.0f;
            flashImage.color = Color.Lerp(new Color(1f, 1f, 1f, 0.9f), new Color(1f, 1f, 1f, 0f), t);
            yield return null;
        }
        flashImage.gameObject.SetActive(false);
    }
}
