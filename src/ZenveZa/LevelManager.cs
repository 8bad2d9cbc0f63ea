/*
 * Steps through the inherited mWM waves in order, and declares a win once the last wave has
 * started and no tracked enemy is alive. After the final wave, NextWave polls every frame until
 * the static aliveEnemy list is empty, then calls EndLevel. EndLevel raises Win only while the
 * game state is Playing. Static helpers count spawns and kills per enemy id and add each kill's
 * score.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using DG.Tweening;
using System;
using Sirenix.OdinInspector;
using UniRx;

namespace ZenveZa
{
    public class LevelManager : ZenveZa.LevelManagerCore
    {
        public static List<BaseEnemy> aliveEnemy = new List<BaseEnemy>();
        IDisposable countEnemy;
        [DisplayAsString]
        public int currentWave = -1;
        protected override void Awake() {
            base.Awake();
            // aliveEnemy is static, so it is cleared here to drop entries left over from an
            // earlier level.
            aliveEnemy.Clear();
        }
        protected override void Start()
        {
			// -1 means no wave has started, and the first NextWave call moves to index 0.
			currentWave = -1;
            base.Start();
        }
        protected virtual void Update()
        {
        }
        public override void NextWave()
        {
            if (currentWave + 1 < mWM.Length)
            {
                currentWave++;
                mWM[currentWave].StartWave();
            }
            else
            {
                countEnemy = Observable.EveryUpdate().Subscribe(x =>
                {
                    if (aliveEnemy.Count == 0)
                    {
                        // Disposing inside the callback stops the polling, so EndLevel is called
                        // only once.
                        countEnemy.Dispose();
                        EndLevel();
                    }
                }).AddTo(this);
            }

        }

        public override void EndLevel()
        {
            if(GameState == GameStateType.Playing) {
                if (OnGameStateChange != null)
                    OnGameStateChange(GameStateType.Win);
            }
        }
        public static void OnEnemySpawned(string id)
        {
            if (enemySpawned.ContainsKey(id))
                enemySpawned[id]++;
            else
                enemySpawned.Add(id, 1);
        }
        public static void OnEnemyDie(string id, int  enemyScore)
        {
            if (enemyKilled.ContainsKey(id))
                enemyKilled[id]++;
            else
                enemyKilled.Add(id, 1);
            lastTimeEnemyDie = Time.time;
            Score += enemyScore;
        }

        public override IWaveManager GetCurrentWave()
        {
            if (currentWave >= 0 && currentWave < mWM.Length)
                return mWM[currentWave];
            return mWM[0];
        }

    }

}
