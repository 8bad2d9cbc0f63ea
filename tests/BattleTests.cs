/*
 * Plays the story level through the Game harness: each test starts the host, advances the engine
 * with Wait and command strings, then checks game state, panels, saved prefs, analytics events and
 * the printed output. The tests cover fly-in to victory, damage, the shield and death, the revive
 * offer, item pickups and weapon lines, the big bomb, boss HP per play mode, pausing, the wingman,
 * touch controls, the QuickAccess player lookup and background scrolling. The helpers Die and
 * PickUpAll build on Game.Ram and on the active children of the item pool. Key/value pairs passed
 * to Game are written to PlayerPrefs before its first second runs, which is how the tests stock
 * items.
 */
using System.Linq;
using Firebase.Analytics;
using PathologicalGames;
using UnityEngine;
using Xunit;
using ZenveZa;
using static Tests.Game;
using QuickPlayer = ZenveZa.QuickAccess.Player;

namespace Tests
{
    public class BattleTests
    {
        [Fact]
        public void StoryLevelRunsFromFlyInToVictoryAndSavesTheGems()
        {
            // A stock of 99 big bombs lets ClearLevel bomb every turn until the level is won.
            using (var game = new Game(("UltimateItemCount", 99)))
            {
                // The level is still Ready 0.5 s after clicking level 1 and in Battle 0.7 s later,
                // so the fly-in ends between those times. Story() waits 1.2 s for the same reason.
                game.Do("click ButtonStory", "wait 1", "click ButtonLevel1", "wait 0.5");
                Assert.Equal(GameState.Ready, State);
                game.Wait(0.7f);
                Assert.Equal(GameState.Battle, State);
                Assert.Equal(-4f, QuickPlayer.transform.position.y, 3);
                Assert.Contains("level_start_event level=level_0001 level_game_mode_event=0", FirebaseAnalytics.Events);

                // ClearLevel runs at most 60 rounds of 0.6 s and bombs whenever an enemy is alive.
                // The 3 s wait then covers the end of the level before Victory.
                game.ClearLevel();
                game.Wait(3f);
                Assert.Equal(GameState.Victory, State);
                Assert.True(Shown("PanelVictory"));
                Assert.False(Shown("PanelMainGame"));
                // A new game starts with no saved gems, so the saved total must equal what this
                // one level collected.
                int gems = GameStatistics.Instance.totalGemCountingInALevel;
                Assert.True(gems > 0);
                Assert.Equal(gems, GameStatistics.Instance.GetTotalGem());
                Assert.Contains(FirebaseAnalytics.Events, e => e.StartsWith("level_complete_event level=level_0001 level_play_time_param="));
                Assert.Contains("[facebook] event fb_mobile_level_achieved value=none fb_level=level_0001", game.Output);
            }
        }

        /// <summary>
        /// The show command lists the ship, the wingman, each enemy with its HP and the bullet
        /// counts. Right after Story the ship sits exactly at (0.0, -4.0).
        /// </summary>
        [Fact]
        public void ShowListsTheBattlefieldAndPressMovesTheShipThere()
        {
            using (var game = new Game())
            {
                game.Story();
                game.Do("show");
                Assert.Matches(@"  ship Player at \(0\.0, -4\.0\)\n  wingman Wingman at \(", game.Output);
                Assert.Matches(@"  enemy Enemy1\(Clone\) at \(-?\d+\.\d, -?\d+\.\d\) hp [1-9]", game.Output);
                Assert.Matches(@"  bullets in flight: player [1-9]\d*, enemy \d+", game.Output);

                // A click on anything that is not a button on screen only prints a message: the
                // video button is absent in battle and GameManager cannot be driven by a click, so
                // the state stays Battle. Pressing at (2, -4) for 2 s brings the ship to that
                // point.
                game.Do("click ButtonWatchVideo", "click GameManager SetGameState Battle", "press 2 -4", "wait 2", "show");
                Assert.Contains("No button 'ButtonWatchVideo' on screen", game.Output);
                Assert.Contains("No button 'GameManager' on screen", game.Output);
                Assert.Contains("  ship Player at (2.0, -4.0)", game.Output);
                Assert.Matches(@"  item \w+ at \(-?\d+\.\d, -?\d+\.\d\)", game.Output);
                Assert.Equal(GameState.Battle, State);
            }
        }

