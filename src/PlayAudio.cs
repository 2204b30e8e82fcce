/*
 * Plays every clip on the UI audio channel after a delay, either when enabled with PlayOnEnable or
 * when Play is called. Each call starts its own run of the coroutine.
 */
using UnityEngine;
using System.Collections;

public class PlayAudio : MonoBehaviour
{
	public bool PlayOnEnable = false;
	public float Delay = 0;
	public AudioClip[] AudioClips = new AudioClip[0];

	void OnEnable()
	{
		if (PlayOnEnable)
		{
			Play();
		}
	}

	public void Play()
	{
		StartCoroutine("Co_Play");
	}

	private IEnumerator Co_Play()
	{
		float elapsedTime = 0;
		// The delay counts frame time, so a Delay of 0.5 plays on the first frame whose summed
		// deltaTime reaches 0.5.
		while(elapsedTime < Delay)
		{
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		foreach(AudioClip audioClip in AudioClips)
		{
			AudioManager.Instance.UI.Play(audioClip);
		}
	}
}
