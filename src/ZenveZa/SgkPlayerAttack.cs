using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using ZenveZa;
using ZenveZa.QuickAccess;
namespace ZenveZa
{
    public class SgkPlayerAttack : APlayerAttack
    {
        public UbhShotCtrl shotCtrl;
        public override bool LockShot
        {
            get { return shotCtrl.shooting; }
            // True stops firing and false starts it; the getter reads the controller's shooting
            // flag, not a stored value.
            set
            {
                if (value)
                    shotCtrl.StopShotRoutine();
                else
                    shotCtrl.StartShotRoutine();
            }
        }
    }
}
