using UnityEngine;

public enum ModeState
{
    STORY,
    ENDLESS
}

/// <summary>
/// What the current run is about: the mode, the chosen ship and the gems and score it counts.
/// </summary>
public class GameStatistics : PersistentSingleton<GameStatistics>
{
    public ModeState mode;
    /// <summary>
    /// 0 is normal; 1 and 2 raise the boss HP.
    /// </summary>
    public int gamePlayMode;
    public int playerKind;
    public int totalGemCountingInALevel;
    public int scoreOfEndless;
    public bool isLoginPlayfab;
    public bool hack;

    public int GetTotalGem()
    {
        return SaveInfoController.Instance.GetGameInfoWithInteger("GALAXY_SHOOTER_COINS");
    }

    public void PlusTotalGem(int delta)
    {
        SaveInfoController.Instance.SaveGameInfoWithInteger("GALAXY_SHOOTER_COINS", GetTotalGem() + delta);
    }
}