        [Fact]
        public void DamageShieldAndDeathLeadToTheLosePanel()
        {
            // Offline, with one shield in stock.
            using (var game = new Game(true, ("ProtectedItemCount", 1)))
            {
                game.Story();
                // Setting LockShot is enough for Gun1 to report that it is not shooting.
                Assert.False(QuickPlayer.Attack.LockShot);
                QuickPlayer.Attack.LockShot = true;
                Assert.False(Get<UbhShotCtrl>("Gun1").shooting);
                Assert.True(QuickPlayer.Attack.LockShot);
                // HoldFire stops the guns so that enemies survive to be rammed. The first ram
                // halves the HP bar. The second ram comes straight after it and changes nothing,
                // so a hit shortly after another is not counted.
                HoldFire();
                game.Ram();
                Assert.Equal(0.5f, Bar("PlayerHPBar"), 3);
                game.Ram();
                Assert.Equal(0.5f, Bar("PlayerHPBar"), 3);

                // Two clicks with one shield in stock: the shield is raised and the count drops to
                // 0, and the second click has nothing left to use. After 0.6 s the saved count is
                // 0 too, and a ram leaves HP at 0.5.
                game.Do("click ButtonShield", "click ButtonShield");
                Assert.True(Shown("Shield"));
                Assert.Equal("0", Text("ShieldCount"));
                game.Wait(0.6f);
                Assert.Equal(0, SaveInfoController.Instance.GetGameInfoWithInteger("ProtectedItemCount"));
                game.Ram();
                Assert.Equal(0.5f, Bar("PlayerHPBar"), 3);
                // The shield is gone after 8 s.
                game.Wait(8f);
                Assert.False(Shown("Shield"));

                // Up to three rams 0.6 s apart. The loop stops as soon as the state leaves Battle.
                // Offline, the death leads straight to the end animation, whereas the online tests
                // below get a revive offer first.
                for (int i = 0; i < 3 && State == GameState.Battle; i++)
                {
                    game.Ram();
                    game.Wait(0.6f);
                }
                Assert.Equal(GameState.EndAnimationGameOver, State);
                Assert.Contains("[sound] play Player_Explosion", game.Output);
                // About 2 s after the explosion the state is GameOver, the lose panel shows and
                // the ship is hidden.
                game.Wait(2f);
                Assert.Equal(GameState.GameOver, State);
                Assert.True(Shown("PanelLose"));
                Assert.False(Shown("Player"));
                Assert.Contains(FirebaseAnalytics.Events, e => e.StartsWith("level_fail_event level=level_0001"));
            }
        }

        /// <summary>The ship is rammed twice: a death.</summary>
        private static void Die(Game game)
        {
            // Each ram follows a 0.6 s wait so that it falls outside the window in which a second
            // hit is ignored. Two counted hits of half the bar each leave no HP.
            game.Wait(0.6f);
            game.Ram();
            game.Wait(0.6f);
            game.Ram();
        }

        /// <summary>
        /// Online, the first death pauses on the revive video offer instead of ending the game.
        /// </summary>
        [Fact]
        public void ReviveOfferWatchedRespawnsAndIsMadeOnce()
        {
            using (var game = new Game())
            {
                game.Story();
                Die(game);
                Assert.Equal(GameState.ShowVideo, State);
                Assert.True(Shown("PanelShowVideo"));
                // While the offer is open, a further ram and 2 s of waiting neither change the
                // state nor bring up the lose panel.
                game.Wait(0.6f);
                game.Ram();
                game.Wait(2f);
                Assert.Equal(GameState.ShowVideo, State);
                Assert.False(Shown("PanelLose"));

                // Watching the video restores Battle within 0.3 s, with the ship back and a full
                // bar.
                game.Do("click ButtonWatchVideo", "wait 0.3");
                Assert.False(Shown("PanelShowVideo"));
                Assert.Equal(GameState.Battle, State);
                Assert.True(Shown("Player"));
                Assert.Equal(1f, Bar("PlayerHPBar"));
                // The second death skips the offer, so it is made only once per level.
                HoldFire();
                Die(game);
                Assert.Equal(GameState.EndAnimationGameOver, State);
            }
        }

