// The start: App, the title on the device and in the editor, the network popup, the back key, Start.
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test starts a GameRun on the device path, in editor mode or offline, moves time forward
    /// with wait commands, and then checks App state or the text dump that a screen command
    /// returns. StartShown is the shared sign that the title is ready: a Scene_Title exists and its
    /// start button is active in the hierarchy. The offline tests go through the network popup's
    /// Retry, Ignore and Exit choices. The key tests check what Escape does on the title and on
    /// popups. Restart starts a new run that carries over what the previous run saved, such as the
    /// accepted terms.
    /// </summary>
    public class StartTests : GameTest
    {
        static bool StartShown()
        {
            Scene_Title title = GameRun.Find<Scene_Title>();
            // title is null once Start has unloaded the title scene; activeInHierarchy also counts
            // a hidden parent as not shown.
            return title != null && title.StartButton.gameObject.activeInHierarchy;
        }

        [Fact]
        public void DeviceStartSignsInConnectsLoadsAndShowsStart()
        {
            var run = new GameRun();
            // Eight seconds covers sign-in, store connection and loading; the other tests that
            // expect the title use the same wait.
            run.Do("wait 8");

            App app = run.App;
            Assert.IsType<TitlePage_Mobile>(app.CurrentPage);
            Assert.True(app.GameServiceMgr.IsConnected);
            Assert.True(app.InAppMgr.IsConnected);
            Assert.True(app.UserProperty.IsLoadProcessFinished);
            // Passed is the normal time check; choosing Ignore offline leaves Ignored instead, as
            // the offline test checks.
            Assert.Equal(eErrorTime.Passed, app.TimeErrorCode);
            Assert.Equal(eScene.Title, app.CurrentScene);
            Assert.False(app.LoadingCurtain.gameObject.activeSelf);
            Assert.False(app.Blocker.activeSelf);
            Assert.True(GameRun.Find<Scene_Title>().IntroAni.GetBool("StartIntro"));
            Assert.True(StartShown());
            Assert.Empty(run.Session.Errors);
        }

        [Fact]
        public void EditorStartTakesTheEditorTitle()
        {
            var run = new GameRun(editor: true);
            run.Do("wait 8");

            Assert.IsType<TitlePage_Unity>(run.App.CurrentPage);
            Assert.True(StartShown());
        }

        [Fact]
        public void OfflineIgnoreGoesOnToTheTitle()
        {
            var run = new GameRun(offline: true);
            string screen = run.Do("wait 3", "screen");

            Assert.Contains("MBttnText: Retry", screen);
            Assert.Contains("RBttnText: Ignore", screen);
            Assert.Contains("LBttnText: Exit", screen);
            Assert.False(StartShown());

            // The dump above shows that RButton carries the Ignore text.
            run.Do("click RButton", "wait 8");
            Assert.Equal(eErrorTime.Ignored, run.App.TimeErrorCode);
            Assert.True(StartShown());
        }

        [Fact]
        public void OfflineRetryWithTheNetworkBackGoesOn()
        {
            var run = new GameRun(offline: true);
            // Retrying while still offline only brings the same popup back.
            run.Do("wait 3", "click MButton", "wait 3");
            Assert.Contains("MBttnText: Retry", run.Do("screen"));
            Assert.False(StartShown());

            // The network is switched on before Retry, so this attempt connects and the start goes
            // on.
            run.Do("net on", "click MButton", "wait 8");
            Assert.True(run.App.InAppMgr.IsConnected);
            Assert.True(StartShown());
        }

        [Fact]
        public void BackKeyOnTheTitleAsksToQuitAndCancelReturns()
        {
            var run = new GameRun();
            run.Do("wait 8");

            string screen = run.Do("key Escape", "screen");
            Assert.Contains("Content: Do you want to quit the game?", screen);

            // On the quit popup RButton cancels and LButton quits, as the last step of this test
            // shows.
            screen = run.Do("click RButton", "screen");
            Assert.DoesNotContain("quit the game", screen);
            Assert.True(StartShown());
            Assert.False(run.Session.Quit);

            run.Do("key Escape", "click LButton");
            Assert.True(run.Session.Quit);
        }

        [Fact]
        public void BackKeyOnThePopupRunsItsBackAction()
        {
            var run = new GameRun(offline: true);
            run.Do("wait 3");

            string screen = run.Do("key Escape", "screen");
            Assert.Contains("Content: Do you want to quit the game?", screen);
            // The quit popup covers the network popup, and a second Escape brings the network
            // popup back.
            Assert.DoesNotContain("Retry", screen);

            Assert.Contains("MBttnText: Retry", run.Do("key Escape", "screen"));
        }

        [Fact]
        public void PressStartUnloadsTheTitleAndCreatesTheLobby()
        {
            var run = new GameRun();
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 2");

            Assert.Null(GameRun.Find<Scene_Title>());
            Assert.IsType<LobbyPage>(run.App.CurrentPage);
            Assert.Equal(eScene.Lobby, run.App.CurrentScene);
            Assert.NotNull(GameRun.Find<Scene_Lobby>());
        }

        [Fact]
        public void KoreanPlayersAcceptTheTermsBeforeTheTitle()
        {
            var run = new GameRun();
            // The language is set before Restart so that the new run starts with it.
            PhoneInfo.Language = eLang.KR;
            run = run.Restart();
            string screen = run.Do("wait 3", "screen");
            Assert.Contains("toggle CheckToggleA (off)", screen);
            Assert.DoesNotContain("button AgreeFinal", screen);
            Assert.False(StartShown());

            run.Do("key Escape");
            Assert.Contains("Content: Do you want to quit the game?", run.Do("screen"));
            // The second Escape closes the quit popup and leaves the terms screen showing.
            run.Do("key Escape");

            // AgreeFinal appears only once both toggles are on.
            run.Do("click CheckToggleA", "click CheckToggleB");
            Assert.Contains("button AgreeFinal", run.Do("screen"));
            run.Do("click AgreeFinal", "wait 8");
            Assert.True(StartShown());

            run = run.Restart();
            // After the terms are accepted, a restart no longer shows them.
            Assert.DoesNotContain("CheckToggleA", run.Do("wait 3", "screen"));
        }
    }
}
