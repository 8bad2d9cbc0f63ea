/*
 * Plays the attached AudioSource on Start unless the saved MA_musicMute value is nonzero.
 */
using UnityEngine;

public class HomeMusicBackGround : MonoBehaviour {

	AudioSource bgMusic;

	// Use this for initialization
	void Start () {
		bgMusic = GetComponent<AudioSource>();
		if(PersistentSingleton<SaveInfoController>.Instance.GetGameInfoWithInteger("MA_musicMute")==0){
			PlayBGMusic();
		}
	}
	public void PlayBGMusic()
	{
		bgMusic.Play();

	}
	public void StopBGMusic()
	{
		bgMusic.Stop();

	}

}
