/*
 * A pickup that passes itself to the player's state on contact and can return itself to the
 * ItemPool pool.
 */
using UnityEngine;
using PathologicalGames;
using ZenveZa;
using ZenveZa.QuickAccess;

namespace ZenveZa
{
    public class SgkItem : MonoBehaviour
    {
        public string itemName;
        public ItemType itemType;
        public int value;
        public string description;

        public virtual void Despawn()
        {
            // Despawns only if the pool currently counts this instance as spawned.
            if (PoolManager.Pools["ItemPool"].IsSpawned(this.transform))
                PoolManager.Pools["ItemPool"].Despawn(this.transform);
        }
        public virtual void OnItemHitPlayer()
        {
            Player.State.PickUpItem(this);
        }
    }
}
