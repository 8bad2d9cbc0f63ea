/*
 * Plays the player shot sound through the sound manager.
 */
using ZenveZa;
using UnityEngine;

public class GalaxyPlayerShootingSound : MonoBehaviour
{
    public void PlayShootingSound()
    {
        GalaxySoundManager.Instance.PlaySound(SoundType.Player_Shoot);
    }
}
