/*
 * Pause menu that freezes the game while active. Enabling it stops scaled time, marks the
 * back-button state as PAUSE and listens for the device back button. Disabling it removes the
 * listener and returns the state to MAINGAME. Each button puts time back to normal, logs the click
 * and then resumes, restarts or goes home.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using DG.Tweening;

public class GalaxyPauseController : MonoBehaviour
{
    [SerializeField]
    private bl_SceneLoader sceneLoader;

    void OnEnable()
    {
        // A time scale of 0 freezes scaled time. Every exit below sets it back to 1 before
        // leaving.
        Time.timeScale = 0;
        PersistentSingleton<GalaxyAndroidBackButton>.Instance.SetSceneState(SceneState.PAUSE);
        // The handler is added on each enable and removed in OnDisable, so it is never attached
        // twice.
        GalaxyAndroidBackButton.PressBackButton += OnPressDeviceBackButton;
    }

    public void BackToMenu()
    {
        Time.timeScale = 1;
        FirebaseLogger.LogButtonClick("pause", "Menu");
        sceneLoader.LoadLevel("Home");
    }

    public void Resume()
    {
        Time.timeScale = 1;
        FirebaseLogger.LogButtonClick("pause", "Resume");
        gameObject.SetActive(false);
    }

    private void OnPressDeviceBackButton()
    {
        // The back button resumes only while the shared state is still PAUSE.
        if(PersistentSingleton<GalaxyAndroidBackButton>.Instance.SceneState == SceneState.PAUSE)
        Resume();
    }

    private void OnDisable()
    {
        GalaxyAndroidBackButton.PressBackButton -= OnPressDeviceBackButton;
        // Runs on any disable, including Resume hiding the panel, so the state always returns to
        // MAINGAME.
        PersistentSingleton<GalaxyAndroidBackButton>.Instance.SetSceneState(SceneState.MAINGAME);
    }

    public void Restart()
    {
        Time.timeScale = 1;
        FirebaseLogger.LogButtonClick("pause", "Restart");
        sceneLoader.LoadLevel(SceneManager.GetActiveScene().name);
    }
}
