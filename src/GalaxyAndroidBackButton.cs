using System;
using UnityEngine;

public enum SceneState
{
    HOME,
    POPUPASKING,
    MAINGAME,
    PAUSE,
    UPGRADE
}

/// <summary>
/// Turns the device back key into PressBackButton; each subscriber decides by SceneState what it
/// does.
/// </summary>
public class GalaxyAndroidBackButton : PersistentSingleton<GalaxyAndroidBackButton>
{
    public static event Action PressBackButton;

    public bool isAvailableClickBack;

    public SceneState SceneState { get; private set; }

    public void SetSceneState(SceneState sceneState)
    {
        SceneState = sceneState;
    }

    private void Update()
    {
        if (isAvailableClickBack && Input.GetKeyDown(KeyCode.Escape) && PressBackButton != null)
        {
            PressBackButton();
        }
    }
}
