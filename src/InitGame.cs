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
        // Null arguments keep DOTween's default settings; this runs in Awake so it happens before
        // any tween is created.
        DOTween.Init(new bool?(), new bool?(), new LogBehaviour?());
    }

    private void Start() {
        this.StartCoroutine(this.LoadHomeScene());
    }

    private IEnumerator LoadHomeScene() {
        yield return (object)new WaitForSeconds(0.3f);
        // The logo is hidden before loading so it does not stay on screen during the load.
        this.logo.SetActive(false);
        bl_SceneLoaderUtils.GetLoader.LoadLevel("Home");
    }
}
