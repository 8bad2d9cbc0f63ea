// Stand-in for the UniBulletHell package: a shot controller that fires its shots in turn while
// shooting, an N-way shot, straight-flying bullets and the pool they come from. Angles are in
// degrees: 0 is up, 180 is down.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UbhShotCtrl : MonoBehaviour
{
    [Serializable]
    public class ShotInfo
    {
        public UbhBaseShot m_shotObj;
        public float m_afterDelay = 0.25f;
    }

    public List<ShotInfo> m_shotList = new List<ShotInfo>();

    private int nextShot;
    private float nextShotTime;

    public bool shooting { get; private set; }

    public void StartShotRoutine()
    {
        if (shooting)
            return;
        shooting = true;
        nextShot = 0;
        nextShotTime = Time.time;
    }

    public void StopShotRoutine()
    {
        shooting = false;
    }

    private void Update()
    {
        // The shot list always wraps round here; UniBulletHell's controller has a loop setting,
        // without which the routine ends after the last shot.
        if (!shooting || m_shotList.Count == 0 || Time.time < nextShotTime)
            return;
        ShotInfo info = m_shotList[nextShot];
        nextShot = (nextShot + 1) % m_shotList.Count;
        nextShotTime = Time.time + info.m_afterDelay;
        info.m_shotObj.Shot();
    }
}

public abstract class UbhBaseShot : MonoBehaviour
{
    public GameObject m_bulletPrefab;
    public float m_bulletSpeed = 2f;
    public int m_bulletNum = 5;

    public abstract void Shot();

    protected void ShotBullet(Vector3 position, float speed, float angle)
    {
        if (m_bulletPrefab != null)
            UbhObjectPool.instance.GetBullet(m_bulletPrefab, position).Shot(speed, angle);
    }
}

/// <summary>Fires m_bulletNum bullets spread over m_wayNum lines, m_betweenAngle apart around m_centerAngle.</summary>
public class UbhNwayShot : UbhBaseShot
{
    public int m_wayNum = 5;
    public float m_centerAngle = 0f;
    public float m_betweenAngle = 10f;

    public override void Shot()
    {
        int ways = Math.Max(1, m_wayNum);
        for (int i = 0; i < m_bulletNum; i++)
        {
            int line = i % ways;
            float angle = m_centerAngle + (line - (ways - 1) / 2f) * m_betweenAngle;
            // Bullets that share a line leave one after another along it.
            Vector3 position = transform.position + UbhBullet.Direction(angle) * (0.3f * (i / ways));
            ShotBullet(position, m_bulletSpeed, angle);
        }
    }
}

public class UbhBullet : MonoBehaviour
{
    private Vector3 velocity;
    internal GameObject prefab;
    internal bool inUse;

    internal static Vector3 Direction(float angle)
    {
        return new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f);
    }

    public void Shot(float speed, float angle)
    {
        velocity = Direction(angle) * speed;
    }

    private void Update()
    {
        transform.position += velocity * Time.deltaTime;
        Vector3 p = transform.position;
        if (Mathf.Abs(p.x) > 8f || Mathf.Abs(p.y) > 12f)
            UbhObjectPool.instance.ReleaseBullet(this);
    }
}

public class UbhObjectPool : MonoBehaviour
{
    public static UbhObjectPool instance;

    private readonly List<UbhBullet> released = new List<UbhBullet>();

    private void Awake()
    {
        instance = this;
    }

    public UbhBullet GetBullet(GameObject prefab, Vector3 position)
    {
        UbhBullet bullet = released.Find(b => b != null && ReferenceEquals(b.prefab, prefab));
        if (bullet != null)
        {
            released.Remove(bullet);
            bullet.transform.position = position;
            bullet.gameObject.SetActive(true);
        }
        else
        {
            GameObject go = Instantiate(prefab, position, Quaternion.identity, transform);
            bullet = go.GetComponent<UbhBullet>() ?? go.AddComponent<UbhBullet>();
            bullet.prefab = prefab;
        }
        bullet.inUse = true;
        return bullet;
    }

    public void ReleaseBullet(UbhBullet bullet, bool destroy = false)
    {
        if (bullet == null || !bullet.inUse)
            return;
        bullet.inUse = false;
        bullet.gameObject.SetActive(false);
        released.Add(bullet);
    }
}
