/*
 * Slides the high-score row and then the current-score row into place. Once each row lands, its
 * number counts up from 0 to the saved endless high score or the score just reached.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GalaxyEndlessScore : MonoBehaviour
{
    [SerializeField]
    private RectTransform topScoreTrans, scoreTrans;

    [SerializeField]
    private Text topScoreText, scoreText;

    private float durationText = 0.5f;

    private float durationMove = 0.2f;

    void OnEnable()
    {
        topScoreTrans.DOLocalMoveX(0f, durationMove).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // Counts up from 0 to the stored "EndlessHighscore" over 0.5 s, starting only once the
            // row has finished moving.
            topScoreText.DOTextInt(0, PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("EndlessHighscore"),durationText);
        });
        // Delayed by durationMove, so the second row starts moving as the first one lands.
        scoreTrans.DOLocalMoveX(0f, durationMove).SetEase(Ease.OutBack).SetDelay(durationMove).OnComplete(() =>
        {
            // The current run's score comes from GameStatistics.scoreOfEndless.
            scoreText.DOTextInt(0, PersistentSingleton<GameStatistics>.Instance.scoreOfEndless, durationText);
        });
    }
}
