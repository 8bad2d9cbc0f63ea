using UnityEngine;

namespace ZenveZa
{
    /// <summary>
    /// Runs its turns one after another, then hands on to the level's next wave.
    /// </summary>
    public class WaveManager : MonoBehaviour, IWaveManager
    {
        public TurnManager[] turns;
        private int currentTurn;

        public void StartWave()
        {
            currentTurn = -1;
            NextTurn();
        }

        private void NextTurn()
        {
            currentTurn++;
            if (currentTurn < turns.Length)
            {
                turns[currentTurn].StartTurn(NextTurn);
            }
            else
            {
                SgkSingleton<LevelManagerCore>.Instance.NextWave();
            }
        }
    }
}
