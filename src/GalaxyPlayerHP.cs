/*
 * Holds the player's HP in a reactive property, and every change is pushed to the HP progress bar.
 * Game-state subscriptions decide whether hits count: hits count only in Battle. Entering
 * EndAnimationGameOver plays the death effect and empties the bar. 2D triggers whose tag contains
 * "Enemy" spawn a hit explosion and pass their damage to OnHit. OnHit ignores the hit while hits
 * are off or during the grace window. When the damage would end the player, it picks either the
 * rewarded-video state or the game-over state, then subtracts the damage and opens a short grace
 * window. ActiveShield and InactiveShield write the same flag as the state subscriptions, so
 * whichever runs last decides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenveZa;
using ZenveZa.QuickAccess;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using DG.Tweening;

public class GalaxyPlayerHP : APlayerHealth
{
    ReactiveProperty<float> _currentHP = new ReactiveProperty<float>();
    /// <summary>
    /// Each read wraps _currentHP in a new read-only view, so it is best read once per
    /// subscription.
    /// </summary>
    public ReadOnlyReactiveProperty<float> CurrentHPrx
    {
        get { return _currentHP.ToReadOnlyReactiveProperty(); }
    }

    [SerializeField]
    float startingHP;
    public float StartingHP { get { return startingHP; } }

    [SerializeField]
    protected GameObject explosionPrefab;
    [SerializeField]
    protected GalaxyPlayerEffect playerEffect;
    [SerializeField]
    int damageWhenHitEnemy = 50;

    bool isPlayerCanBeHit = true;
    bool isPlayerInGraceWindow;
    [SerializeField]
    float timeToBeHitAgain = .5f;

    void Start()
    {
        // HP is seeded before the bar subscription, so the bar starts from startingHP.
        _currentHP.Value = startingHP;

        CurrentHPrx.Subscribe(x =>
        {
            // startingHP is passed as the bar's maximum; for example, 75 HP shows as 75 of 100.
            SgkSingleton<GalaxyPlayerUIHP>.Instance.thisProgressBar.SetValue(x, startingHP);
        });

        // Every state other than Battle, including victory and game-over animations, turns hits
        // off.
        SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState
            .Where(x => x != GameState.Battle)
            .Subscribe(state => { isPlayerCanBeHit = false; });

        SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState
            .Where(x => x == GameState.Battle)
            .Subscribe(state => { isPlayerCanBeHit = true; });

        // The non-Battle subscription above also fires for this state. This one hides the player
        // and sets HP to 0 so the bar reads empty.
        SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState
            .Where(x => x == GameState.EndAnimationGameOver)
            .Subscribe(state =>
            {
                playerEffect.DieEffect();
                _currentHP.Value = 0;
            });

        this.OnTriggerEnter2DAsObservable()
            .Subscribe(c =>
            {
                int damage = 0;

                // Any tag containing "Enemy" gets in. Tags other than the two cases below fall
                // through with damage 0, but they still spawn the explosion and call OnHit.
                if (c.tag.Contains("Enemy"))
                {
                    switch (c.tag)
                    {
                        case "Enemy":
                            // Body contact costs a fixed damageWhenHitEnemy and kills the enemy,
                            // credited to the player.
                            damage = damageWhenHitEnemy;
                            var enemy = c.GetComponent<BaseEnemy>();
                            if (enemy != null)
                            {
                                enemy.Die(EnemyKilledBy.Player);
                            }

                            break;

                        case "EnemyBullet":
                            var bullet = c.GetComponent<SgkBullet>();
                            damage = bullet.power;
                            var ubhBullet = c.GetComponent<UbhBullet>();

                            if (ubhBullet != null)
                            {
                                // Bullet-hell bullets go back to their pool instead of staying in
                                // the scene.
                                UbhObjectPool.instance.ReleaseBullet(ubhBullet, false);
                            }

                            break;
                    }
                    // The explosion spawns on every matching contact, even when OnHit then ignores
                    // the hit because of a shield or grace window.
                    Fu.SpawnExplosion(explosionPrefab, transform.position, Quaternion.identity);
                    OnHit(damage);
                }
            });

    }

    void OnHit(int damage)
    {
        if (!isPlayerCanBeHit || isPlayerInGraceWindow)
            return;

        SgkSingleton<GalaxyPlayerHitEffect>.Instance.PlayHitEffect();

        // The test uses HP before subtraction. For example, 40 HP and 50 damage gives -10 ≤ 0, so
        // the state changes, and HP is then set to -10.
        if (_currentHP.Value - damage <= 0)
        {
            // The revive video is offered only when the first-video flag is set, the mode is not
            // endless, and IronSource has a rewarded video ready.
            if(SgkSingleton<GalaxyGameManager>.Instance.isFirstShowVideo
                && PersistentSingleton<GameStatistics>.Instance.mode != ModeState.ENDLESS
                && IronSource.Agent.isRewardedVideoAvailable())
            {
                SgkSingleton<GalaxyGameManager>.Instance.SetGameState(GameState.ShowVideo);
            }
            else
            {
                SgkSingleton<GalaxyGameManager>.Instance.SetGameState(GameState.EndAnimationGameOver);
                PersistentSingleton<GalaxySoundManager>.Instance.PlaySound(SoundType.Player_Explosion);
            }
        }
        
        _currentHP.Value -= damage;

        // Unity cannot start a coroutine on an inactive object, so a hidden player gets no grace
        // window.
        if(gameObject.activeInHierarchy)
            StartCoroutine(CoroutinePlayerCanBeHit());
    }


    /// <summary>
    /// Blocks OnHit for timeToBeHitAgain seconds, 0.5 by default.
    /// </summary>
    IEnumerator CoroutinePlayerCanBeHit()
    {
        isPlayerInGraceWindow = true;
        yield return new WaitForSeconds(timeToBeHitAgain);
        isPlayerInGraceWindow = false;


    }

    public void ActiveShield()
    {
        isPlayerCanBeHit = false;
    }

    public void InactiveShield()
    {
        isPlayerCanBeHit = true;
    }
    /// <summary>
    /// Adds without clamping, so HP can rise above startingHP.
    /// </summary>
    void OnHeal(int heal)
    {
        _currentHP.Value += heal;
    }

    public override void Respawn()
    {
        // The getter always returns 1, so the bar refills from 1 up to startingHP over 0.1
        // seconds, whatever HP was before.
        DOTween.To(() => 1f, x => _currentHP.Value = x, startingHP, .1f);
    }
}
