/*
 * Singleton that plays clips from Resources/sound on two AudioSources added on first use. On the
 * effects source, each Play replaces and restarts the clip. The looping music source changes
 * volume on every call but restarts only when the name changes.
 */
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	AudioSource se;
	AudioSource bgm;
	string bgmName;

	public void Play(string name, float volume, float pitch = 1, bool loop = false)
	{
		if (se == null)
			se = gameObject.AddComponent<AudioSource>();
		se.clip = Resources.Load<AudioClip>("sound/" + name);
		se.volume = volume;
		se.pitch = pitch;
		se.loop = loop;
		se.Play();
	}

	public void PlayBGM(string name, float volume)
	{
		if (bgm == null)
			bgm = gameObject.AddComponent<AudioSource>();
		bgm.volume = volume;
		if (name == bgmName)
			return;
		bgmName = name;
		bgm.clip = Resources.Load<AudioClip>("sound/" + name);
		bgm.loop = true;
		bgm.Play();
	}
}
