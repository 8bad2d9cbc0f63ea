/*
 * Drives the endless-mode result screen. When shown, it slides each ranking row in with a
 * staggered tween. Its buttons go home, replay the current scene, or open a panel for editing the
 * user name, which swaps places with the leaderboard background.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GalaxyEndlessController : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] numberOrder;

    [SerializeField]
    private bl_SceneLoader sceneLoader;

    [SerializeField]
    private GameObject panelUpdateUserName;

    [SerializeField]
    private GameObject bgLeaderBoard;

    [SerializeField]
    private UnityEngine.UI.InputField userNameInput;

    [SerializeField]
    private PlayFabController playFabController;

    private float duration = 0.2f;

    private float delayNextNumberOrder = 0.2f;

    void OnEnable()
    {
        for (int i = 0; i < numberOrder.Length; i++)
        {
            // Row i waits i × 0.2 s before its 0.2 s slide to local x 0. For example, the third
            // row starts at 0.4 s and lands at 0.6 s.
            numberOrder[i].DOLocalMoveX(0f, duration).SetDelay(i * delayNextNumberOrder).SetEase(Ease.OutBack);
        }
    }

    public void ClickHome()
    {
        sceneLoader.LoadLevel("Home");
    }

    public void ClickReplay()
    {
        // Reloading the active scene by name restarts whichever level is currently open.
        sceneLoader.LoadLevel(SceneManager.GetActiveScene().name);
    }

    public void ClickEditUserName()
    {
        // The input is pre-filled with the saved "UserName" value each time the panel opens.
        userNameInput.text = PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithString("UserName");
        panelUpdateUserName.SetActive(true);
        bgLeaderBoard.SetActive(false);
    }

    public void ClickCancel()
    {
        panelUpdateUserName.SetActive(false);
        bgLeaderBoard.SetActive(true);
    }
    public void ClickUpdate()
    {
        // The typed text goes to PlayFabController, and then the panels swap back just as Cancel
        // does.
        playFabController.UpdateUserName(userNameInput.text);
        panelUpdateUserName.SetActive(false);
        bgLeaderBoard.SetActive(true);
    }
}
