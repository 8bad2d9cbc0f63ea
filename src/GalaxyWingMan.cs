/*
 * Controls a wingman ship that follows the player at a fixed offset and fires its guns during
 * battle. On start, its guns are stopped, it subscribes to game state changes to start firing on
 * Battle and stop on EndAnimationVictory, and after 0.5 s it tweens up to the player's height.
 * Per-frame following begins only after that tween completes.
 */
using UnityEngine;
using DG.Tweening;
using ZenveZa;
using QuickAccess = ZenveZa.QuickAccess;
using UniRx;

public class GalaxyWingMan : SgkSingleton<GalaxyWingMan>
{
    [SerializeField]
    private float offsetY;

    [SerializeField]
    private float offsetX;

    /// <summary>
    /// Used as a per-second lerp rate in Update, limited to 10–50 in the Inspector.
    /// </summary>
    [Range(10f, 50f), SerializeField]
    private float wingmanSpeed = 20f;

    [SerializeField]
    private UbhShotCtrl[] wingManGuns;

    private Transform playerTransform;
    private bool isFollowPlayer;

    // Use this for initialization
    void Start()
    {
        playerTransform = QuickAccess.Player.transform;
        // The guns stay silent until the game state first becomes Battle.
        StopShooting();
        // Fires each time the state becomes Battle, so shooting restarts on every battle phase.
        SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState.Where(x => x == GameState.Battle).Subscribe(x =>
        {
            StartShooting();
        });
        Invoke("DoMoveWhenStartGame", 0.5f);

        SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState.Where(x => x == GameState.EndAnimationVictory).Subscribe(state =>
        {
            StopShooting();
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (!isFollowPlayer)
        {
            return;
        }
        // The target sits offsetX to the left of and offsetY below the player's current position.
        Vector3 posTarget = QuickAccess.Player.transform.position;
        posTarget.y -= offsetY;
        posTarget.x -= offsetX;
        // The step fraction is Time.deltaTime × wingmanSpeed. At 20 and 60 fps that is about 0.33
        // of the remaining gap each frame, and Vector3.Lerp clamps any fraction above 1.
        transform.position = Vector3.Lerp(transform.position, posTarget, Time.deltaTime * wingmanSpeed);
    }

    void DoMoveWhenStartGame()
    {
        // Only Y moves, to the player's height at the moment the tween starts. Following is
        // switched on when the tween ends.
        transform.DOMoveY(playerTransform.position.y, 0.8f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            isFollowPlayer = true;
        });
    }

    public void StartShooting()
    {
        foreach (var item in wingManGuns)
        {
            item.StartShotRoutine();
        }
    }

    public void StopShooting()
    {
        foreach (var item in wingManGuns)
        {
            item.StopShotRoutine();
        }
    }
}
