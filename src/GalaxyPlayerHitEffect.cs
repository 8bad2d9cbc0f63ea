/*
 * Shows the flash object on each hit and hides it flashTime seconds later, through a timer tied to
 * this component.
 */
using ZenveZa;
using UnityEngine;

public class GalaxyPlayerHitEffect : SgkSingleton<GalaxyPlayerHitEffect>
{
    [SerializeField]
    private GameObject flash;
    [SerializeField]
    private float flashTime = 0.1f;

    public void PlayHitEffect()
    {
        flash.SetActive(true);
        this.Delay(flashTime, () => flash.SetActive(false));
    }
}
