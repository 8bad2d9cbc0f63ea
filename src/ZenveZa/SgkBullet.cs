using UnityEngine;

namespace ZenveZa
{
    public class SgkBullet : MonoBehaviour
    {
        public int power = 1;
        [SerializeField]
        private GameObject hitEffect;

        /// <summary>
        /// The bullet goes back to its pool and its hit effect plays.
        /// </summary>
        public void Explosion()
        {
            Fu.SpawnExplosion(hitEffect, transform.position, Quaternion.identity);
            UbhObjectPool.instance.ReleaseBullet(GetComponent<UbhBullet>(), false);
        }
    }
}
