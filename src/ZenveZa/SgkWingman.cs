/*
 * Follows a point half a unit below the player, closing deltaTime × wingmanSpeed of the gap each
 * frame; at speed 20 and 60 fps that is one third.
 */
using UnityEngine;
using ZenveZa.QuickAccess;
using DG.Tweening;
using ZenveZa;

namespace ZenveZa
{
    public class SgkWingman : MonoBehaviour
    {
        [Range(10, 50)]
        public float wingmanSpeed = 20;

        void Update()
        {
            if (Player.transform == null)
                return;
            Vector3 postion = Player.transform.position;
            postion.y -= 0.5f;
            transform.position = Vector3.Lerp(transform.position, postion, Time.deltaTime * wingmanSpeed);

        }
    }
}
