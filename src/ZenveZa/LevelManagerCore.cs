/*
 * Holds the level's waves and the statics for counts and score. Here NextWave and EndLevel do
 * nothing, and GetCurrentWave gives the first wave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenveZa
{
    public enum GameStateType
    {
        Playing,
        Win,
        Lose
    }

    public interface IWaveManager
    {
        void StartWave();
    }

    /// <summary>
    /// A level: its waves run one after another. The statics count this level's enemies and score.
    /// </summary>
    public class LevelManagerCore : SgkSingleton<LevelManagerCore>
    {
        public static Dictionary<string, int> enemySpawned = new Dictionary<string, int>();
        public static Dictionary<string, int> enemyKilled = new Dictionary<string, int>();
        public static float lastTimeEnemyDie;
        public static int Score;

        public WaveManager[] mWM;
        public Action<GameStateType> OnGameStateChange;
        public GameStateType GameState = GameStateType.Playing;

        protected virtual void Start()
        {
            // The statics belong to the type, not the scene, so each level's Start clears them and
            // resets the score and state.
            enemySpawned.Clear();
            enemyKilled.Clear();
            lastTimeEnemyDie = 0f;
            Score = 0;
            GameState = GameStateType.Playing;
        }

        public virtual void NextWave()
        {
        }

        public virtual void EndLevel()
        {
        }

        public virtual IWaveManager GetCurrentWave()
        {
            return mWM[0];
        }
    }
}
