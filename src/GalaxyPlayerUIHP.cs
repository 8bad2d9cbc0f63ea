/*
 * Singleton holding the HP progress bar that GalaxyPlayerHP updates.
 */
using ZenveZa;
using UnityEngine;

public class GalaxyPlayerUIHP: SgkSingleton<GalaxyPlayerUIHP>
{
    public ProgressBarPro thisProgressBar;
}