        /// <summary>
        /// Declining the video reaches GameOver and the lose panel within 2 s.
        /// </summary>
        [Fact]
        public void ReviveOfferDeclinedEndsTheGame()
        {
            using (var game = new Game())
            {
                game.Story();
                Die(game);
                game.Do("click ButtonDeclineVideo", "wait 2");
                Assert.False(Shown("PanelShowVideo"));
                Assert.Equal(GameState.GameOver, State);
                Assert.True(Shown("PanelLose"));
            }
        }

        /// <summary>
        /// With 9 bombs, the first wave is bombed after 1 s and its drops are collected. Afterwards
        /// Gun2 fires instead of Gun1, the weapon line is 2, and the gem text is positive and
        /// matches the player's Star count.
        /// </summary>
        [Fact]
        public void PickedUpItemsChangeAndUpgradeTheWeaponAndGemsCount()
        {
            using (var game = new Game(("UltimateItemCount", 9)))
            {
                game.Story();
                game.Wait(1f);
                game.Do("click ButtonBigBomb");
                PickUpAll(game);
                Assert.True(Get<UbhShotCtrl>("Gun2").shooting);
                Assert.False(Get<UbhShotCtrl>("Gun1").shooting);
                Assert.Equal(2, SgkSingleton<GalaxyLevelConfig>.Instance.CurrentPlayerWeaponLine);
                Assert.True(int.Parse(Text("GemCount")) > 0);
                Assert.Equal(int.Parse(Text("GemCount")), QuickPlayer.State.Star);

                // Single frames are stepped until Turn1b has at least two enemies, so the second
                // bomb has drops to pick up.
                while (Get<GalaxyTurnManager>("Turn1b").enemyList.Count < 2)
                    EngineLoop.Step();
                game.Do("click ButtonBigBomb");
                PickUpAll(game);
                // The second pickup raises the line to 5. It falls back to 2 within 5.1 s, so the
                // raise is timed.
                Assert.Equal(5, SgkSingleton<GalaxyLevelConfig>.Instance.CurrentPlayerWeaponLine);
                game.Wait(5.1f);
                Assert.Equal(2, SgkSingleton<GalaxyLevelConfig>.Instance.CurrentPlayerWeaponLine);
            }
        }

        private static void PickUpAll(Game game)
        {
            // The 0.05 s wait lets the drops spawn into ItemPool. ToArray takes a snapshot of the
            // active items first, because each pickup deactivates an item during the loop. Each
            // item is moved onto the ship and given 0.05 s for the pickup to happen.
            game.Wait(0.05f);
            foreach (SgkItem item in PoolManager.Pools["ItemPool"].transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<SgkItem>()).ToArray())
            {
                item.transform.position = QuickPlayer.transform.position;
                game.Wait(0.05f);
                Assert.False(item.gameObject.activeSelf);
            }
        }

        /// <summary>
        /// One bomb in stock and the guns held, so more than one enemy is alive after 1 s.
        /// </summary>
        [Fact]
        public void BigBombKillsEveryEnemyWhileInStock()
        {
            using (var game = new Game(("UltimateItemCount", 1)))
            {
                game.Story();
                HoldFire();
                game.Wait(1f);
                Assert.True(LevelManager.aliveEnemy.Count > 1);
                // The bomb empties the alive list in the same call, sets both the counter text and
                // the saved count to 0, and plays its sound.
                game.Do("click ButtonBigBomb");
                Assert.Empty(LevelManager.aliveEnemy);
                Assert.Equal("0", Text("BigBombCount"));
                Assert.Equal(0, SaveInfoController.Instance.GetGameInfoWithInteger("UltimateItemCount"));
                Assert.Contains("[sound] play BigBomb", game.Output);

                // With the stock at 0, the enemies present 0.6 s later survive a second click.
                game.Wait(0.6f);
                game.Do("click ButtonBigBomb");
                Assert.NotEmpty(LevelManager.aliveEnemy);
            }
        }

