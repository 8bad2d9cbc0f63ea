/*
 * Sets up the player's movement from saved settings and runs the player's side of victory and item
 * pickups. Start reads the saved move mode and sensitivity into the controller. It also hooks the
 * victory state: after a one-second delay it locks movement, widens the pickup collider and plays
 * a fly-out. When the level manager reports Win, the game switches to EndAnimationVictory unless
 * it is already in a game-over state. Items touching the pickup collider are applied and
 * despawned. PickUpItem then sorts them by name into gems or weapon changes. The shield runs on a
 * single timer that each new activation replaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using ZenveZa;
using ZenveZa.QuickAccess;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class GalaxyPlayerState : APlayerState
{
    [SerializeField]
    private CircleCollider2D itemCheck;
    [SerializeField]
    private GameObject shield;
    [SerializeField]
    private GalaxyPlayerHP playerHP;

    private GalaxyPlayerWeapon playerWeapon;
    SgkPlayerController playerController;

    IDisposable shieldDis;

    /// <summary>
    /// Speed is base_speed + Sensivity × step_speed; for example, a sensitivity of 2 gives 100 + 2
    /// × 50 = 200.
    /// </summary>
    float base_speed = 100;
    float step_speed = 50;
    void Start()
    {
        playerWeapon = GetComponent<GalaxyPlayerWeapon>();
        playerController = GetComponent<SgkPlayerController>();
        // A saved touch_type_relative of 1 selects Relative movement, and any other value selects
        // Touch.
        playerController.moveMode = CheckMoveMode(PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("touch_type_relative"));
        int sensi = PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("Sensivity");
        playerController.speed = base_speed + sensi * step_speed;

        // Victory handling waits one second after EndAnimationVictory before it locks movement and
        // starts the fly-out.
        SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState
            .Where(x => x == GameState.EndAnimationVictory)
            .Delay(TimeSpan.FromSeconds(1))
            .Subscribe(state =>
            {
                playerController.LockMove = true;
                CollectAllGem();
                StartCoroutine(MoveWhenVictory());
            });

        // Whatever item the item collider touches is picked up and leaves the screen.
        itemCheck.OnTriggerEnter2DAsObservable().Subscribe(c =>
        {
            var item = c.GetComponent<SgkItem>();
            if (item != null)
            {
                item.OnItemHitPlayer();
                item.Despawn();
            }
        });

        SgkSingleton<LevelManagerCore>.Instance.OnGameStateChange += x => { 
            // A Win that arrives after the game has reached EndAnimationGameOver or GameOver does
            // not turn into a victory.
            if(x == GameStateType.Win && SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState.Value != GameState.EndAnimationGameOver && SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState.Value != GameState.GameOver)
            {
                SgkSingleton<GalaxyGameManager>.Instance.SetGameState(GameState.EndAnimationVictory);
            }
        };
    }

    MoveMode CheckMoveMode(int move)
    {
        if(move == 1)
        {
            return MoveMode.Relative;
        }
        else
        {
            return MoveMode.Touch;
        }
    }

    public override void PickUpItem(SgkItem item)
    {
        // The base handling runs first, then the name-specific effects below.
        base.PickUpItem(item);

        // Name checks are case-sensitive and run in order. A name containing both "gem" and
        // "ChangeWeapon" counts only as a gem.
        if (item.name.Contains("Item"))
        {
            if (item.name.Contains("gem"))
            {
                AddGemValue(item.value);
            }

            else if (item.name.Contains("ChangeWeapon"))
            {
                playerWeapon.PickUpItem(item.name);
            }

            else if (item.name.Contains("UpgradeWeapon"))
            {
                playerWeapon.UpgradeWeapon(item.name);
            }

            else if (item.name.Contains("Star"))
            {
            }
        }
    }

    private void CollectAllGem()
    {
        // A radius of 15 lets the item collider reach items far from the player, so they are
        // picked up during the victory sequence.
        itemCheck.radius = 15;
    }

    void AddGemValue(int value)
    {
        // Gems add their value to the inherited Star counter.
        Star += value;
    }

    public override void SetShieldActive(float activeTime = 8)
    {
        // The visual shield and HP immunity switch on together. The timer switches both off after
        // GalaxyLevelConfig.ShieldActiveTime.
        shield.SetActive(true);
        playerHP.ActiveShield();
        // The previous timer is disposed, so a second pickup restarts the countdown and an older
        // timer cannot switch off the new shield early.
        if (shieldDis != null)
        {
            shieldDis.Dispose();
        }
        shieldDis = this.Delay(SgkSingleton<GalaxyLevelConfig>.Instance.ShieldActiveTime, () =>
        {
            shield.SetActive(false);
            playerHP.InactiveShield();
        });
    }

    /// <summary>
    /// Waits 0.5 s, glides to the origin in 0.5 s, then rises to y = 10 in 0.3 s before the game
    /// switches to Victory. That is 1.3 s after it starts, plus the one-second delay before it.
    /// </summary>
    private IEnumerator MoveWhenVictory()
    {
        yield return new WaitForSeconds(.5f);
        transform.DOMove(Vector3.zero, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
            transform.DOMoveY(10, 0.3f).SetEase(Ease.InQuart).OnComplete(() => {
                SgkSingleton<GalaxyGameManager>.Instance.SetGameState(GameState.Victory);
            });
        });
    }

}
