/*
 * Controls which gun the player fires and how many shot lines it uses. Init stops every gun and
 * starts from guns[0] with 1 line of 3 bullets. Entering Battle re-equips the current gun, and
 * victory stops it. Weapon items are matched by the digits in their names: a matching number
 * upgrades the current gun, and any other number switches guns. Normal upgrades add one line to
 * the shared currentWeaponInfo. A "Max" item instead applies maxInfo for a cooldown, and a counter
 * makes overlapping Max pickups end together with the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenveZa;
using UniRx;
using UnityEngine;
using System.Text.RegularExpressions;

public class GalaxyPlayerWeapon : MonoBehaviour
{
    private const string numberString = "0123456789";
    [SerializeField]
    private GalaxyWeapon[] guns;

    private GalaxyWeapon currentWeapon;

    private WeaponInfo currentWeaponInfo;
    private WeaponInfo maxInfo;
    private bool isMaxWeapon = false;
    private int maxLineCount;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        foreach (var weapon in guns)
        {
            weapon.StopShot();
        }

        // Starts with 1 shot line and 3 bullets per line.
        currentWeaponInfo = new WeaponInfo(1, 3, false);
        // The max state is 5 lines. isInMaxState stays false, so the cap comes from the line
        // count.
        maxInfo = new WeaponInfo(5, 3, false);
        // guns must hold at least one weapon.
        currentWeapon = guns[0];

        SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState
            .Where(x => x == GameState.Battle)
            .Subscribe(state => { EquipWeapon(currentWeapon); });

        SgkSingleton<GalaxyGameManager>.Instance.CurrentGameState
            .Where(x => x == GameState.EndAnimationVictory)
            .Subscribe(state => { currentWeapon.StopShot(); });
    }

    public void PickUpItem(string itemName)
    {
        if (SgkSingleton<GalaxyGameManager>.Instance.inBattle == false)
            return;

        // For example, "ChangeWeapon2" against a current gun named "Gun2" compares "2" with "2"
        // and upgrades.
        var itemNumber = GetNumberOfName(itemName);
        var weaponNumber = GetNumberOfName(currentWeapon.name);
        if (itemNumber == weaponNumber)
        {
            UpgradeWeapon(itemName);
        }
        else
        {
            foreach (var gun in guns)
            {
                // Matching uses substring search, so "1" also matches "Gun12", and the first gun
                // in array order wins. A name with no digits gives "", which every name contains,
                // so the first gun is picked.
                if (gun.name.Contains(itemNumber))
                {
                    SwitchWeapon(gun);
                    break;
                }
            }
        }
    }

    public void SwitchWeapon(GalaxyWeapon weapon)
    {
        if (currentWeapon != null)
        {
            currentWeapon.StopShot();
        }
        EquipWeapon(weapon);
        // The weapon is equipped again one Update frame later, repeating UpdateWeaponInfo and
        // StartShot.
        Observable.TimerFrame(1, FrameCountType.Update).Subscribe(_ =>
        {
            EquipWeapon(weapon);
        });
    }

    public void UpgradeWeapon(string itemName)
    {
        if (SgkSingleton<GalaxyGameManager>.Instance.inBattle == false)
            return;

        if (itemName.Contains("Max"))
        {
            // The coroutine runs up to its first yield right away, so maxInfo is already applied
            // before isMaxWeapon is set.
            StartCoroutine(CoroutinePlayMaxLine());
            isMaxWeapon = true;
            currentWeapon.StartShot();
        }
        else
        {
            // The line count has no limit here; the gun clamps it to its maxLine. Upgrades taken
            // during the max state are stored and show once it ends.
            currentWeaponInfo.shotLineCount += 1;
            if (isMaxWeapon == false)
            {
                currentWeapon.UpdateWeaponInfo(currentWeaponInfo);
                currentWeapon.StartShot();
            }
        }
    }
    IEnumerator CoroutinePlayMaxLine()
    {
        // Each Max pickup raises the counter, and only the coroutine that brings it back to zero
        // restores normal lines.
        maxLineCount++;
        currentWeapon.UpdateWeaponInfo(maxInfo);
        yield return new WaitForSeconds(SgkSingleton<GalaxyLevelConfig>.Instance.WeaponSMaxCoolDownTime);
        // A Max item picked up meanwhile keeps the max state until its own time is up.
        if (--maxLineCount > 0)
            yield break;
        isMaxWeapon = false;
        currentWeapon.UpdateWeaponInfo(currentWeaponInfo);
        currentWeapon.StartShot();
    }

    void EquipWeapon(GalaxyWeapon weapon)
    {
        // This applies currentWeaponInfo, not maxInfo, even while isMaxWeapon is set.
        currentWeapon = weapon;
        currentWeapon.UpdateWeaponInfo(currentWeaponInfo);
        currentWeapon.StartShot();
    }

    private string GetNumberOfName(string name)
    {
        // Returns the first run of digits; for example, "Gun_2_b3" gives "2", and a name with no
        // digits gives "".
        return Regex.Match(name, @"\d+").Value;
    }

}
