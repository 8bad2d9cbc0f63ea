using System;
using UnityEngine;

namespace SgkUI.ScrollSnap
{
    /// <summary>
    /// The ship carousel: each child of the container is a page, one ship. Moving to a page makes
    /// that ship GameStatistics.playerKind, then raises OnLerp.
    /// </summary>
    public class ScrollSnapRect : MonoBehaviour
    {
        public static event Action OnLerp;

        [SerializeField]
        private Transform container;

        public void NextScreen()
        {
            LerpToPage(PersistentSingleton<GameStatistics>.Instance.playerKind + 1);
        }

        public void PreviousScreen()
        {
            LerpToPage(PersistentSingleton<GameStatistics>.Instance.playerKind - 1);
        }

        private void LerpToPage(int page)
        {
            page = Mathf.Max(0, Math.Min(page, container.childCount - 1));
            PersistentSingleton<GameStatistics>.Instance.playerKind = page;
            container.localPosition = new Vector3(-page * 10f, container.localPosition.y);
            if (OnLerp != null)
            {
                OnLerp();
            }
        }
    }
}