        /// <summary>
        /// Boss max HP doubles with each play mode: 80, 160 and 320 for modes 0, 1 and 2. The mode
        /// is set before Story so that the level reads it.
        /// </summary>
        [Theory]
        [InlineData(0, 80)]
        [InlineData(1, 160)]
        [InlineData(2, 320)]
        public void BossTurnShowsItsBarWithHPRaisedByPlayMode(int gamePlayMode, int maxHP)
        {
            using (var game = new Game(("UltimateItemCount", 9)))
            {
                GameStatistics.Instance.gamePlayMode = gamePlayMode;
                game.Story();
                Assert.False(Shown("BossHPBar"));
                // For at most 10 s, one bomb a second clears the turns until the boss bar appears.
                // The guns are not held, so 2.5 s later the boss has lost some HP but is not dead.
                for (int i = 0; i < 10 && !Shown("BossHPBar"); i++)
                {
                    game.Wait(1f);
                    if (!Shown("BossHPBar"))
                        game.Do("click ButtonBigBomb");
                }
                Assert.Equal(maxHP, SgkSingleton<GalaxyBossUIHP>.Instance.maxHP);
                game.Wait(2.5f);
                Assert.InRange(Bar("BossHPBar"), 0.01f, 0.99f);
            }
        }

        /// <summary>
        /// The guns are held so that the three enemies of Turn1a are still alive after 1 s.
        /// </summary>
        [Fact]
        public void TurnsShareTheirGemsAndItemsAmongTheirEnemies()
        {
            using (var game = new Game(("UltimateItemCount", 9)))
            {
                game.Story();
                HoldFire();
                game.Wait(1f);
                GalaxyEnemy[] enemies = Get<GalaxyTurnManager>("Turn1a").enemyList.Cast<GalaxyEnemy>().ToArray();
                Assert.Equal(3, enemies.Length);
                // Each enemy has 3 gem slots, and across the 9 slots exactly 3 are non-negative.
                // The turn's three item kinds are dealt one per enemy, checked in enum order after
                // sorting.
                Assert.All(enemies, e => Assert.Equal(3, e.gemList.Length));
                Assert.Equal(3, enemies.SelectMany(e => e.gemList).Count(g => g >= 0));
                Assert.Equal(new[] { ItemName.None, ItemName.ItemChangeWeapon2, ItemName.ItemUpgradeWeapon }, enemies.Select(e => e.itemName).OrderBy(n => n));

                // Turns are bombed once a second, at most 10 times, until BossTurn3 holds its
                // single boss. The boss has 10 gem slots, each 0 or 1.
                for (int i = 0; i < 10 && Get<GalaxyTurnManager>("BossTurn3").enemyList.Count == 0; i++)
                {
                    game.Do("click ButtonBigBomb");
                    game.Wait(1f);
                }
                GalaxyEnemy boss = (GalaxyEnemy)Get<GalaxyTurnManager>("BossTurn3").enemyList.Single();
                Assert.Equal(10, boss.gemList.Length);
                Assert.All(boss.gemList, g => Assert.InRange(g, 0, 1));
            }
        }

        /// <summary>
        /// Pausing sets timeScale to 0 and the back-button state to PAUSE. The back key closes the
        /// pause panel and sets the scale back to 1, and pressing it again reopens the panel.
        /// </summary>
        [Fact]
        public void PauseByButtonBackKeyAndBackgroundThenResumeRestartAndMenu()
        {
            using (var game = new Game())
            {
                game.Story();
                game.Do("click ButtonPause");
                Assert.True(Shown("PanelPause"));
                Assert.Equal(0f, Time.timeScale);
                Assert.Equal(SceneState.PAUSE, GalaxyAndroidBackButton.Instance.SceneState);
                game.Do("back");
                Assert.False(Shown("PanelPause"));
                Assert.Equal(1f, Time.timeScale);
                game.Do("back");
                Assert.True(Shown("PanelPause"));
                // Going to the background after resuming pauses the game again, and returning to
                // the foreground leaves it paused.
                game.Do("click ButtonResume", "background");
                Assert.True(Shown("PanelPause"));
                game.Do("foreground");
                Assert.True(Shown("PanelPause"));

                // Restart and Menu both reset timeScale to 1. Restart reloads the story level in
                // Ready, and Menu returns to Home.
                game.Do("click ButtonRestart", "wait 0.1");
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal(Host.Scenes.StoryLevel, Scene);
                Assert.Equal(GameState.Ready, State);
                game.Do("wait 1", "click ButtonPause", "click ButtonMenu", "wait 0.1");
                Assert.Equal("Home", Scene);
                Assert.Equal(1f, Time.timeScale);
            }
        }

