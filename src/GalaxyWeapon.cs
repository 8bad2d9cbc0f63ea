/*
 * Base for player guns that start, stop and take WeaponInfo, capped at maxLine.
 */
using UnityEngine;

public abstract class GalaxyWeapon : MonoBehaviour
{
    public int maxLine = 5;
    public abstract void StartShot();
    public abstract void StopShot();
    public abstract void UpdateWeaponInfo(WeaponInfo weaponInfo);

}
