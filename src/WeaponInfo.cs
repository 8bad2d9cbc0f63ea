/*
 * Value type holding the line count, bullets per line and max flag. Copies are independent of each
 * other.
 */
using UnityEngine;
public struct WeaponInfo
{
    public int shotLineCount;
    public int bulletNum;
    public bool isInMaxState;

    public WeaponInfo(int line, int _bulletNum, bool _isInMaxState)
    {
        this.shotLineCount = line;
        this.bulletNum = _bulletNum;
        this.isInMaxState = _isInMaxState;
    }
}
