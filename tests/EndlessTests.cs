/*
 * Runs endless mode from Home to its end-of-run panels: the local highscore panel when offline,
 * and the PlayFab leaderboard when logged in, including a player ranked below the six shown rows.
 * It also covers the default user name and how it is edited. ScoreThenDie is shared by the tests:
 * it bombs the first wave for a score, rams until the run is over, and returns the recorded score.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;
using ZenveZa;
using static Tests.Game;

namespace Tests
{
    public class EndlessTests
    {
        /// <summary>Bombs the first wave for a score, then the ship is rammed until the run is over.</summary>
        private static int ScoreThenDie(Game game)
        {
            // After 1.2 s the first wave is up. One bomb and 0.1 s later the score is positive and
            // shown as "Score: n".
            game.Wait(1.2f);
            game.Do("click ButtonBigBomb", "wait 0.1");
            int score = LevelManagerCore.Score;
            Assert.True(score > 0);
            Assert.Equal("Score: " + score, Text("UserScore"));
            // At most six rams 0.6 s apart, stopping when Battle ends. The 2 s wait lets the run
            // reach GameOver, where the live score has been copied to scoreOfEndless.
            for (int i = 0; i < 6 && State == GameState.Battle; i++)
            {
                game.Ram();
                game.Wait(0.6f);
            }
            game.Wait(2f);
            Assert.Equal(GameState.GameOver, State);
            Assert.Equal(LevelManagerCore.Score, GameStatistics.Instance.scoreOfEndless);
            return GameStatistics.Instance.scoreOfEndless;
        }

        [Fact]
        public void NotLoggedInTheRunEndsOnTheLocalScorePanel()
        {
            // Offline with a saved highscore of 5. There is no PlayFab login and a ConnectionError
            // is printed. The run ends on the local panel, and the new score replaces the saved
            // highscore in both text fields.
            using (var game = new Game(true, ("UltimateItemCount", 1), ("EndlessHighscore", 5)))
            {
                game.Endless();
                Assert.False(GameStatistics.Instance.isLoginPlayfab);
                Assert.Contains("ConnectionError", game.Output);
                int score = ScoreThenDie(game);
                game.Wait(1f);
                Assert.True(Shown("PanelEndlessScore"));
                Assert.False(Shown("PanelEndless"));
                Assert.Equal(score, SaveInfoController.Instance.GetGameInfoWithInteger("EndlessHighscore"));
                Assert.Equal(score.ToString(), Text("TopScoreText"));
                Assert.Equal(score.ToString(), Text("ScoreText"));
            }
        }

        [Fact]
        public void LoggedInTheRunEndsOnTheLeaderboardInOrOutOfTheTopSix()
        {
            // When logged in alone, the player heads the board with rank 1, the run's score and
            // the saved user name.
            using (var game = new Game(("UltimateItemCount", 2)))
            {
                game.Endless();
                int score = ScoreThenDie(game);
                Assert.True(Shown("PanelEndless"));
                Assert.Equal(score.ToString(), Text("Score0"));
                Assert.Equal("1", Text("Rank0"));
                Assert.Equal(SaveInfoController.Instance.GetGameInfoWithString("UserName"), Text("Name0"));

                // Seven rival accounts post scores from 100000 to 100006. The next run puts Rival6
                // first and shows the player in the last of six rows with true rank 8, with the
                // halo on that row.
                for (int i = 0; i < 7; i++)
                {
                    PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = "rival" + i, CreateAccount = true }, null, null);
                    PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Rival" + i }, null, null);
                    PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new System.Collections.Generic.List<StatisticUpdate> { new StatisticUpdate { StatisticName = "EndlessScore", Value = 100000 + i } } }, null, null);
                }
                game.Do("click ButtonReplay", "wait 1.7");
                Assert.Equal("EndlessBoss", Scene);
                ScoreThenDie(game);
                Assert.True(Shown("PanelEndless"));
                Assert.Equal("Rival6", Text("Name0"));
                Assert.Equal("8", Text("Rank5"));
                Assert.Equal(SaveInfoController.Instance.GetGameInfoWithString("UserName"), Text("Name5"));
                Assert.Equal(Object("Row5").transform.localPosition.y, Object("Halo").transform.localPosition.y);

                game.Do("click ButtonHome", "wait 0.1");
                Assert.Equal("Home", Scene);
            }
        }

        /// <summary>
        /// The default name is "Player" followed by three hex digits. Editing fills the input with
        /// it and hides the leaderboard until the update. A valid name is saved, and an empty one
        /// is rejected with InvalidParams while the saved name stays.
        /// </summary>
        [Fact]
        public void LoginGivesADefaultNameThatCanBeEditedButNotEmptied()
        {
            using (var game = new Game(("UltimateItemCount", 1)))
            {
                game.Endless();
                string name = SaveInfoController.Instance.GetGameInfoWithString("UserName");
                Assert.Matches("^Player[0-9A-F]{3}$", name);
                Assert.True(GameStatistics.Instance.isLoginPlayfab);
                ScoreThenDie(game);

                game.Do("click ButtonEditName");
                Assert.Equal(name, Get<UnityEngine.UI.InputField>("UserNameInput").text);
                Assert.False(Object("BgLeaderBoard").activeSelf);
                game.Do("type UserNameInput Ace Pilot", "click ButtonUpdate");
                Assert.Equal("Ace Pilot", SaveInfoController.Instance.GetGameInfoWithString("UserName"));
                Assert.True(Object("BgLeaderBoard").activeSelf);
                Assert.False(Object("PanelUpdateUserName").activeSelf);

                game.Do("click ButtonEditName", "type UserNameInput", "click ButtonUpdate");
                Assert.Equal("Ace Pilot", SaveInfoController.Instance.GetGameInfoWithString("UserName"));
                Assert.Contains("InvalidParams", game.Output);
            }
        }
    }
}
