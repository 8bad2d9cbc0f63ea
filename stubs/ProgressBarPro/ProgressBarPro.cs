// Stand-in for the Progress Bar Pro package: a bar whose Value runs from 0 to 1.
using UnityEngine;

public class ProgressBarPro : MonoBehaviour
{
    [SerializeField]
    private float m_value = 1f;

    public float Value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp01(value); }
    }

    public void SetValue(float current, float max)
    {
        Value = max > 0f ? current / max : 0f;
    }
}
