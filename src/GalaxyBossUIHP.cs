using ZenveZa;
using UnityEngine;

/// <summary>
/// The boss HP bar, hidden until a boss turn begins.
/// </summary>
public class GalaxyBossUIHP : SgkSingleton<GalaxyBossUIHP>
{
    public int maxHP;
    [SerializeField]
    private GameObject bar;
    [SerializeField]
    private ProgressBarPro progressBar;

    private int currentHP;

    public int CurrentHP
    {
        get { return currentHP; }
        set
        {
            currentHP = value;
            progressBar.SetValue(currentHP, maxHP);
        }
    }

    public void SetActiveGameObject()
    {
        bar.SetActive(true);
    }
}
