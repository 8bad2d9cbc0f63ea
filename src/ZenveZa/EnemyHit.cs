/*
 * Routes an enemy's 2D trigger contacts by tag: DeadZone kills the linked BaseEnemy, and
 * PlayerBullet applies the bullet's power as damage and then calls the bullet's Explosion. Other
 * tags are ignored.
 */
using PathologicalGames;
using UnityEngine;

namespace ZenveZa
{
    public class EnemyHit : MonoBehaviour
    {
        public BaseEnemy m_BaseEnemy;
        protected virtual void OnTriggerEnter2D(Collider2D col)
        {
            switch (col.tag)
            {
                case "DeadZone":
                    {
                        m_BaseEnemy.Die(EnemyKilledBy.DeadZone);
                    }
                    break;
                case "PlayerBullet":
                    {
                        SgkBullet bullet = col.GetComponent<SgkBullet>();
                        m_BaseEnemy.OnTakeDamage(bullet.power);
                        bullet.Explosion();
                    }
                    break;
            }

        }

    }
}
