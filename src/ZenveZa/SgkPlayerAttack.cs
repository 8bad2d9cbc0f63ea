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
            get { return !shotCtrl.shooting; }
            // True stops firing and false starts it; the getter reads the controller's shooting
            // flag, not a stored value, so a controller that is not shooting reads as locked.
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
