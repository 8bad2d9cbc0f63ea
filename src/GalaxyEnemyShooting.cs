/*
 * Keeps the patterns that InitEnemyGunInfo passes in, which must run first since Update reads
 * them, and once per coolDown fires one of them through the UbhNwayShot.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemy's gun: every cool-down it fires one of its bullet patterns, picked at random.
/// </summary>
public class GalaxyEnemyShooting : MonoBehaviour
{
    private const float downAngle = 180f;

    [SerializeField]
    private UbhNwayShot shot;

    private List<BulletInfo> bulletInfos;
    private int[] randomBulletIndex;
    private float coolDown;
    private float nextShotTime;

    public void InitEnemyGunInfo(List<BulletInfo> bulletInfoList, int[] randomBulletIndex, float coolDown)
    {
        bulletInfos = bulletInfoList;
        this.randomBulletIndex = randomBulletIndex;
        this.coolDown = coolDown;
        nextShotTime = Time.time + coolDown;
    }

    void Update()
    {
        if (Time.time < nextShotTime)
            return;
        nextShotTime = Time.time + coolDown;
        // A uniformly chosen entry of randomBulletIndex picks the pattern, so [0, 0, 1] fires
        // pattern 0 two times in three.
        BulletInfo info = bulletInfos[randomBulletIndex[Random.Range(0, randomBulletIndex.Length)]];
        shot.m_bulletNum = info.bulletNumber;
        shot.m_wayNum = info.bulletNumber;
        shot.m_bulletSpeed = info.bulletSpeed;
        shot.m_centerAngle = downAngle;
        // The pattern's angle is split into bulletNumber - 1 gaps, so 5 bullets over 60 degrees
        // lie 15 apart.
        shot.m_betweenAngle = info.bulletNumber > 1 ? info.bulletAngle / (info.bulletNumber - 1) : 0f;
        shot.Shot();
    }
}
