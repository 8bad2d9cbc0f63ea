/*
 * Runs one pooled enemy. Restart takes HP and speed from miniturnParams, clears any tween or timer
 * left over, and puts the enemy on its path with MoveToEndPoint hooked to the last waypoint. From
 * the end point it may drift about, then later take newPathTransform's path. On a boss turn,
 * damage also lowers the shared boss bar, and a kill by the player spawns its gems and item into
 * the ItemPool.
 */
using System;
using PathologicalGames;
using ZenveZa;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The names of the items enemies drop; each is the name of its prefab.
/// </summary>
public enum ItemName
{
    None,
    ItemChangeWeapon1,
    ItemChangeWeapon2,
    ItemUpgradeWeapon,
    ItemUpgradeWeaponMax
}

/// <summary>
/// An enemy of a turn: follows its path, then goes to its end point and moves about it as its
/// miniturn says, shooting meanwhile. Killed by the player it drops its gems and item.
/// </summary>
public class GalaxyEnemy : BaseEnemy
{
    /// <summary>
    /// Half the side of the square around the death point where each gem lands.
    /// </summary>
    private const float gemSpread = 0.5f;

    public ItemName itemName;
    public int[] gemList;
    public MiniturnParameter miniturnParams;
    public GalaxyEnemyShooting enemyShooting;
    public Vector2 endPoint;
    public SWS.PathManager path;

    private Tweener moveTween;
    private IDisposable moveAround, moveByPath;

    public override void Restart()
    {
        maxHP = miniturnParams.enemyHP;
        base.Restart();
        StopMovingAround();
        M_SplineMove.speed = miniturnParams.splineMoveSpeed;
        SetPath(path);
        M_SplineMove.events[path.GetWaypointCount() - 1].AddListener(MoveToEndPoint);
    }

    private void MoveToEndPoint()
    {
        // A zero or negative after-path speed falls back to the spline speed. The tween time is
        // distance over speed, so 6 units at speed 3 take 2 seconds.
        float speed = miniturnParams.speedOfEnemyAfterFinishPath > 0 ? miniturnParams.speedOfEnemyAfterFinishPath : miniturnParams.splineMoveSpeed;
        moveTween = transform.DOMove(endPoint, Vector2.Distance(transform.position, endPoint) / speed).SetEase(Ease.Linear).OnComplete(() =>
        {
            float delay = miniturnParams.timeDelayToMoveRandom;
            float radius = miniturnParams.radiusAroundEndPosition;
            // Drifting needs both a radius and a delay above zero, or the enemy stays on endPoint.
            // Every delay seconds it heads for a random point in the square endPoint ± radius,
            // taking delay / 2 to get there, so with delay 2 it moves for 1 second and rests for
            // 1.
            if (radius > 0 && delay > 0)
            {
                moveAround = this.DoActionEveryTime(delay, () =>
                {
                    moveTween = transform.DOMove(endPoint + new Vector2(Random.Range(-radius, radius), Random.Range(-radius, radius)), delay / 2);
                });
            }
            // With a positive timeDelayToMoveByPath, the drifting ends that many seconds after
            // arrival and the enemy switches to the path on newPathTransform.
            if (miniturnParams.timeDelayToMoveByPath > 0)
            {
                moveByPath = this.Delay(miniturnParams.timeDelayToMoveByPath, () =>
                {
                    StopMovingAround();
                    M_SplineMove.SetPath(newPathTransform.GetComponent<SWS.PathManager>());
                });
            }
        });
    }

    private void StopMovingAround()
    {
        if (moveTween != null)
            moveTween.Kill();
        if (moveAround != null)
            moveAround.Dispose();
        if (moveByPath != null)
            moveByPath.Dispose();
    }

    public override void OnTakeDamage(int damage)
    {
        // A negative damage is the big bomb: it kills outright.
        if (damage < 0)
            damage = currentHP;
        // The bar loses at most the HP the enemy has left, read before base.OnTakeDamage runs: 10
        // damage on an enemy with 3 HP takes 3 off the bar.
        if (miniturnParams.isTurnBoss)
            SgkSingleton<GalaxyBossUIHP>.Instance.CurrentHP -= Math.Min(damage, currentHP);
        base.OnTakeDamage(damage);
    }

    public override void Die(EnemyKilledBy type = EnemyKilledBy.Player)
    {
        // Drops happen only for a player kill of an enemy the EnemyPool still counts as spawned,
        // so a DeadZone death drops nothing.
        if (type == EnemyKilledBy.Player && PoolManager.Pools["EnemyPool"].IsSpawned(transform))
            DropGemsAndItem();
        StopMovingAround();
        base.Die(type);
    }

    private void DropGemsAndItem()
    {
        var itemPool = PoolManager.Pools["ItemPool"];
        var levelConfig = SgkSingleton<GalaxyLevelConfig>.Instance;
        foreach (var gem in gemList)
        {
            if (gem >= 0)
            {
                Vector3 offset = new Vector3(Random.Range(-gemSpread, gemSpread), Random.Range(-gemSpread, gemSpread));
                itemPool.Spawn(levelConfig.gemPrefabs[gem], transform.position + offset, Quaternion.identity);
            }
        }
        if (itemName != ItemName.None)
            itemPool.Spawn(levelConfig.GetItemPrefab(itemName), transform.position, Quaternion.identity);
    }
}
