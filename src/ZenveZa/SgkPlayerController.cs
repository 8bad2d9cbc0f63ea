/*
 * Drives the ship from the held pointer unless LockMove is set or an AutoMove tween is running.
 * AutoMove moves linearly to a point, and only then hands control back and calls its callback.
 */
using DG.Tweening;
using UnityEngine;
using ZenveZa.QuickAccess;

namespace ZenveZa
{
    /// <summary>
    /// Moves the ship while the pointer is held: Touch heads for the pointer, Relative follows the
    /// pointer's drag. A higher speed heads there faster, or drags further.
    /// </summary>
    public class SgkPlayerController : APlayerMove
    {
        private const float touchSpeedScale = 0.1f;
        private const float relativeSpeedScale = 0.01f;

        private bool lockMove;
        private bool isAutoMoving;
        private Vector3 lastPointer;

        public override bool LockMove
        {
            get { return lockMove; }
            set { lockMove = value; }
        }

        public override Tweener AutoMove(Vector2 destination, float t = 1, TweenCallback onComplete = null)
        {
            isAutoMoving = true;
            return transform.DOMove(destination, t).SetEase(Ease.Linear).OnComplete(() =>
            {
                isAutoMoving = false;
                if (onComplete != null)
                    onComplete();
            });
        }

        void Update()
        {
            if (lockMove || isAutoMoving || !Input.GetMouseButton(0))
                return;
            Vector3 pointer = Input.mousePosition;
            pointer.z = transform.position.z;
            if (moveMode == MoveMode.Touch)
            {
                // Touch moves at most speed × 0.1 units a second toward the pointer, so speed 50
                // gives 5 units a second.
                transform.position = Vector3.MoveTowards(transform.position, pointer, speed * touchSpeedScale * Time.deltaTime);
            }
            else if (!Input.GetMouseButtonDown(0))
            {
                // The frame the button goes down is skipped, because lastPointer still holds the
                // previous touch. After that, the ship moves by the pointer's change times speed ×
                // 0.01, which is one to one at speed 100.
                transform.position += (pointer - lastPointer) * (speed * relativeSpeedScale);
            }
            lastPointer = pointer;
        }
    }
}
