using System.Collections.Generic;
using ZenveZa;
using UnityEngine;

/// <summary>
/// The level's settings: power-up timings, gems per turn and the gem and item prefabs enemies drop.
/// </summary>
public class GalaxyLevelConfig : SgkSingleton<GalaxyLevelConfig>
{
    public float ShieldActiveTime = 8f;
    public float WeaponSMaxCoolDownTime = 5f;
    public int CurrentPlayerWeaponLine;

    /// <summary>
    /// A normal turn's count must stay at or below 3 gems per enemy of its smallest turn.
    /// </summary>
    [SerializeField]
    private int gemCountOfNormalTurn = 3;
    [SerializeField]
    private int gemCountOfBossTurn = 10;
    public GameObject[] gemPrefabs;
    public GameObject[] itemPrefabs;

    public int PlayerCurrentLevel
    {
        get { return PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("PlayerCurrentLevel"); }
    }

    /// <summary>
    /// A random gem type (an index into gemPrefabs) for each gem of one turn.
    /// </summary>
    public List<int> CreateGemTypeByRandom(bool isBossTurn)
    {
        var gemTypes = new List<int>();
        int count = isBossTurn ? gemCountOfBossTurn : gemCountOfNormalTurn;
        for (int i = 0; i < count; i++)
        {
            gemTypes.Add(Random.Range(0, gemPrefabs.Length));
        }
        return gemTypes;
    }

    public GameObject GetItemPrefab(ItemName itemName)
    {
        foreach (var prefab in itemPrefabs)
        {
            if (prefab.name == itemName.ToString())
            {
                return prefab;
            }
        }
        return null;
    }
}
