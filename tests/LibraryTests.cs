/*
 * Tests engine-level helpers: the enemy's named action library and the triggers that run it, pool
 * despawn and reuse together with which deaths score, the MoreMountains singleton bases, the Delay
 * and repeat helpers, Firebase level logging, and how weapon items set the guns. FirstEnemy enters
 * the level at the moment the first enemy appears and adds a "Count" action to it whose calls the
 * tests count.
 */
using System.Linq;
using Firebase.Analytics;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using ZenveZa;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// Concrete probe types give each singleton base something to instantiate.
    /// </summary>
    public class ProbeSingleton : MoreMountains.Tools.Singleton<ProbeSingleton> { }
    public class ProbePersistent : MoreMountains.Tools.PersistentSingleton<ProbePersistent> { }
    public class ProbeHumble : MoreMountains.Tools.PersistentHumbleSingleton<ProbeHumble> { }

    public class LibraryTests
    {
        /// <summary>The first enemy of the level, just spawned, with a counting action in its library.</summary>
        private static GalaxyEnemy FirstEnemy(Game game, out int[] count)
        {
            // 1.02 s after clicking level 1, exactly one enemy is alive. The counter is a
            // one-element array because a lambda cannot capture an out parameter; the array is
            // shared by the listener and the caller.
            game.Do("click ButtonStory", "wait 1", "click ButtonLevel1", "wait 1.02");
            HoldFire();
            var enemy = (GalaxyEnemy)LevelManager.aliveEnemy.Single();
            int[] counter = count = new int[1];
            var countAction = new UnityEvent();
            countAction.AddListener(() => counter[0]++);
            enemy.m_Action.Add(new EnemyAction { displayName = "Count", action = countAction });
            return enemy;
        }

        [Fact]
        public void EnemyActionsRunOnWaypointsStartDeathTimeOutAndDelay()
        {
            using (var game = new Game())
            {
                GalaxyEnemy enemy = FirstEnemy(game, out int[] count);
                // Each SetAction call binds an action name to a trigger from listType with a
                // number. Trigger 1 with 0 runs Count at once, and trigger 7 with 500 runs it 0.5
                // s later: the count is still 1 at 0.45 s and 2 at 0.55 s. "Stop" then leaves the
                // enemy still at (-2, 6).
                enemy.SetAction(PointAndAction.listType[0], 1, "Stop");
                enemy.SetAction(PointAndAction.listType[1], 0, "Count");
                Assert.Equal(1, count[0]);
                enemy.SetAction(PointAndAction.listType[7], 500, "Count");
                game.Wait(0.45f);
                Assert.Equal(1, count[0]);
                game.Wait(0.1f);
                Assert.Equal(2, count[0]);
                game.Wait(1f);
                Assert.Equal(new Vector3(-2f, 6f), enemy.transform.position);

                enemy.SetAction(PointAndAction.listType[6], 0, "Count");
                enemy.SetAction(PointAndAction.listType[2], 0, "Count");
                // An unknown action name prints a message and runs nothing.
                enemy.SetAction("Point = X", 0, "Missing");
                Assert.Contains("Không thấy action với tên: Missing", game.Output);
                // ForceRemove marks the enemy removed and runs Count once, taking it to 3, and Die
                // runs it once more, taking it to 4.
                enemy.ForceRemove();
                Assert.True(enemy.isRemoved);
                Assert.Equal(3, count[0]);
                enemy.Die(EnemyKilledBy.Player);
                Assert.Equal(4, count[0]);
            }
        }

        [Fact]
        public void DeathDespawnsToThePoolForReuseAndOnlyPlayerKillsScore()
        {
            using (var game = new Game())
            {
                GalaxyEnemy enemy = FirstEnemy(game, out _);
                var turn = Get<GalaxyTurnManager>("Turn1a");
                // Within 0.05 s in the DeadZone the enemy is despawned, deactivated and reparented
                // under the pool. It leaves the alive list, lowers its turn's remaining count from
                // 3 to 2 and adds no score.
                enemy.transform.position = Object("DeadZone").transform.position;
                game.Wait(0.05f);
                Assert.False(PoolManager.Pools["EnemyPool"].IsSpawned(enemy.transform));
                Assert.False(enemy.gameObject.activeSelf);
                Assert.Same(PoolManager.Pools["EnemyPool"].transform, enemy.transform.parent);
                Assert.Equal(0, LevelManagerCore.Score);
                Assert.Equal(2, turn.enemyRemain);
                Assert.DoesNotContain(enemy, LevelManager.aliveEnemy);
                // Calling Die on the already despawned enemy does not lower the turn's count
                // again.
                enemy.Die(EnemyKilledBy.Player);
                Assert.Equal(2, turn.enemyRemain);

                // 0.5 s later the pool has reused the same object with fresh HP 3. With its spline
                // stopped, a brief burst from Gun1 gives an active PlayerBullet, and moving it
                // onto the enemy takes 1 HP and deactivates the bullet.
                game.Wait(0.5f);
                Assert.True(enemy.gameObject.activeSelf);
                Assert.Equal(3, enemy.currentHP);
                enemy.M_SplineMove.Stop();
                Get<UbhShotCtrl>("Gun1").StartShotRoutine();
                game.Wait(0.05f);
                HoldFire();
                UbhBullet bullet = Object("BulletPool").transform.Cast<Transform>().Select(t => t.GetComponent<UbhBullet>()).First(b => b.gameObject.activeSelf);
                Assert.Equal("PlayerBullet", bullet.tag);
                bullet.transform.position = enemy.transform.position;
                game.Wait(0.05f);
                Assert.Equal(2, enemy.currentHP);
                Assert.False(bullet.gameObject.activeSelf);
            }
        }

        [Fact]
        public void SingletonBasesKeepTheirInstanceAsEachPromises()
        {
            using (var game = new Game())
            {
                // A scene change destroys the plain Singleton, so the == null check, which relies
                // on Unity's overload, succeeds and Instance returns a new object. The persistent
                // and humble singletons keep their instances.
                ProbeSingleton scoped = ProbeSingleton.Instance;
                ProbePersistent persistent = ProbePersistent.Instance;
                ProbeHumble humble = ProbeHumble.Instance;
                Assert.Same(scoped, ProbeSingleton.Instance);

                game.Do("click ButtonStory", "wait 0.6");
                Assert.True(scoped == null);
                Assert.NotSame(scoped, ProbeSingleton.Instance);
                Assert.Same(persistent, ProbePersistent.Instance);
                Assert.Same(humble, ProbeHumble.Instance);

                // A later PersistentSingleton copy is destroyed and the first instance stays. A
                // later humble instance replaces the old one, which is destroyed.
                ProbePersistent copy = new GameObject().AddComponent<ProbePersistent>();
                game.Wait(0.1f);
                game.Wait(0.1f);
                ProbeHumble newer = new GameObject().AddComponent<ProbeHumble>();
                Assert.True(copy == null);
                Assert.Same(persistent, ProbePersistent.Instance);
                Assert.True(humble == null);
                Assert.Same(newer, ProbeHumble.Instance);
            }
        }

        [Fact]
        public void DelayAndRepeatRunOnGameTimeAndEndWithTheirOwner()
        {
            using (var game = new Game())
            {
                Component owner = Get<HomeSceneController>("Home");
                int delayed = 0, repeated = 0, completed = 0;
                // The repeat runs once at the call, then every 0.2 s for three runs in all,
                // followed by its completion. With timeScale at 0 a whole second passes without
                // anything firing. At scale 1, 0.55 s covers the 0.5 s delay and the runs at 0.2
                // and 0.4.
                owner.Delay(0.5f, () => delayed++);
                Fu.DoActionEveryTime(0.2f, 3, () => repeated++, () => completed++, owner, true);
                Assert.Equal(1, repeated);
                Time.timeScale = 0f;
                game.Wait(1f);
                Assert.Equal(0, delayed);
                Time.timeScale = 1f;
                game.Wait(0.55f);
                Assert.Equal(1, delayed);
                Assert.Equal(3, repeated);
                Assert.Equal(1, completed);

                // A negative interval returns null. Destroying the owner drops the pending delay,
                // and the new repeat never runs again; only its completion runs, taking completed
                // to 2.
                Assert.Null(owner.DoActionEveryTime(-1f, () => repeated++));
                owner.DoActionEveryTime(0.2f, () => repeated++, () => completed++);
                owner.Delay(0.5f, () => delayed++);
                UnityEngine.Object.Destroy(owner.gameObject);
                game.Wait(1f);
                Assert.Equal(3, repeated);
                Assert.Equal(2, completed);
                Assert.Equal(1, delayed);
            }
        }

        [Fact]
        public void LevelNamesArePaddedAndPlayTimeIsReportedOnce()
        {
            using (var game = new Game())
            {
                // Level numbers are padded to four digits, and longer numbers are kept whole.
                Assert.Equal("level_0007", FirebaseLogger.FormatLevelName(7));
                Assert.Equal("level_12345", FirebaseLogger.FormatLevelName(12345));
                // A fail or complete without a pending start reports a play time of -1. A start
                // followed 2 s later by a complete reports 2, and a second complete reports -1
                // because the start is used up once.
                FirebaseLogger.LogLevelFail(98, "wave_1");
                Assert.Equal("level_fail_event level=level_0098 level_play_time_param=-1 level_fail_position_param=wave_1 level_game_mode_event=0", FirebaseAnalytics.Events.Last());
                FirebaseLogger.LogLevelStart(99, 1);
                game.Wait(2f);
                FirebaseLogger.LogLevelComplete(99, 1);
                Assert.Contains("level_complete_event level=level_0099 level_play_time_param=2 level_game_mode_event=1", FirebaseAnalytics.Events);
                FirebaseLogger.LogLevelComplete(99, 1);
                Assert.Contains("level_complete_event level=level_0099 level_play_time_param=-1 level_game_mode_event=1", FirebaseAnalytics.Events);
            }
        }

        [Fact]
        public void WeaponItemsMatchGunsByNumberAndLinesStayWithinMax()
        {
            using (var game = new Game())
            {
                game.Story();
                var weapon = Get<GalaxyPlayerWeapon>("Player");
                var gun = Get<GalaxyShooterNwayShot>("Gun1");
                // Weapon 1 sets Gun1 to 2 ways and 6 bullets. Weapon 3 also fires Gun1 and keeps
                // Gun2 idle.
                weapon.PickUpItem("ItemChangeWeapon1(Clone)");
                Assert.Equal(2, gun.m_wayNum);
                Assert.Equal(6, gun.m_bulletNum);
                weapon.PickUpItem("ItemChangeWeapon3(Clone)");
                Assert.True(Get<UbhShotCtrl>("Gun1").shooting);
                Assert.False(Get<UbhShotCtrl>("Gun2").shooting);
                // Five upgrades from 2 ways would give 7 without a limit. The gun stops at 5 ways
                // with 15 bullets, 3 per way.
                for (int i = 0; i < 5; i++)
                    weapon.UpgradeWeapon("ItemUpgradeWeapon(Clone)");
                Assert.Equal(5, gun.m_wayNum);
                Assert.Equal(15, gun.m_bulletNum);
                // Switching to weapon 2 keeps the 5-way level on Gun2 and stops Gun1 within 0.05
                // s.
                weapon.PickUpItem("ItemChangeWeapon2(Clone)");
                game.Wait(0.05f);
                Assert.Equal(5, Get<GalaxyShooterNwayShot>("Gun2").m_wayNum);
                Assert.False(Get<UbhShotCtrl>("Gun1").shooting);
            }
        }
    }
}
