/*
 * Central audio player. A cache maps file names to clips loaded from Resources. One looping source
 * plays background music, and one reusable AudioSource per sound name sits on a child object. Init
 * must run before any static call, because the statics go through Instance and the dictionaries it
 * creates. The player's sound and music settings gate playback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	private const string SoundPath = "Sounds/Sound/";
	private const string MusicPath = "Sounds/Music/";
	
	/// <summary>
	/// Set in Init, so the last SoundManager initialized becomes the one every static call uses.
	/// </summary>
	private static SoundManager Instance; 

	private AudioSource m_MusicSource;

	private Dictionary<string, AudioClip> m_AudioPool;

	private Dictionary<string, AudioSource> m_AudioSourceDict;

	public void Init()
	{		
		Instance = this;

		CreateAudioSource();

		m_AudioPool = new Dictionary<string, AudioClip>();
		m_AudioSourceDict = new Dictionary<string, AudioSource>();
	}

	/// <summary>
	/// 读取音频文件
	/// </summary>
	/// <param name="fileName"></param>
	/// <returns></returns>
	public AudioClip GetAudioClip(string fileName, bool bgMusic = false)
	{
		AudioClip clip;
		string path = SoundPath;

		if (bgMusic)
			path = MusicPath;

		// The cache key is the file name alone, without the folder. A sound and a music file with
		// the same name share one entry, and whichever loads first is returned for both. A missing
		// file caches null, and later calls return null without loading again.
		if (!Instance.m_AudioPool.TryGetValue(fileName, out clip))
		{
			clip = Resources.Load<AudioClip>(path+fileName);
			Instance.m_AudioPool[fileName] = clip;
		}

		return clip;
	}
	
	/// <summary>
	/// 开始播放音频
	/// </summary>
	/// <param name="clip"></param>
	private void PlayMuic(AudioClip clip)
	{
		m_MusicSource.clip = clip;
		m_MusicSource.Play();
	}

	/// <summary>
	/// 创建音频播放器
	/// </summary>
	private void CreateAudioSource()
	{
		GameObject soundObj = new GameObject("Music");
		soundObj.transform.SetParent(this.transform);

		m_MusicSource = soundObj.AddComponent<AudioSource>();
		m_MusicSource.loop = true;
	}

	/// <summary>
	/// 创建新的音频播放对象
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	private AudioSource CreateAudio(string name, bool loop)
	{
		AudioSource source;

		// Sources are reused by name. The loop flag is applied only when the source is created:
		// after PlaySound("x"), a later PlaySoundLoop("x") plays on the same non-looping source.
		if (!m_AudioSourceDict.TryGetValue(name, out source))
		{
			GameObject soundObj = new GameObject(name);
			soundObj.transform.SetParent(this.transform);

			source = soundObj.AddComponent<AudioSource>();
			source.loop = loop;

			m_AudioSourceDict[name] = source;
		}

		return source;
	}

	#region External
	
	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="fileName"></param>
	public static void PlaySound(string fileName)
	{
        if (!GameManager.Instance.dataInfoManager.playerData.GetSettingSound())
            return;
		
		// Replaying a name restarts its single source, so a new play of the same sound cuts off
		// the one still playing.
		AudioClip clip = Instance.GetAudioClip(fileName);
		AudioSource source = Instance.CreateAudio(fileName, false);

		source.clip = clip;
		source.Play();
    }
	
	/// <summary>
	/// 播放背景音乐
	/// </summary>
	/// <param name="fileName"></param>
	public static void PlayMusic(string fileName)
	{
        // Music is checked against its own setting, separate from sounds. When that setting is
        // off, the current track is left as it is.
        if (!GameManager.Instance.dataInfoManager.playerData.GetSettingMusic())
            return;

        AudioClip clip = Instance.GetAudioClip(fileName, true);
		Instance.PlayMuic(clip);
    }

	/// <summary>
	/// 循环播放音效
	/// </summary>
	/// <param name="fileName"></param>
	public static void PlaySoundLoop(string fileName)
	{
        if (!GameManager.Instance.dataInfoManager.playerData.GetSettingSound())
            return;
		
		AudioClip clip = Instance.GetAudioClip(fileName);
		AudioSource source = Instance.CreateAudio(fileName, true);
		source.clip = clip;
		source.Play();
    }

	/// <summary>
	/// 停止音效
	/// </summary>
	/// <param name="fileName"></param>
	public static void StopSoundLoop(string fileName)
	{
		AudioSource Source;
		// Names never played have no entry, so Source stays null and nothing happens.
		Instance.m_AudioSourceDict.TryGetValue(fileName, out Source);

		if (Source != null)
			Source.Stop();
	}

	/// <summary>
	/// 停止所有生效
	/// </summary>
	public static void StopAllSound()
	{
		// The sound objects are destroyed and the map is cleared, so the next play of any name
		// creates a new source.
		foreach (var item in Instance.m_AudioSourceDict)
			GameObject.Destroy(item.Value.gameObject);

		Instance.m_AudioSourceDict.Clear();
	}

	/// <summary>
	/// 停止音乐
	/// </summary>
	public static void StopAllMusic()
	{
		// Stops the music source but keeps its clip, so Play would resume the same track from the
		// start.
		Instance.m_MusicSource.Stop();
	}

	#endregion
		
}
