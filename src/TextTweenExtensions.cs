using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class TextTweenExtensions
{
    /// <summary>
    /// Counts the text from one whole number to another over the duration.
    /// </summary>
    public static Tweener DOTextInt(this Text text, int from, int to, float duration)
    {
        return DOTween.To(() => from, x => text.text = Mathf.RoundToInt(x).ToString(), to, duration).SetEase(Ease.Linear);
    }
}
