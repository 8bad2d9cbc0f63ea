/*
 * Keeps the battle's state in a ReactiveProperty and acts in OnGameStateChange each time it is
 * set. Start flies the player in and then sets Battle, whose first visit starts the waves. After a
 * death, ShowVideo waits for the player: a rewarded video returns to Battle, while declining goes
 * to EndAnimationGameOver, which becomes GameOver after dieEffectTime. GameOver and Victory save
 * the gems, log the result and show their panel.
 */
using System.Text.RegularExpressions;
using ZenveZa;
using ZenveZa.QuickAccess;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum GameState
{
    Ready,
    Battle,
    ShowVideo,
    EndAnimationGameOver,
    GameOver,
    EndAnimationVictory,
    Victory
}

/// <summary>
/// Joins the battle's states to what waits for them: the fly-in starts the battle and the first
/// wave, a death offers the revive video once or ends the run, and the level's end saves the gems.
/// </summary>
public class GalaxyGameManager : SgkSingleton<GalaxyGameManager>
{
    public ReactiveProperty<GameState> CurrentGameState = new ReactiveProperty<GameState>(GameState.Ready);
    public bool isFirstShowVideo = true;

    [SerializeField]
    private Vector2 playerStartPosition = new Vector2(0f, -9f);
    [SerializeField]
    private Vector2 playerBattlePosition = new Vector2(0f, -4f);
    [SerializeField]
    private float flyInTime = 1f;
    [SerializeField]
    private float dieEffectTime = 1.5f;
    [SerializeField]
    private GameObject panelShowVideo;

    private bool isWaveStarted;

    public bool inBattle
    {
        get { return CurrentGameState.Value == GameState.Battle; }
    }

    private int Level
    {
        get
        {
            int level;
            // The level is the first run of digits in the active scene's name, so a scene named
            // Level12 gives 12, and a name with no digits gives 0.
            int.TryParse(Regex.Match(SceneManager.GetActiveScene().name, @"\d+").Value, out level);
            return level;
        }
    }

    public void SetGameState(GameState state)
    {
        CurrentGameState.Value = state;
    }

    void Start()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnVideoRewarded;
        // The ReactiveProperty sends its current value, Ready, on subscribing, and Ready has no
        // case below.
        CurrentGameState.Subscribe(OnGameStateChange).AddTo(this);
        Player.Move.AutoMove(playerStartPosition, playerBattlePosition, flyInTime, () => SetGameState(GameState.Battle));
    }

    void Update()
    {
        // The endless score is copied every frame until GameOver, so FinishEndless reads the score
        // as it stood when the run ended.
        if (PersistentSingleton<GameStatistics>.Instance.mode == ModeState.ENDLESS && CurrentGameState.Value != GameState.GameOver)
        {
            PersistentSingleton<GameStatistics>.Instance.scoreOfEndless = LevelManagerCore.Score;
        }
    }

    void OnDestroy()
    {
        // The IronSource event is static, so the handler must be removed here or it would still
        // run after this manager is gone.
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnVideoRewarded;
    }

    private void OnGameStateChange(GameState state)
    {
        switch (state)
        {
            case GameState.Battle:
                // Battle is entered again after a rewarded revive, and the flag keeps the waves
                // from starting a second time.
                if (!isWaveStarted)
                {
                    isWaveStarted = true;
                    FirebaseLogger.LogLevelStart(Level, PersistentSingleton<GameStatistics>.Instance.gamePlayMode);
                    SgkSingleton<LevelManagerCore>.Instance.NextWave();
                }
                break;
            case GameState.ShowVideo:
                isFirstShowVideo = false;
                SgkSingleton<GalaxyUIController>.Instance.OnShowVideo();
                break;
            case GameState.EndAnimationGameOver:
                SgkSingleton<LevelManagerCore>.Instance.GameState = GameStateType.Lose;
                // LevelManagerCore learns of the loss at once, while the GameOver state waits
                // dieEffectTime seconds.
                this.Delay(dieEffectTime, () => SetGameState(GameState.GameOver));
                break;
            case GameState.GameOver:
                SaveGemsOfLevel();
                FirebaseLogger.LogLevelFail(Level, "wave_" + SgkSingleton<LevelManager>.Instance.currentWave, PersistentSingleton<GameStatistics>.Instance.gamePlayMode);
                if (PersistentSingleton<GameStatistics>.Instance.mode == ModeState.ENDLESS)
                {
                    FinishEndless();
                }
                else
                {
                    SgkSingleton<GalaxyUIController>.Instance.OnLose();
                }
                break;
            case GameState.Victory:
                SaveGemsOfLevel();
                FirebaseLogger.LogLevelComplete(Level, PersistentSingleton<GameStatistics>.Instance.gamePlayMode);
                FacebookManager.Instance.LogCompleteLevel(FirebaseLogger.FormatLevelName(Level));
                SgkSingleton<GalaxyUIController>.Instance.OnVictory();
                break;
        }
    }

    private void FinishEndless()
    {
        int score = PersistentSingleton<GameStatistics>.Instance.scoreOfEndless;
        // Only a strictly greater score replaces the high score, and an unsaved key reads as 0.
        if (score > PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("EndlessHighscore"))
        {
            PersistentSingleton<SaveInfoController>.Instance.SaveGameInfoWithInteger("EndlessHighscore", score);
        }
        SgkSingleton<GalaxyUIController>.Instance.OnFinishEndless();
    }

    private void SaveGemsOfLevel()
    {
        // Writes the level's gem count as the saved value, replacing what the key held.
        PersistentSingleton<SaveInfoController>.Instance.SaveGameInfoWithInteger("GALAXY_SHOOTER_COINS", PersistentSingleton<GameStatistics>.Instance.totalGemCountingInALevel);
    }

    public void ClickWatchVideo()
    {
        IronSource.Agent.showRewardedVideo();
    }

    public void ClickDeclineVideo()
    {
        panelShowVideo.SetActive(false);
        SetGameState(GameState.EndAnimationGameOver);
        PersistentSingleton<GalaxySoundManager>.Instance.PlaySound(SoundType.Player_Explosion);
    }

    private void OnVideoRewarded(IronSourcePlacement placement)
    {
        panelShowVideo.SetActive(false);
        FacebookManager.Instance.LogCompleteViewVideo();
        Player.Health.Respawn();
        // The player respawns first, then Battle resumes the running waves without restarting
        // them.
        SetGameState(GameState.Battle);
    }
}
