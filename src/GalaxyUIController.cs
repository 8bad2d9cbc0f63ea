/*
 * Drives the in-battle HUD and the end-of-battle panels. Start loads the bomb and shield charges
 * from saved game info. It also seeds a reactive gem value from the stored gem total and keeps the
 * gem label, a punch animation and GameStatistics.totalGemCountingInALevel in step with it, with
 * an update each time the player gains a star. Each item button spends one saved charge and writes
 * the new count back at once, so the stored value and the label move together. The pause panel
 * opens from the UI button, from the device back button in the MAINGAME scene state, or when the
 * app is paused mid-battle; the other public methods only switch panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ZenveZa;
using QuickAccess = ZenveZa.QuickAccess;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class GalaxyUIController : SgkSingleton<GalaxyUIController>
{
	[SerializeField] private Text bigBombCounterTxt;
	[SerializeField] private Text shieldCounterTxt;
	[SerializeField] private Text gemCounterTxt;

	[SerializeField] private GameObject bigBombExplosion;
	[SerializeField] private GameObject victoryEffect;
	
	[SerializeField] private GameObject panelVictory;
	[SerializeField] private GameObject panelLose;
	[SerializeField] private GameObject panelMainGameUI;
	[SerializeField] private GameObject panelShowVideo;
	[SerializeField] private GameObject panelPause;

	[SerializeField] private Text scoreInEndless;
	[SerializeField] private GameObject panelEndless;
	[SerializeField] private GameObject panelEndlessScore;
	
	[SerializeField] private PlayFabController playFabController;
	
	private ReactiveProperty<int> gemInCurrentLevel;

	private bool isTextInAnim;
	
	private int bigBombCounter;
	private int shieldCounter;
	
	private void Start()
	{
		// The gem display starts from the stored total; the star handler below later sets it to
		// that total plus the stars collected in this battle.
		gemInCurrentLevel = new ReactiveProperty<int>(PersistentSingleton<GameStatistics>.Instance.GetTotalGem());

		bigBombCounter = PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("UltimateItemCount");
		shieldCounter = PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("ProtectedItemCount");

		UpdateUIText(bigBombCounterTxt, bigBombCounter.ToString());
		UpdateUIText(shieldCounterTxt, shieldCounter.ToString());

		// A UniRx ReactiveProperty hands its current value to a new subscriber, so this also runs
		// once during Start. Each value is written to GameStatistics before the label changes.
		gemInCurrentLevel.DistinctUntilChanged().Subscribe(x =>
        {
	        PersistentSingleton<GameStatistics>.Instance.totalGemCountingInALevel = gemInCurrentLevel.Value;

	        UpdateUIText(gemCounterTxt, x.ToString());
	        if (isTextInAnim)
	        {
		        return;
	        }
	        // Only one punch runs at a time: a value that arrives mid-animation still updates the
	        // text but skips the scale punch, so quick pickups don't start overlapping tweens on
	        // the same transform.
	        isTextInAnim = true;
	        
	        gemCounterTxt.transform.DOPunchScale(Vector3.one * 0.3f, 0.2f, 10, 1).OnComplete(() =>
	        {
		        isTextInAnim = false;
	        });
        }).AddTo(this);

		// Reacts only to EndAnimationVictory, 0.1 seconds after that state is pushed, and spawns
		// the victory effect at (0, 2, 0).
		SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState.Where(x => x == GameState.EndAnimationVictory)
			.Delay(TimeSpan.FromSeconds(0.1f))
			.Subscribe(state =>
		{
			Fu.SpawnExplosion(victoryEffect, new Vector3(0f, 2.0f, 0f), Quaternion.identity);
		});

		// The handler ignores its argument and reads the player's current Star count: a stored
		// total of 120 with Star at 3 sets the value to 123.
		QuickAccess.Player.State.onAddStar += (star => { gemInCurrentLevel.Value = PersistentSingleton<GameStatistics>.Instance.GetTotalGem() + QuickAccess.Player.State.Star; });

		PersistentSingleton<GalaxyAndroidBackButton>.Instance.SetSceneState(SceneState.MAINGAME);
		GalaxyAndroidBackButton.PressBackButton += OnPressDeviceBackButton;
	}

	private void OnDestroy()
	{
		// The event is static: a handler left on a destroyed controller would outlive the scene.
		GalaxyAndroidBackButton.PressBackButton -= OnPressDeviceBackButton;
	}

	private void OnPressDeviceBackButton()
	{
		// In any other scene state a back press does nothing here.
		if (PersistentSingleton<GalaxyAndroidBackButton>.Instance.SceneState == SceneState.MAINGAME)
		{
			ClickPause(); 
		}
	}

	private void UpdateUIText(Text text, string value)
	{
		text.text = value;
	}

	public void ClickButtonBigBomb()
	{
		if (bigBombCounter == 0)
		{
				return;
		}
		Fu.SpawnExplosion(bigBombExplosion, new Vector2(3.5f,5f),  Quaternion.identity);
		Fu.SpawnExplosion(bigBombExplosion, new Vector2(0f,1f),  Quaternion.identity);
		Fu.SpawnExplosion(bigBombExplosion, new Vector2(-3.5f,5f),  Quaternion.identity);
		
		PersistentSingleton<GalaxySoundManager>.Instance.PlaySound(SoundType.BigBomb);
		
		// ToList takes a snapshot of aliveEnemy first, because a hit that kills runs Die, which
		// removes that enemy from the same collection in the middle of the loop.
		LevelManager.aliveEnemy.ToList().ForEach(e=>e.OnTakeDamage(-1));
		bigBombCounter--;
		
		// Saved at once under the key Start reads, so a spent charge stays spent when the scene
		// loads again.
		PersistentSingleton<SaveInfoController>.Instance.SaveGameInfoWithInteger("UltimateItemCount", bigBombCounter);
		UpdateUIText(bigBombCounterTxt, bigBombCounter.ToString());
		
		FirebaseLogger.LogButtonClick("main_game", "BigBomb");
	}

	public void ClickButtonShield()
	{
		if (shieldCounter == 0)
		{
			return;
		}
		QuickAccess.Player.State.SetShieldActive(8f);
		
		shieldCounter--;
		PersistentSingleton<SaveInfoController>.Instance.SaveGameInfoWithInteger("ProtectedItemCount", shieldCounter);
		UpdateUIText(shieldCounterTxt, shieldCounter.ToString());
		
		FirebaseLogger.LogButtonClick("main_game", "ActiveShield");
	}

	public void ClickPause()
	{
		if (panelPause == null)
		{
			Debug.Log("Panel Pause Null");
		}

		panelPause.SetActive(true);

		FirebaseLogger.LogButtonClick("main_game", "Pause");
	}

	public void OnApplicationPause(bool pause)
	{
		// Only an active battle is interrupted; resuming (pause false) leaves the panel as it is.
		if (!SgkSingleton<GalaxyGameManager>.Instance.inBattle)
		{
			return;
		}
		if (pause)
		{
			panelPause.SetActive(true);
		}
	}

	/// <summary>
	/// Victory and defeat each swap the in-battle HUD for their result panel.
	/// </summary>
	public void OnVictory()
	{
		panelVictory.SetActive(true);
		panelMainGameUI.SetActive(false);
	}

	public void OnLose()
	{
		panelLose.SetActive(true);
		panelMainGameUI.SetActive(false);
	}

	public void OnShowVideo()
	{
		panelShowVideo.SetActive(true);
	}

	public void OnFinishEndless()
	{
		// After a PlayFab login the score goes through playFabController.UpdateScore; otherwise
		// the local score panel appears after the 0.5-second wait in CoroutineShowScore.
		if (PersistentSingleton<GameStatistics>.Instance.isLoginPlayfab)
		{
			playFabController.UpdateScore();
		}
		else
		{
			StartCoroutine(CoroutineShowScore());
		}
	}

	private IEnumerator CoroutineShowScore()
	{
		yield return new WaitForSeconds(0.5f);
		panelEndlessScore.SetActive(true);
	}

	public void ShowLeaderBoard()
	{
		panelEndless.SetActive(true);
	}
}
