using DG.Tweening;
using EasyMobile;
using ZenveZa;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// Home menu controller: slides the title and buttons in, routes the device back button between the
/// home state and the quit popup, and starts story or endless mode after the mode buttons slide
/// out.
/// </summary>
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
    private float endPosOfText;
    /// <summary>
    /// Local Y the setting, rate and leaderboard buttons settle at; Start tweens them there with a
    /// 0.2 s stagger.
    /// </summary>
    private float endPosOfButtons = -870f;
    /// <summary>
    /// Left at 0, so both mode buttons slide to local X 0.
    /// </summary>
    private int endPosXButtonMode;
    /// <summary>
    /// EffectOut sends the story button to -1290 and the endless button to +1290, so they leave on
    /// opposite sides.
    /// </summary>
    private int startPosXButton = 1290;
    private string idToRate = "com.os.free.galaxy.shooter.alien.war.shooting.game";

    private void Start() {
        Application.targetFrameRate = 60;
        // Moves in world space, unlike the local-space moves below, so endPosOfText is a world X.
        this.textGalaxyTrans.DOMoveX(this.endPosOfText, 0.5f, false).SetEase<Tweener>(Ease.OutBack);
        this.settingButtonTrans.DOLocalMoveY(this.endPosOfButtons, this.duration, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.0f);
        this.rateButtonTrans.DOLocalMoveY(this.endPosOfButtons, this.duration, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.2f);
        this.leaderBoardButtonTrans.DOLocalMoveY(this.endPosOfButtons, this.duration, false).SetEase<Tweener>(Ease.OutBack).SetDelay<Tweener>(0.4f);
        this.buttonStoryTrans.DOLocalMoveX((float)this.endPosXButtonMode, this.durationButtonMode, false).SetEase<Tweener>(Ease.Linear).SetDelay<Tweener>(0.2f);
        this.buttonSurviralTrans.DOLocalMoveX((float)this.endPosXButtonMode, this.durationButtonMode, false).SetEase<Tweener>(Ease.Linear).SetDelay<Tweener>(0.4f);
        GalaxyAndroidBackButton.Instance.SetSceneState(SceneState.HOME);
        // Subscribes to a static event; OnDestroy must remove it, or a reloaded Home scene would
        // leave a handler on a destroyed object.
        GalaxyAndroidBackButton.PressBackButton += new Action(this.OnPressDeviceBackButton);
        GalaxyAndroidBackButton.Instance.isAvailableClickBack = true;
        // Hack mode is for development builds only; a player's build never listens for the taps.
        if (!Debug.isDebugBuild)
            return;
        // Stream of frames that had a primary tap or click, checked once per Update.
        UniRx.IObservable<Unit> source = this.UpdateAsObservable().Where<Unit>((Func<Unit, bool>)(_ => Input.GetMouseButtonDown(0)));
        // Groups taps until 300 ms pass with no new tap, then keeps only bursts of 5 or more; five
        // quick taps fire once, and four or fewer are dropped.
        UniRx.IObservable<IList<Unit>> observable = source.Buffer<Unit, Unit>(source.Throttle<Unit>(TimeSpan.FromMilliseconds(300.0))).Where<IList<Unit>>((Func<IList<Unit>, bool>)(xs => xs.Count >= 5));
        // Each burst flips the test flag, so a second burst switches it back off.
        Action<IList<Unit>> onNext = (Action<IList<Unit>>)(xs => {
            GameStatistics.Instance.hack = !GameStatistics.Instance.hack;
            Debug.Log((object)GameStatistics.Instance.hack);
            if (GameStatistics.Instance.hack) {
                MonoBehaviour.print((object)"You are in hack mode now! Be careful with your power!");
                // Writes a fixed coin amount only when switching on; switching off leaves the
                // coins as they are.
                SaveInfoController.Instance.SaveGameInfoWithInteger("GALAXY_SHOOTER_COINS", 500000);
            }
            else
                MonoBehaviour.print((object)"You are back to normal mode! Good guy!");
        });
        // AddTo ties the subscription to this component, so it ends when the object is destroyed.
        observable.Subscribe<IList<Unit>>(onNext).AddTo((Component)this);
    }

    public void ClickLeaderBoard() {
        GalaxySoundManager.Instance.PlaySound(SoundType.Button_Click);
        // The first tap before services are ready only starts initialisation; the user has to tap
        // again to open the board.
        if (GameServiceManager.IsInitialized())
            GameServiceManager.ShowLeaderboardUI();
        else
            GameServiceManager.Init();
        FirebaseLogger.LogButtonClick("home", "LeaderBoard");
    }

    public void ClickSetting() {
        GalaxySoundManager.Instance.PlaySound(SoundType.Button_Click);
        ((Component)this.buttonStoryTrans).gameObject.SetActive(false);
        ((Component)this.buttonSurviralTrans).gameObject.SetActive(false);
        FirebaseLogger.LogButtonClick("home", "Setting");
    }

    public void ClickRate() {
        GalaxySoundManager.Instance.PlaySound(SoundType.Button_Click);
        // A market: link works only where a store app handles that scheme.
        Application.OpenURL("market://details?id=" + this.idToRate);
        FirebaseLogger.LogButtonClick("home", "Rate");
    }

    private void OnDestroy() {
        GalaxyAndroidBackButton.PressBackButton -= new Action(this.OnPressDeviceBackButton);
    }

    private void ShowPopUpAskingQuitGame() {
        // The state is set before showing the panel, so the next back press closes the popup
        // instead of opening it again.
        GalaxyAndroidBackButton.Instance.SetSceneState(SceneState.POPUPASKING);
        this.panelPopUpQuitGame.SetActive(true);
        ((Component)this.buttonStoryTrans).gameObject.SetActive(false);
        ((Component)this.buttonSurviralTrans).gameObject.SetActive(false);
    }

    public void HidePopUpQuitGame() {
        GalaxyAndroidBackButton.Instance.SetSceneState(SceneState.HOME);
        this.panelPopUpQuitGame.SetActive(false);
        ((Component)this.buttonStoryTrans).gameObject.SetActive(true);
        ((Component)this.buttonSurviralTrans).gameObject.SetActive(true);
    }

    public void ClickButtonNoOnPopUpQuitGame() {
        this.HidePopUpQuitGame();
        FirebaseLogger.LogButtonClick("PopUpQuitGame", "No");
    }

    /// <summary>
    /// Back press toggles between home and the quit popup; in any other scene state it does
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
        // Slide-out takes 0.2 s plus up to 0.2 s delay, so the 0.5 s wait before loading lets it
        // finish.
        this.EffectOut();
        this.StartCoroutine(this.CoroutineLoadLevelMapChoose());
    }

    private IEnumerator CoroutineLoadLevelMapChoose() {
        yield return (object)new WaitForSeconds(0.5f);
        this.sceneLoader.LoadLevel("MapChoose");
    }

    /// <summary>
    /// The mode is set before loading, so the loaded scene sees ENDLESS.
    /// </summary>
    public void ClickSurviral() {
        GameStatistics.Instance.mode = ModeState.ENDLESS;
        this.EffectOut();
        this.StartCoroutine(this.CoroutineLoadLevelSurviral());
    }

    private IEnumerator CoroutineLoadLevelSurviral() {
        yield return (object)new WaitForSeconds(0.5f);
        this.sceneLoader.LoadLevel("EndlessBoss");
    }

    private void EffectOut() {
        this.buttonStoryTrans.DOLocalMoveX((float)-this.startPosXButton, this.durationButtonMode, false).SetEase<Tweener>(Ease.Linear).SetDelay<Tweener>(0.0f);
        this.buttonSurviralTrans.DOLocalMoveX((float)this.startPosXButton, this.durationButtonMode, false).SetEase<Tweener>(Ease.Linear).SetDelay<Tweener>(0.2f);
    }
}
