/*
 * Base behaviour for pooled enemies and turn managers. An enemy is reused from the EnemyPool.
 * Restart resets its HP, registers it in LevelManager.aliveEnemy and clears the listeners left
 * from its last life. SetPathAndAction then spawns a pooled copy of a path for splineMove and
 * attaches named actions from m_Action to waypoints, the start, death, forced removal or a timer.
 * OnTakeDamage lowers HP until Die runs, which reports a player kill, despawns the enemy and its
 * path copy and unregisters it; ForceRemove instead fires only the forced-removal listeners.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using SWS;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace ZenveZa
{
    [RequireComponent(typeof(splineMove))]
    public abstract class BaseEnemy : MonoBehaviour
    {
        public string ID;
        
        [Tooltip("Điểm số của enemy")]
        public int score;

        public int maxHP;
        [DisplayAsString] public int currentHP;
        [DisplayAsString] public int index;
        public GameObject dieExplosion;
        [HideInInspector] public bool isRemoved;

        private splineMove smtmp;

        [HideInInspector] public float[] properties;
        [HideInInspector] public UnityEvent deadEvent = new UnityEvent();
        [HideInInspector] public UnityEvent forceRemoveEvent = new UnityEvent();

        protected Transform newPathTransform;

        public List<EnemyAction> m_Action = new List<EnemyAction>();

        public string[] GetListActionName()
        {
            var result = new string[m_Action.Count];
            for (int i = 0; i < m_Action.Count; i++)
            {
                result[i] = m_Action[i].displayName;
            }

            return result;
        }

        /// <summary>
        /// Returns the first action whose displayName matches exactly, or null if none does;
        /// SetAction logs null as an error and attaches nothing.
        /// </summary>
        public UnityEvent GetActionByName(string name)
        {
            foreach (var action in m_Action)
            {
                if (action.displayName == name)
                {
                    return action.action;
                }
            }

            return null;
        }

        public virtual void SetPathAndAction(PathManager path, PointAndAction[] pointAndAction,
            int framePauseAfterSetPath = 0)
        {
            if (path != null)
            {
                SetPath(path, framePauseAfterSetPath);
            }

            foreach (var item in pointAndAction)
            {
                SetAction(item.type, item.x, item.actionName);
            }
        }

        /// <summary>
        /// The trigger is chosen by testing type against the PointAndAction.listType entries in
        /// turn. A type that matches none of them falls through to a delay of x milliseconds, e.g.
        /// x = 1500 waits 1.5 seconds.
        /// </summary>
        public virtual void SetAction(string type, int x, string actionName)
        {
            var action = GetActionByName(actionName);
            if (action == null)
            {
                Debug.LogError("Không thấy action với tên: " + actionName);
                return;
            }

            // This is the last waypoint index. The first branch clamps x into 0..indexEnd, so x =
            // 12 on a 10-waypoint path attaches to waypoint 9.
            var indexEnd = M_SplineMove.pathContainer.GetWaypointCount() - 1;
            if (type == PointAndAction.listType[0])
            {
                if (x < 0)
                {
                    x = 0;
                }

                if (x > indexEnd)
                {
                    x = indexEnd;
                }

                M_SplineMove.events[x].AddListener(new UnityAction(() => { action.Invoke(); }));
            }
            else if (type == PointAndAction.listType[1])
            {
                /* Này là start path 
                 */
                action.Invoke();
            }
            else if (type == PointAndAction.listType[2])
            {
                /* Này là khi chết 
                 */
                deadEvent.AddListener(new UnityAction(() => { action.Invoke(); }));
            }
            else if (type == PointAndAction.listType[3])
            {
                // Repeats every x waypoints: x = 3 with indexEnd = 10 attaches at 3, 6 and 9. An x
                // of zero or less attaches nothing.
                for (int i = 1; x > 0 && i * x <= indexEnd; i++)
                {
                    M_SplineMove.events[i * x].AddListener(new UnityAction(() => { action.Invoke(); }));
                }
            }
            else if (type == PointAndAction.listType[4])
            {
                /*Này là offset từ trái
                 */
                M_SplineMove.events[index + x].AddListener(new UnityAction(() => { action.Invoke(); }));
            }
            else if (type == PointAndAction.listType[5])
            {
                /*Này là offset từ phải
                 */
                M_SplineMove.events[(indexEnd - index) + x].AddListener(new UnityAction(() => { action.Invoke(); }));
            }
            else if (type == PointAndAction.listType[6])
            {
                /*Này là khi chết cả bên ngoài
                 */
                forceRemoveEvent.AddListener(new UnityAction(() => { action.Invoke(); }));
            }
            else
            {
                this.Delay(x / 1000f, () => { action.Invoke(); });
            }
        }

        public splineMove M_SplineMove
        {
            get
            {
                // Fetched on first use and then cached, so GetComponent runs only once per
                // instance.
                if (smtmp == null)
                {
                    smtmp = GetComponent<splineMove>();
                }

                return smtmp;
            }
            set => smtmp = value;
        }

        public virtual void ForceRemove()
        {
            // Marks the enemy removed and runs forceRemoveEvent; it doesn't despawn the enemy or
            // change aliveEnemy itself.
            isRemoved = true;
            forceRemoveEvent.Invoke();
        }

        public virtual void Restart()
        {
            // A maxHP of zero or less falls back to 5 HP, so the enemy can still be killed.
            if (maxHP > 0)
            {
                currentHP = maxHP;
            }
            else
            {
                Debug.LogError("Máu enemy <= 0, tự gán = 5");
                currentHP = 5;
            }

            isRemoved = false;
            LevelManager.aliveEnemy.Add(this);
            LevelManager.OnEnemySpawned(ID);
            // These listeners come from this pooled object's previous spawn. Actions must be
            // attached after Restart, or they are wiped here.
            forceRemoveEvent.RemoveAllListeners();
            deadEvent.RemoveAllListeners();
            M_SplineMove.events.Clear();
        }

        public virtual void Die(EnemyKilledBy type = EnemyKilledBy.Player)
        {
            // Acts only while this transform is spawned from EnemyPool, so once it is despawned a
            // later Die call does nothing and each enemy is counted and removed once.
            if (PoolManager.Pools["EnemyPool"].IsSpawned(transform))
            {
                // Expects a TurnManager on the parent; its remaining count drops for every kill
                // type.
                transform.parent.GetComponent<TurnManager>().enemyRemain--;
                Fu.SpawnExplosion(dieExplosion, transform.position, Quaternion.identity);

                // Only player kills award score and fire deadEvent; other kill types remove the
                // enemy without either.
                if (type == EnemyKilledBy.Player)
                {
                    LevelManager.OnEnemyDie(ID, score);
                    deadEvent.Invoke();
                }

                if (PoolManager.Pools["PathPool"].IsSpawned(newPathTransform))
                {
                    PoolManager.Pools["PathPool"].Despawn(newPathTransform);
                }

                M_SplineMove.Stop();
                PoolManager.Pools["EnemyPool"].Despawn(transform, Const.EnemyPoolTransform);
                LevelManager.aliveEnemy.Remove(this);
            }
        }

        public virtual void Die(int type)
        {
            Die((EnemyKilledBy) type);
        }

        public virtual void SetPath(PathManager path, int framePauseAfterSetPath = 0)
        {
            // Each enemy gets its own copy, placed at the enemy's position with the template's
            // rotation, and Die later despawns it.
            newPathTransform = PoolManager.Pools["PathPool"]
                .Spawn(path.transform, transform.position, path.transform.rotation);
            var bezierPathManager = newPathTransform.GetComponent<BezierPathManager>();
            if (bezierPathManager != null)
            {
                bezierPathManager.CalculatePath();
                M_SplineMove.SetPath(bezierPathManager);
            }
            else
            {
                var pathManger = newPathTransform.GetComponent<PathManager>();
                M_SplineMove.SetPath(pathManger);
            }

            // The speed is read here, before the coroutine can change it, so it can be put back
            // afterwards.
            StartCoroutine(PauseAndResumeMoveAfterFrame(M_SplineMove.speed, framePauseAfterSetPath));
        }

        protected virtual IEnumerator PauseAndResumeMoveAfterFrame(float startSpeed, int frame = 0)
        {
            // With frame = 0 the enemy keeps moving. Otherwise it crawls at 0.01 for that many
            // frames: frame = 3 yields three times, restores the speed on the fourth frame and
            // then restarts the animator.
            if (frame > 0)
            {
                M_SplineMove.ChangeSpeed(0.01f);
                for (int i = 0; i < frame; i++)
                {
                    yield return null;
                }

                M_SplineMove.ChangeSpeed(startSpeed);
                RestartAnimator();
            }
        }

        protected virtual void RestartAnimator()
        {
            
        }

        public virtual void OnTakeDamage(int damage)
        {
            // The damage is subtracted as given, and HP has no lower bound; reaching zero or below
            // counts as a player kill.
            currentHP -= damage;
            if (currentHP <= 0)
            {
                Die(EnemyKilledBy.Player);
            }
        }
    }
    public abstract class BaseTurnManager : MonoBehaviour
    {
        [Tooltip("Tất cả enemy trong turn đi theo path này")]
        public PathManager path;
    }
}
