/*
 * Serializable data that describes a level in the inspector. A LevelManagerPrefab holds a list of
 * turns, each turn holds an array of miniturns, and each miniturn gives an enemy index, its end
 * positions, movement and shooting parameters, bullet patterns and items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class LevelManagerPrefab : MonoBehaviour
{
    public List<TurnManagerString> turnManagers = new List<TurnManagerString>();
}

[System.Serializable]
public class TurnManagerString
{
    public MiniturnInfoString[] miniturnInfoString;
}

[System.Serializable]
public class MiniturnInfoString
{
    public int enemyIndex;
    public List<Vector2> EndPosition;
    public MiniturnParamsInfoString miniTurnParams;
    public ItemInfoString[] itemInfoList;
}

[System.Serializable]
public class MiniturnParamsInfoString
{
    public int enemyHP;
    public float enemyShootCoolDown;

    public float splineMoveSpeed;
    public bool isTurnBoss;

    public List<BulletInfoString> BulletInfoList;
    public int[] RandomPathIndex;

    public int[] RandomBulletIndex;

    public string[] ListPath;
    
    /// <summary>
    /// These four start at -1 on new instances, which sets them apart from the other numeric fields
    /// that default to zero.
    /// </summary>
    public float speedOfEnemyAfterFinishPath = -1;
    public float radiusAroundEndPosition = -1;
    public float timeDelayToMoveRandom = -1;
    public float timeDelayToMoveByPath = -1;
}

[System.Serializable]
public class BulletInfoString
{
    public int bulletNumber;
    public float bulletSpeed;
    public float bulletAngle;
}

[System.Serializable]
public class ItemInfoString
{
    public int index;
}
