/*
 * Gives static, lazily cached access to the scene object tagged Player and to its attack, move,
 * state and health components. It also declares the abstract component types those accessors
 * return. Because Unity treats a destroyed object as null, FindWithTag runs again whenever the
 * cached object is gone. Each component accessor goes through GetPlayerComponent, which checks the
 * object itself before its children.
 */
using System;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;

namespace ZenveZa.QuickAccess
{
    public class Player
    {

        public const string playerTag = "Player";

        private static GameObject _playerGameObject;

        private static APlayerAttack _attack;

        private static APlayerMove _move;

        private static APlayerState _state;

        private static APlayerHealth _health;

        public static GameObject gameObject
        {
            get
            {
                if (_playerGameObject == null)
                {
                    _playerGameObject = GameObject.FindWithTag(playerTag);
                }
                return _playerGameObject;
            }
        }

        public static Transform transform
        {
            get
            {
                // Returns null instead of throwing when no Player-tagged object exists; SgkWingman
                // relies on this to skip its update.
                if (gameObject == null)
                    return null;
                return gameObject.transform;
            }

        }
        public static APlayerAttack Attack
        {
            get
            {
                if (_attack == null)
                {
                    _attack = GetPlayerComponent<APlayerAttack>();
                }
                return _attack;
            }
        }
        public static APlayerMove Move
        {
            get
            {
                if (_move == null)
                {
                    _move = GetPlayerComponent<APlayerMove>();
                }
                return _move;
            }
        }
        public static APlayerState State
        {
            get
            {
                if (_state == null)
                {
                    _state = GetPlayerComponent<APlayerState>();
                }
                return _state;
            }
        }
        public static APlayerHealth Health
        {
            get
            {
                if (_health == null)
                {
                    _health = GetPlayerComponent<APlayerHealth>();
                }
                return _health;
            }
        }

        public static T GetPlayerComponent<T>()
        {
            // With no player this returns default(T), so the component caches stay null and the
            // lookup is retried on the next access.
            if (gameObject == null)
                return default(T);
            var component = gameObject.GetComponent<T>();
            if (component == null)
                component = gameObject.GetComponentInChildren<T>();
            return component;
        }
    }
    
    public abstract class APlayerMove : MonoBehaviour
    {
        public float speed;
        public MoveMode moveMode;
        /// <summary>
        /// Snaps to s while keeping the current z, then hands off to the abstract overload to tween
        /// toward d over t.
        /// </summary>
        public virtual DG.Tweening.Tweener AutoMove(Vector2 s, Vector2 d, float t = 1, DG.Tweening.TweenCallback onComplete = null)
        {
            transform.position = new Vector3(s.x, s.y, transform.position.z);
            return AutoMove(d, t, onComplete);
        }

        
        /// <summary>
        /// inactive in player
        /// </summary>
        public abstract bool LockMove { get; set; }

        public abstract DG.Tweening.Tweener AutoMove(Vector2 destination, float t = 1, DG.Tweening.TweenCallback onComplete = null);
    }
    public abstract class APlayerState : MonoBehaviour
    {
        public Action<SgkItem> onPickUpItem;
        public float itemActiveTime = 0.0f;

        /// <summary>
        /// The base class only forwards the item to onPickUpItem, and does nothing if no listener
        /// is set.
        /// </summary>
        public virtual void PickUpItem(SgkItem item)
        {
            if (onPickUpItem != null)
                onPickUpItem(item);
        }

        public abstract void SetShieldActive(float activeTime = 8);
        int _star;
        public Action<int> onAddStar;
        public virtual int Star
        {
            get
            {
                return _star;
            }
            set
            {
                // Listeners get the change, not the new total: going from 3 to 5 calls
                // onAddStar(2), a decrease gives a negative value, and setting the same value
                // passes 0.
                int add = value - _star;
                _star = value;
                if(onAddStar != null)
                     onAddStar(add);
            }
        }
    }
    public abstract class APlayerAttack : MonoBehaviour
    {
        public abstract bool LockShot { get; set; }
    }

    public abstract class APlayerHealth : MonoBehaviour
    {
        public abstract void Respawn();
    }

    public enum MoveMode
    {
        Touch,
        Relative
    }
}
