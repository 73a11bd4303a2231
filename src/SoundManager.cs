/*
 * Holds two audio sources: one plays a single music track with per-track looping, the other plays
 * overlapping one-shot effects.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public AudioSource bgmSource;
	public AudioSource seSource;
	public AudioClip[] bgmtrack = new AudioClip[5];
	public AudioClip[] setrack = new AudioClip[7];
	public bool[] bgmloopf = new bool[5] {
		true,
		true,
		true,
		false,
		false
	};

	private void Start ()
	{
	}

	public void bgmPlay (int track, float vol)
	{
		//トラックにあわせて再生
		bgmSource.clip = bgmtrack [track];
		bgmSource.volume = vol;
		// track indexes both bgmtrack and bgmloopf, so it must be valid in both; with the
		// defaults, slots 3 and 4 play only once.
		bgmSource.loop = bgmloopf [track];
		bgmSource.Play ();
	}

	public void bgmStop ()
	{
		//再生停止
		bgmSource.Stop ();
	}

	public bool bgmCheck ()
	{
		return bgmSource.isPlaying;
	}

	public void sePlay (int track, float vol)
	{
		//トラックにあわせて再生
		seSource.PlayOneShot (setrack [track], vol);
	}
}
