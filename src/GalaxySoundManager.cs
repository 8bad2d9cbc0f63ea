/*
 * Plays sound effects through this object's AudioSources, using the first idle one. When every
 * source is busy, the first source layers the clip on top. The saved MA_sfxMute setting is read
 * once at Start; a value of 1 turns sounds off.
 */
using ZenveZa;
using UnityEngine;

public class GalaxySoundManager : PersistentSingleton<GalaxySoundManager>
{
    AudioSource[] thisAudioSource;
    [SerializeField] AudioClip[] sounds;
    public bool isSoundOn = true;

    private void Start()
    {
        thisAudioSource = GetComponents<AudioSource>();
        isSoundOn = CheckIsSoundOn();
    }

    bool CheckIsSoundOn()
    {
        if(SaveInfoController.Instance.GetGameInfoWithInteger("MA_sfxMute") == 1)
        {
            return false;
        }
        return true;
    }
    public void PlaySound(SoundType soundType)
    {
        // Before Start runs, no sources have been fetched, so calls are silent.
        if (thisAudioSource == null)
            return;

        if (isSoundOn)
        {
            int n = thisAudioSource.Length;
            for (int i = 0; i < n; i++)
            {
                if (thisAudioSource[i].isPlaying == false)
                {
                    // The enum value indexes sounds, so the clip array must follow SoundType's
                    // order.
                    thisAudioSource[i].PlayOneShot(sounds[(int)soundType]);
                    return;
                }
            }
            // When all sources are busy, source 0 plays the clip over what it is already playing.
            thisAudioSource[0].PlayOneShot(sounds[(int)soundType]);
        }
    }
}

/// <summary>
/// The value is the index into GalaxySoundManager's sounds.
/// </summary>
public enum SoundType
{
    Button_Click,
    BigBomb,
    Player_Shoot,
    Player_Explosion
}
