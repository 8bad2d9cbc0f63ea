/*
 * Spawns a turn's enemies from its mini-turns, where each EndPosition is one enemy. Start counts
 * the enemies, gives empty mini-turns one position at the origin and notes whether any mini-turn
 * is a boss. BeginTurn builds the boss HP bar and splits the level's random gems into one array
 * per enemy. It then spawns one enemy every timeToNextEnemy, walking the mini-turns in order and
 * using up each one's EndPosition list. InitEnemy hands each new enemy its gems in spawn order,
 * its parameters, a random path and its end point, and records it in enemyList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using ZenveZa;
using UnityEngine;
using Random = UnityEngine.Random;

public class GalaxyTurnManager: TurnManager
{
    public GalaxyMiniturn[] listMiniturn;
    private bool isTurnBoss;
    const int MAX_GEM_OF_ENEMY = 3;
    int countEnemy = 0;
    List<int[]> enemyGemIndexList = new List<int[]>();
    private void Start()
    {
        totalEnemy = 0;
        if (listMiniturn.Length > 0)
        {
            foreach (GalaxyMiniturn minitem in listMiniturn)
            {
                // An empty position list gets the origin, so every mini-turn spawns at least one
                // enemy.
                if (minitem.EndPosition.Count <= 0)
                {
                    minitem.EndPosition.Add(Vector3.zero);
                }
                if (minitem.miniTurnParams.isTurnBoss)
                {
                    isTurnBoss = true;
                }
                totalEnemy += minitem.EndPosition.Count;
            }
            enemyRemain = totalEnemy;
        }
    }

    protected override void BeginTurn()
    {
        if (isTurnBoss)
        {
            if (listMiniturn.Length > 0)
            {
                foreach (GalaxyMiniturn minitem in listMiniturn)
                {
                    if (minitem.miniTurnParams.isTurnBoss)
                    {
                        // The running total gets each boss enemy's HP added and is then
                        // multiplied, so the multiplier compounds. For example, with 100 HP, two
                        // positions and mode 1: (0 + 100) × 2 = 200, then (200 + 100) × 2 = 600.
                        // Modes other than 1 and 2 leave the plain sum.
                        for (int pos = 0; pos < minitem.EndPosition.Count; pos++)
                        {
                            SgkSingleton<GalaxyBossUIHP>.Instance.maxHP += minitem.miniTurnParams.enemyHP;
                            if(PersistentSingleton<GameStatistics>.Instance.gamePlayMode == 1)
                            {
                                SgkSingleton<GalaxyBossUIHP>.Instance.maxHP *= 2;
                            }
                            else if(PersistentSingleton<GameStatistics>.Instance.gamePlayMode == 2)
                            {
                                SgkSingleton<GalaxyBossUIHP>.Instance.maxHP *= 4;
                            }
                        }
                    }
                }
            }
            SgkSingleton<GalaxyBossUIHP>.Instance.SetActiveGameObject();
            // Boss HP starts full.
            SgkSingleton<GalaxyBossUIHP>.Instance.CurrentHP = SgkSingleton<GalaxyBossUIHP>.Instance.maxHP;
        }


        // Gems must be split before spawning, because InitEnemy reads enemyGemIndexList by spawn
        // count.
        RandomGemToEnemy();

        int miniTurnIndex = -1;
        int enemyIndexInMiniTurn = 0;
        GalaxyMiniturn currentMiniTurn = null;
        int[] itemIndexList = null;
        this.DoActionEveryTime(timeToNextEnemy, totalEnemy, () =>
        {
            // Moves to the next mini-turn on the first call or once the current one's positions
            // are used up. For example, with mini-turns of 2 and 1 positions, calls 1–2 use index
            // 0 and call 3 uses index 1.
            if (miniTurnIndex == -1 || listMiniturn[miniTurnIndex].EndPosition.Count <= 0)
            {
                miniTurnIndex += 1;
                enemyIndexInMiniTurn = 0;

                currentMiniTurn = listMiniturn[miniTurnIndex];
                itemIndexList = ShuffleItemIndex(currentMiniTurn);
            }

            Transform enemy = PoolManager.Pools["EnemyPool"].Spawn(listMiniturn[miniTurnIndex].enemyPrefab, transform.position, transform.rotation, transform);
            GalaxyEnemy enemyGalaxy = enemy.GetComponent<GalaxyEnemy>();
            // Cleared first because the pool reuses enemy objects that may still hold an old item.
            enemyGalaxy.itemName = ItemName.None;
            if (itemIndexList[enemyIndexInMiniTurn] > -1)
            {
                enemyGalaxy.itemName = currentMiniTurn.itemInfoList[itemIndexList[enemyIndexInMiniTurn]].itemName;
            }
            // The enemy heads for the first remaining position, which is removed after use.
            InitEnemy(enemyGalaxy, listMiniturn[miniTurnIndex], listMiniturn[miniTurnIndex].EndPosition[0]);
            enemyIndexInMiniTurn++;
            listMiniturn[miniTurnIndex].EndPosition.RemoveAt(0);
        }, true);
        
        base.BeginTurn();
    }

    private void RandomGemToEnemy()
    {
        var RandomGemList = SgkSingleton<GalaxyLevelConfig>.Instance.CreateGemTypeByRandom(isTurnBoss);

        if (isTurnBoss)
        {
            // Integer division gives each boss enemy an equal share, and the last one also takes
            // the remainder. For example, 10 gems over 3 enemies gives 3, 3 and 4.
            var divideInfo = RandomGemList.Count / totalEnemy;

            var listNewDivide = new int[totalEnemy];

            var increaseInfo = 0;

            for (var iNew = 0; iNew < listNewDivide.Length - 1; iNew++)
            {
                listNewDivide[iNew] = divideInfo;
                increaseInfo += divideInfo;
            }

            listNewDivide[listNewDivide.Length - 1] = RandomGemList.Count - increaseInfo;

            int mathIndex = 0;
            for (int index = 0; index < listNewDivide.Length; index++)
            {
                int[] enemyGemIndex = new int[listNewDivide[index]];
                for (int i = 0; i < enemyGemIndex.Length; i++)
                {
                    enemyGemIndex[i] = RandomGemList[mathIndex];
                    mathIndex++;
                }

                enemyGemIndexList.Add(enemyGemIndex);
            }
        }
        else
        {
            // Each normal enemy has 3 slots, with -1 meaning no gem. The gem list must fit in
            // totalEnemy × 3 slots. The gems fill the front, and the shuffle then spreads them
            // across enemies. For example, 2 enemies and 4 gems leave two random -1 slots.
            var allGemToRandom = new int[totalEnemy * MAX_GEM_OF_ENEMY];

            for (int iNew = 0; iNew < allGemToRandom.Length; iNew++)
            {
                allGemToRandom[iNew] = -1;
            }

            for (int i = 0; i < RandomGemList.Count; i++)
            {
                allGemToRandom[i] = RandomGemList[i];
            }
            var rngBull = new System.Random();
            rngBull.Shuffle(allGemToRandom);

            for (int index = 0; index < totalEnemy; index++)
            {
                int[] enemyGemIndex = new int[MAX_GEM_OF_ENEMY];

                for (int i = 0; i < enemyGemIndex.Length; i++)
                {
                    enemyGemIndex[i] = allGemToRandom[index * MAX_GEM_OF_ENEMY + i];
                }

                enemyGemIndexList.Add(enemyGemIndex);
            }
        }
    }

    protected void InitEnemy(GalaxyEnemy enemy, GalaxyMiniturn miniTurn, Vector2 endPoint)
    {
        enemy.gemList = enemyGemIndexList[countEnemy];
        enemy.miniturnParams = miniTurn.miniTurnParams;
        enemy.enemyShooting.InitEnemyGunInfo(miniTurn.miniTurnParams.BulletInfoList,
            miniTurn.miniTurnParams.RandomBulletIndex,
            miniTurn.miniTurnParams.enemyShootCoolDown);

        enemy.properties = miniTurn.properties;
        enemy.endPoint = endPoint;

        enemy.path = RandomPath(miniTurn);

        enemy.Restart();

        // Remove before Add keeps a reused pooled enemy listed once, at the end.
        enemyList.Remove(enemy);
        enemyList.Add(enemy);

        countEnemy++;
    }

    private SWS.PathManager RandomPath(GalaxyMiniturn miniturn)
    {
        // The int overload of Random.Range excludes the upper bound, so any path index can be
        // picked.
        var randomIndex = Random.Range(0, miniturn.miniTurnParams.ListPath.Length);
        return miniturn.miniTurnParams.ListPath[randomIndex];
    }

    private int[] ShuffleItemIndex(GalaxyMiniturn currentMiniTurn)
    {
        // The first itemInfoList.Length slots hold item indices and the rest hold -1, and then the
        // array is shuffled. For example, 5 positions and 2 items gives [0,1,-1,-1,-1] in random
        // order. Items beyond the position count are dropped.
        int[] itemIndex = new int[currentMiniTurn.EndPosition.Count];
        for (int i = 0; i < itemIndex.Length; i++)
        {
            if (i < currentMiniTurn.itemInfoList.Length)
            {
                itemIndex[i] = i;
            }
            else
            {
                itemIndex[i] = -1;
            }
        }
        ShuffleList(itemIndex);
        return itemIndex;
    }

    static System.Random random = new System.Random();
    public static void ShuffleList<E>(IList<E> list)
    {
        
        if (list.Count > 1)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                E tmp = list[i];
                // Next(i + 1) picks from 0 to i, giving a Fisher–Yates shuffle. At i = 0 the
                // element swaps with itself.
                int randomIndex = random.Next(i + 1);
                list[i] = list[randomIndex];
                list[randomIndex] = tmp;
            }
        }
    }
}

[Serializable]
public class GalaxyMiniturn : MiniTurn
{
    /// <summary>
    /// Each entry spawns one enemy at spawn time and is removed as it is used.
    /// </summary>
    public List<Vector2> EndPosition;
    public MiniturnParameter miniTurnParams;
    public ItemInfo[] itemInfoList;

}
[Serializable]
public class MiniturnParameter
{
    public int enemyHP;
    public float enemyShootCoolDown;
    public float splineMoveSpeed;
    public bool isTurnBoss;
    public List<BulletInfo> BulletInfoList;
    public int[] RandomPathIndex;
    public int[] RandomBulletIndex;

    public SWS.PathManager[] ListPath;

    public float speedOfEnemyAfterFinishPath = -1;
    public float radiusAroundEndPosition = -1;


    public float timeDelayToMoveRandom = -1;
    public float timeDelayToMoveByPath = -1;
}
[Serializable]
public class BulletInfo
{
    public int bulletNumber;
    public float bulletSpeed;
    public float bulletAngle;
}
[Serializable]
public class ItemInfo
{
    public ItemName itemName;
}

public static class RandomExtensions
{
    public static void Shuffle<T>(this System.Random rng, T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            // Next(n--) picks k from 0 to n−1 before the decrement, then swaps it with the new
            // last index, which is a Fisher–Yates shuffle.
            int k = rng.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
}
