/*
 * Drives the home menu: on start it tweens the title, three small buttons and two mode buttons
 * into place, hooks the device back button, and in development builds listens for a five-tap burst
 * that toggles a cheat flag. The back-button handler and the quit-popup methods share the scene
 * state kept by GalaxyAndroidBackButton. They flip it between HOME and POPUPASKING, so one back
 * press opens the popup and the next closes it. Choosing a mode writes it to GameStatistics,
 * slides the mode buttons out, and loads the next scene after 0.5 s so the exit tween can finish.
 */
using DG.Tweening;
using EasyMobile;
using ZenveZa;
using System;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class HomeSceneController : MonoBehaviour {
    [SerializeField]
    private RectTransform textGalaxyTrans;
    [SerializeField]
    private RectTransform settingButtonTrans;
    [SerializeField]
    private RectTransform rateButtonTrans;
    [SerializeField]
    private Transform buttonStoryTrans;
    [SerializeField]
    private Transform buttonSurviralTrans;
    [SerializeField]
    private RectTransform leaderBoardButtonTrans;
    [SerializeField]
    private bl_SceneLoader sceneLoader;
    [SerializeField]
    private GameObject panelPopUpQuitGame;
    private float duration = 0.5f;
    private float durationButtonMode = 0.2f;
    /// <summary>
    /// Defaults to 0 and is used with DOMoveX, a world-space move, unlike the local-space moves of
    /// the buttons.
    /// </summary>
    private float endPosOfText;
    /// <summary>
    /// Local Y at which the settings, rate and leaderboard buttons come to rest.
    /// </summary>
    private float endPosOfButtons = -870f;
    /// <summary>
    /// Defaults to 0, so both mode buttons slide to local X 0 on start.
    /// </summary>
    private int endPosXButtonMode;
    /// <summary>
    /// EffectOut sends Story to -1290 and Survival to +1290, so they leave on opposite sides.
    /// </summary>
    private int startPosXButton = 1290;
    private string idToRate = "com.os.free.galaxy.shooter.alien.war.shooting.game";

    private void Start() {
        Application.targetFrameRate = 60;
        this.textGalaxyTrans.DOMoveX(this.endPosOfText, 0.5f).SetEase(Ease.OutBack);
        // Delays of 0, 0.2 and 0.4 s stagger the three buttons so they arrive one after another;
        // OutBack overshoots slightly, then settles.
        this.settingButtonTrans.DOLocalMoveY(this.endPosOfButtons, this.duration).SetEase(Ease.OutBack).SetDelay(0.0f);
        this.rateButtonTrans.DOLocalMoveY(this.endPosOfButtons, this.duration).SetEase(Ease.OutBack).SetDelay(0.2f);
        this.leaderBoardButtonTrans.DOLocalMoveY(this.endPosOfButtons, this.duration).SetEase(Ease.OutBack).SetDelay(0.4f);
        this.buttonStoryTrans.DOLocalMoveX(this.endPosXButtonMode, this.durationButtonMode).SetEase(Ease.Linear).SetDelay(0.2f);
        this.buttonSurviralTrans.DOLocalMoveX(this.endPosXButtonMode, this.durationButtonMode).SetEase(Ease.Linear).SetDelay(0.4f);
        GalaxyAndroidBackButton.Instance.SetSceneState(SceneState.HOME);
        // The handler is removed in OnDestroy; without that, the static event would keep calling
        // into a destroyed controller.
        GalaxyAndroidBackButton.PressBackButton += this.OnPressDeviceBackButton;
        GalaxyAndroidBackButton.Instance.isAvailableClickBack = true;
        // Hack mode is for development builds only; a player's build never listens for the taps.
        if (!Debug.isDebugBuild)
            return;
        UniRx.IObservable<Unit> source = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonDown(0));
        // Groups taps until 300 ms pass with no new tap, then keeps only bursts of 5 or more; five
        // quick taps fire once, and four or fewer are dropped. AddTo ties the subscription to this
        // component, so it ends when the object is destroyed.
        source.Buffer(source.Throttle(TimeSpan.FromMilliseconds(300.0))).Where(xs => xs.Count >= 5).Subscribe(xs => {
            GameStatistics.Instance.hack = !GameStatistics.Instance.hack;
            Debug.Log(GameStatistics.Instance.hack);
            if (GameStatistics.Instance.hack) {
                print("You are in hack mode now! Be careful with your power!");
                SaveInfoController.Instance.SaveGameInfoWithInteger("GALAXY_SHOOTER_COINS", 500000);
            }
            else
                print("You are back to normal mode! Good guy!");
        }).AddTo(this);
    }

    public void ClickLeaderBoard() {
        GalaxySoundManager.Instance.PlaySound(SoundType.Button_Click);
        // When the service is not yet initialized, the first tap only starts initialization and
        // the player must tap again to see the board.
        if (GameServiceManager.IsInitialized())
            GameServiceManager.ShowLeaderboardUI();
        else
            GameServiceManager.Init();
        FirebaseLogger.LogButtonClick("home", "LeaderBoard");
    }

    public void ClickSetting() {
        GalaxySoundManager.Instance.PlaySound(SoundType.Button_Click);
        // Only HidePopUpQuitGame in this class turns the mode buttons back on.
        this.buttonStoryTrans.gameObject.SetActive(false);
        this.buttonSurviralTrans.gameObject.SetActive(false);
        FirebaseLogger.LogButtonClick("home", "Setting");
    }

    public void ClickRate() {
        GalaxySoundManager.Instance.PlaySound(SoundType.Button_Click);
        Application.OpenURL("market://details?id=" + this.idToRate);
        FirebaseLogger.LogButtonClick("home", "Rate");
    }

    private void OnDestroy() {
        GalaxyAndroidBackButton.PressBackButton -= this.OnPressDeviceBackButton;
    }

    private void ShowPopUpAskingQuitGame() {
        GalaxyAndroidBackButton.Instance.SetSceneState(SceneState.POPUPASKING);
        this.panelPopUpQuitGame.SetActive(true);
        this.buttonStoryTrans.gameObject.SetActive(false);
        this.buttonSurviralTrans.gameObject.SetActive(false);
    }

    public void HidePopUpQuitGame() {
        GalaxyAndroidBackButton.Instance.SetSceneState(SceneState.HOME);
        this.panelPopUpQuitGame.SetActive(false);
        this.buttonStoryTrans.gameObject.SetActive(true);
        this.buttonSurviralTrans.gameObject.SetActive(true);
    }

    public void ClickButtonNoOnPopUpQuitGame() {
        this.HidePopUpQuitGame();
        FirebaseLogger.LogButtonClick("PopUpQuitGame", "No");
    }

    /// <summary>
    /// A back press in HOME opens the popup, in POPUPASKING closes it, and in any other state does
    /// nothing.
    /// </summary>
    private void OnPressDeviceBackButton() {
        if (GalaxyAndroidBackButton.Instance.SceneState == SceneState.HOME)
            this.ShowPopUpAskingQuitGame();
        else {
            if (GalaxyAndroidBackButton.Instance.SceneState != SceneState.POPUPASKING)
                return;
            this.HidePopUpQuitGame();
        }
    }

    public void QuitGame() {
        FirebaseLogger.LogButtonClick("PopUpQuitGame", "Yes");
        Application.Quit();
    }

    public void ClickStory() {
        GameStatistics.Instance.mode = ModeState.STORY;
        this.EffectOut();
        // EffectOut moves Story over 0.2 s and starts Survival 0.2 s later, ending at 0.4 s; the
        // 0.5 s wait lets both finish before the scene loads.
        this.StartCoroutine(this.CoroutineLoadLevelMapChoose());
    }

    private IEnumerator CoroutineLoadLevelMapChoose() {
        yield return new WaitForSeconds(0.5f);
        this.sceneLoader.LoadLevel("MapChoose");
    }

    public void ClickSurviral() {
        GameStatistics.Instance.mode = ModeState.ENDLESS;
        this.EffectOut();
        this.StartCoroutine(this.CoroutineLoadLevelSurviral());
    }

    private IEnumerator CoroutineLoadLevelSurviral() {
        yield return new WaitForSeconds(0.5f);
        this.sceneLoader.LoadLevel("EndlessBoss");
    }

    private void EffectOut() {
        this.buttonStoryTrans.DOLocalMoveX(-this.startPosXButton, this.durationButtonMode).SetEase(Ease.Linear).SetDelay(0.0f);
        this.buttonSurviralTrans.DOLocalMoveX(this.startPosXButton, this.durationButtonMode).SetEase(Ease.Linear).SetDelay(0.2f);
    }
}
