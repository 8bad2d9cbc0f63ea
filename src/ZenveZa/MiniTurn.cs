/*
 * Serializable inspector data for a group of enemies: a prefab, extra float properties, and rules
 * that pair a trigger type with a named enemy action. LoadAction copies the prefab's action names
 * into every rule so that each rule's action dropdown can offer them.
 */
using UnityEngine;
using Sirenix.OdinInspector;
namespace ZenveZa
{
    [System.Serializable]
    public class MiniTurn
    {
        public GameObject enemyPrefab;

        [Tooltip("Các thuộc tính thêm của enemy")]
        public float[] properties;
        public PointAndAction[] pointAndAction;
        
        [Button(ButtonSizes.Small), GUIColor(0, 1, 0)]
        public virtual void LoadAction()
        {
            var tmp = enemyPrefab.GetComponent<BaseEnemy>().GetListActionName();
            foreach (var item in pointAndAction)
            {
                item.listAcitonName = tmp;
            }
        }
    }
    [System.Serializable]
    public class PointAndAction
    {
        /// <summary>
        /// Order matters here: HideX checks entries 1, 2 and 6 by index, so inserting or reordering
        /// entries changes which types hide x.
        /// </summary>
        public static string[] listType = { "Point = X", "Started", "Dead by player", "Point mod X = 0, Point != 0",  "Point = Index + X","Point = LastPoint - Index + X",  "Time Out", "After X Millisecond" };
        [HideInInspector]
        public string[] listAcitonName;

        [ValueDropdown("listType")]
        public string type;

        private bool HideX()
        {
            return type == listType[1] || type == listType[2] || type == listType[6];
        }
        [HideIf("HideX")]
        public int x;
        [ValueDropdown("listAcitonName")]
        public string actionName;
    }

    [System.Serializable]
    public class EnemyAction
    {
        public string displayName = string.Empty;
        public UnityEngine.Events.UnityEvent action;

    }
}
