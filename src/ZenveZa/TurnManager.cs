/*
 * StartTurn stores the end callback and begins the turn. Update then calls that callback on the
 * first frame enemyRemain is zero or less, and stops watching until the next StartTurn.
 */
using System;
using System.Collections.Generic;

namespace ZenveZa
{
    /// <summary>
    /// A turn of enemies; it is over when none of them remains.
    /// </summary>
    public class TurnManager : BaseTurnManager
    {
        public int totalEnemy;
        public int enemyRemain;
        public float timeToNextEnemy = 1f;
        public List<BaseEnemy> enemyList = new List<BaseEnemy>();

        private Action onTurnEnd;
        private bool isRunning;

        public void StartTurn(Action onEnd)
        {
            onTurnEnd = onEnd;
            BeginTurn();
        }

        protected virtual void BeginTurn()
        {
            isRunning = true;
        }

        void Update()
        {
            if (isRunning && enemyRemain <= 0)
            {
                // Cleared before the callback, so the callback fires once per StartTurn.
                isRunning = false;
                onTurnEnd();
            }
        }
    }
}