        /// <summary>
        /// During the fly-in the wingman's gun is idle. After a drag and 0.5 s more of battle it
        /// fires and trails the ship by exactly one unit in x and in y.
        /// </summary>
        [Fact]
        public void WingmanFollowsThePlayerAndShootsInBattleOnly()
        {
            using (var game = new Game(("UltimateItemCount", 99)))
            {
                game.Do("click ButtonStory", "wait 1", "click ButtonLevel1", "wait 0.3");
                Assert.False(Get<UbhShotCtrl>("WingmanGun").shooting);
                game.Do("wait 1.5", "press 2 -2", "wait 1", "release", "wait 0.5");
                Assert.Equal(GameState.Battle, State);
                Assert.True(Get<UbhShotCtrl>("WingmanGun").shooting);
                Vector3 gap = QuickPlayer.transform.position - Object("Wingman").transform.position;
                Assert.Equal(1f, gap.x, 2);
                Assert.Equal(1f, gap.y, 2);

                // Clearing the level stops the wingman's gun at once.
                game.ClearLevel();
                Assert.False(Get<UbhShotCtrl>("WingmanGun").shooting);
            }
        }

        /// <summary>
        /// In absolute mode, a press at x = 3 held for 0.05 s leaves the ship near x = 1, so the
        /// ship moves toward the touch over time. In relative mode, a drag from x = 0 to x = 1
        /// moves the ship by that 1 unit. The check is to one decimal.
        /// </summary>
        [Theory]
        [InlineData(0, 2, 1f)]
        [InlineData(1, 0, 1f)]
        public void PlayerMovesByTouchOrByDragWithTheSavedSensitivity(int relative, int sensitivity, float expectedX)
        {
            using (var game = new Game(("touch_type_relative", relative), ("Sensivity", sensitivity)))
            {
                game.Story();
                game.Wait(0.5f);
                if (relative == 1)
                    game.Do("press 0 0", "wait 0.1", "press 1 0", "wait 0.1", "release", "wait 0.1");
                else
                    game.Do("press 3 -4", "wait 0.05", "release", "wait 0.1");
                Assert.Equal(expectedX, QuickPlayer.transform.position.x, 1);
            }
        }

        /// <summary>
        /// The QuickAccess player is null in Home. It is found once the level loads, and after a
        /// restart it points to the new scene's ship, not the old one.
        /// </summary>
        [Fact]
        public void QuickAccessFindsThePlayerOfTheLoadedScene()
        {
            using (var game = new Game())
            {
                Assert.Null(QuickPlayer.transform);
                game.Story();
                GameObject first = QuickPlayer.gameObject;
                Assert.IsType<SgkPlayerController>(QuickPlayer.Move);
                Assert.IsType<GalaxyPlayerHP>(QuickPlayer.Health);
                game.Do("click ButtonPause", "click ButtonRestart", "wait 0.1");
                Assert.NotSame(first, QuickPlayer.gameObject);
                Assert.Equal("Player", QuickPlayer.gameObject.tag);
            }
        }

        /// <summary>
        /// The background texture offset advances 0.05 a second and wraps at 1; for example,
        /// Time.time = 3 gives 0.15. Over 1 s the ground moves down 0.25.
        /// </summary>
        [Fact]
        public void BackgroundScrollsAndTheGroundKeepsStep()
        {
            using (var game = new Game())
            {
                game.Story();
                float groundY = Object("Ground").transform.position.y;
                game.Wait(1f);
                Material material = Get<Renderer>("Background").sharedMaterial;
                Assert.Equal(Mathf.Repeat(Time.time * 0.05f, 1f), material.GetTextureOffset("_MainTex").y, 4);
                Assert.Equal(groundY - 0.25f, Object("Ground").transform.position.y, 2);
            }
        }
    }
}
