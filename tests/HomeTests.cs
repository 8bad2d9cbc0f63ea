/*
 * Checks the boot into Home and the Home screen: service start-up lines, the slide-in of the
 * buttons and what each button does, the quit popup on the back key, the hidden hack-mode tap
 * gesture, the two mode buttons, saved mute settings, and the activation and purchase reports.
 * Most checks look for lines the game prints to the captured console or for entries in
 * FirebaseAnalytics.Events.
 */
using System.Linq;
using Firebase.Analytics;
using Host;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    public class HomeTests
    {
        /// <summary>
        /// The constructor's one second is enough to reach Home with OneSignal and Facebook
        /// started.
        /// </summary>
        [Fact]
        public void BootShowsTheLogoThenLoadsHomeWithServicesStarted()
        {
            using (var game = new Game())
            {
                Assert.Equal("Home", Scene);
                Assert.Contains("[onesignal] init app id 'galaxy-shooter-push'", game.Output);
                Assert.Contains("Start FacebookManager with FB.IsInitialized", game.Output);
                Assert.Contains("[facebook] activate app", game.Output);
            }
        }

        [Fact]
        public void HomeSlidesItsButtonsInAndTheyWork()
        {
            using (var game = new Game())
            {
                // After another second the slide-in has finished: ButtonRate rests at y = -870,
                // and ButtonEndless and the title at x = 0.
                game.Do("wait 1");
                Assert.Equal(-870f, Object("ButtonRate").transform.localPosition.y, 3);
                Assert.Equal(0f, Object("ButtonEndless").transform.localPosition.x, 3);
                Assert.Equal(0f, Object("TextGalaxy").transform.position.x, 3);

                // Opening settings hides the mode buttons, so the later Story click is refused and
                // the scene stays Home. Rate opens the store page and is logged to analytics, and
                // the leaderboard button starts game services and shows the board.
                game.Do("click ButtonSetting", "click ButtonRate", "click ButtonLeaderBoard", "click ButtonLeaderBoard");
                Assert.False(Shown("ButtonStory"));
                Assert.False(Shown("ButtonEndless"));
                game.Do("click ButtonStory", "wait 1");
                Assert.Equal("Home", Scene);
                Assert.Contains("No button 'ButtonStory' on screen", game.Output);
                Assert.Contains("[url] open market://details?id=com.os.free.galaxy.shooter.alien.war.shooting.game", game.Output);
                Assert.Contains("[game services] init", game.Output);
                Assert.Contains("[game services] show leaderboard", game.Output);
                Assert.Contains("button_click_event screen_name_param=home button_name_param=Rate", FirebaseAnalytics.Events);
            }
        }

        /// <summary>
        /// The back key toggles the quit popup and sets the POPUPASKING state. Yes raises
        /// QuitRequested on the engine loop.
        /// </summary>
        [Fact]
        public void BackKeyTogglesTheQuitPopupAndYesQuits()
        {
            using (var game = new Game())
            {
                game.Do("back");
                Assert.True(Shown("PanelQuitGame"));
                Assert.Equal(SceneState.POPUPASKING, GalaxyAndroidBackButton.Instance.SceneState);
                game.Do("back");
                Assert.False(Shown("PanelQuitGame"));
                Assert.True(Shown("ButtonStory"));
                game.Do("back", "click ButtonYes");
                Assert.True(EngineLoop.QuitRequested);
            }
        }

        /// <summary>
        /// In a normal build five taps do nothing and the gem total stays 0. After restarting as a
        /// development build, four taps still do nothing. Five taps turn hack mode on with 500000
        /// gems, and five more turn it off.
        /// </summary>
        [Fact]
        public void FiveQuickTapsSwitchHackModeInADevelopmentBuildAndFourDoNot()
        {
            using (var game = new Game())
            {
                game.Do("tap", "tap", "tap", "tap", "tap", "wait 0.5");
                Assert.False(GameStatistics.Instance.hack);
                Assert.Equal(0, GameStatistics.Instance.GetTotalGem());

                Program.Start(null, development: true);
                game.Wait(1f);
                game.Do("tap", "tap", "tap", "tap", "wait 0.5");
                Assert.False(GameStatistics.Instance.hack);
                game.Do("tap", "tap", "tap", "tap", "tap", "wait 0.5");
                Assert.True(GameStatistics.Instance.hack);
                Assert.Equal(500000, GameStatistics.Instance.GetTotalGem());
                game.Do("tap", "tap", "tap", "tap", "tap", "wait 0.5");
                Assert.False(GameStatistics.Instance.hack);
            }
        }

        /// <summary>
        /// Story is still in Home at 0.3 s and in MapChoose with mode STORY by 0.6 s. A second Game
        /// in the same test shows that Endless reaches EndlessBoss with mode ENDLESS within 0.6 s.
        /// </summary>
        [Fact]
        public void StoryOpensTheMapAndEndlessTheEndlessLevel()
        {
            using (var game = new Game())
            {
                game.Do("click ButtonStory", "wait 0.3");
                Assert.Equal("Home", Scene);
                game.Do("wait 0.3");
                Assert.Equal(ModeState.STORY, GameStatistics.Instance.mode);
                Assert.Equal("MapChoose", Scene);
            }
            using (var game = new Game())
            {
                game.Do("click ButtonEndless", "wait 0.6");
                Assert.Equal(ModeState.ENDLESS, GameStatistics.Instance.mode);
                Assert.Equal("EndlessBoss", Scene);
            }
        }

        /// <summary>
        /// Saved mute flags of 1 silence the home music and the click sound, which a default game
        /// plays.
        /// </summary>
        [Fact]
        public void SavedSettingsMuteMusicAndSound()
        {
            using (var game = new Game(("MA_musicMute", 1), ("MA_sfxMute", 1)))
            {
                game.Do("click ButtonSetting");
                Assert.DoesNotContain("[sound] play HomeMusic", game.Output);
                Assert.DoesNotContain("[sound] play Button_Click", game.Output);
            }
            using (var game = new Game())
            {
                game.Do("click ButtonSetting");
                Assert.Contains("[sound] play HomeMusic", game.Output);
                Assert.Contains("[sound] play Button_Click", game.Output);
            }
        }

        [Fact]
        public void GoingBackToTheAppReportsAnActivation()
        {
            using (var game = new Game())
            {
                // Splitting on the line gives one more part than it has occurrences, so comparing
                // the counts shows that backgrounding logs nothing and that returning logs one
                // activation.
                int before = game.Output.Split("[facebook] activate app").Length;
                game.Do("background");
                Assert.Equal(before, game.Output.Split("[facebook] activate app").Length);
                game.Do("foreground");
                Assert.Equal(before + 1, game.Output.Split("[facebook] activate app").Length);
                // A purchase is printed with its price, currency and package name.
                FacebookManager.Instance.LogBuyItem("packageship099", 0.99f, "USD");
                Assert.Contains("[facebook] purchase 0.99 USD mygame_packagename=packageship099", game.Output);
            }
        }
    }
}
