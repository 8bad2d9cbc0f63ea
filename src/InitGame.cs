using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// Boot scene: sets up DOTween, then loads Home after a short logo pause.
/// </summary>
public class InitGame : MonoBehaviour {
    [SerializeField]
    private GameObject logo;
    private bool isFirstTimeUserSession;

    private void Awake() {
        // With no arguments DOTween keeps its default settings; this runs in Awake so it happens
        // before any tween is created.
        DOTween.Init();
    }

    private void Start() {
        this.StartCoroutine(this.LoadHomeScene());
    }

    private IEnumerator LoadHomeScene() {
        yield return new WaitForSeconds(0.3f);
        // The logo is hidden before loading so it does not stay on screen during the load.
        this.logo.SetActive(false);
        bl_SceneLoaderUtils.GetLoader.LoadLevel("Home");
    }
}
