/*
 * Plays the player's death: spawns the death explosion at the player's position, then hides the
 * player and the wingman singleton's object.
 */
using System;
using ZenveZa;
using UnityEngine;
using Random = UnityEngine.Random;

public class GalaxyPlayerEffect : MonoBehaviour
{
    [SerializeField]
    private GameObject explosionDiePrefab;
    
    public void DieEffect()
    {
        Fu.SpawnExplosion(explosionDiePrefab, transform.position, Quaternion.identity);
        transform.gameObject.SetActive(false);
        SgkSingleton<GalaxyWingMan>.Instance.gameObject.SetActive(false);
    }
}
