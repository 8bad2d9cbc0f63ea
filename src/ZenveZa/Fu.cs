/*
 * Holds the enums and pool lookup the game shares, plus static helpers for short-lived effects and
 * UniRx timers. AddTo(owner) disposes each timer when the owner's GameObject is destroyed.
 */
using System;
using PathologicalGames;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ZenveZa
{
    public enum EnemyKilledBy
    {
        Player,
        DeadZone
    }

    public enum ItemType
    {
        Gem,
        Weapon
    }

    public static class Const
    {
        public static Transform EnemyPoolTransform
        {
            get { return PoolManager.Pools["EnemyPool"].transform; }
        }
    }

    /// <summary>
    /// Shared helpers: effects, and timers on game time that end with their owner.
    /// </summary>
    public static class Fu
    {
        private const float explosionLifeTime = 1f;

        public static void SpawnExplosion(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            // The spawned effect is destroyed one second later.
            Object.Destroy(Object.Instantiate(prefab, position, rotation), explosionLifeTime);
        }

        public static IDisposable Delay(float timeSec, Action action, Component owner)
        {
            return Observable.Timer(TimeSpan.FromSeconds(timeSec)).Subscribe(x => action()).AddTo(owner);
        }

        /// <summary>
        /// The action runs count times in all, the first at once when doOnStart.
        /// </summary>
        public static IDisposable DoActionEveryTime(float timeSec, int count, Action action, Action compeleteAction,
            Component owner, bool doOnStart = false)
        {
            // The first run uses up one of count, so count 3 with doOnStart runs once now and
            // twice more on the interval, timeSec apart. compeleteAction runs after the last one.
            if (doOnStart)
            {
                action();
                count--;
            }
            return Observable.Interval(TimeSpan.FromSeconds(timeSec)).Take(count)
                .Subscribe(x => action(), compeleteAction).AddTo(owner);
        }

        public static IDisposable DoActionEveryTime(float timeSec, int count, Action action, Component owner,
            bool doOnStart = false)
        {
            // Works as the overload above, with a completion that does nothing.
            return DoActionEveryTime(timeSec, count, action, () => { }, owner, doOnStart);
        }
    }
}
