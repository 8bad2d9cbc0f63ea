/*
 * Drives a bullet-hell shot controller as a player gun. Awake takes the controller's first shot as
 * an n-way shot and adds the player's level to its base bullet speed. UpdateWeaponInfo sets the
 * number of ways, forcing maxLine when it is reached or in the max state, and publishes that
 * number to GalaxyLevelConfig.
 */
using UnityEngine;

public class UniBulletHellWeapon : GalaxyWeapon
{
    UbhShotCtrl controller;
    GalaxyShooterNwayShot gun;
    float base_bullet_speed;
    private void Awake()
    {
        controller = GetComponent<UbhShotCtrl>();
        gun = (GalaxyShooterNwayShot)controller.m_shotList[0].m_shotObj;
        base_bullet_speed = gun.m_bulletSpeed;
        gun.m_bulletSpeed = base_bullet_speed + ZenveZa.SgkSingleton<GalaxyLevelConfig>.Instance.PlayerCurrentLevel;
    }

    public override void StartShot()
    {
        controller.StartShotRoutine();
    }
    
    public override void UpdateWeaponInfo(WeaponInfo weaponInfo)
    {
        gun.m_wayNum = weaponInfo.shotLineCount;

        if(gun.m_wayNum >= maxLine || weaponInfo.isInMaxState)
        {
            gun.m_wayNum = maxLine;
        }

        ZenveZa.SgkSingleton<GalaxyLevelConfig>.Instance.CurrentPlayerWeaponLine = gun.m_wayNum;
        // The total bullet count is bullets per line times ways; for example, 3 × 2 = 6.
        gun.m_bulletNum = weaponInfo.bulletNum * gun.m_wayNum;
    }

    public override void StopShot()
    {
        controller.StopShotRoutine();
    }

}
