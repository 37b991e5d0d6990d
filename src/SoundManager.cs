/*
 * Plays background music and sound effects through two AudioSources, choosing clips from inspector
 * lists by the index constants in SEDATA and BGMDATA. Awake keeps the first instance alive across
 * scene loads and destroys later copies. Every static method returns quietly, or returns 0, while
 * no instance exists. The on/off settings and volumes live in PlayerPrefs: Start reads them, and
 * SaveVolume must be called to write the volumes back.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	[SerializeField] private AudioSource m_BgmSource;
	[SerializeField] private AudioSource m_SeSource;

	[SerializeField] private bool m_IsUseBGM = true;
	[SerializeField] private bool m_IsUseSE = true;

	[SerializeField] private List<AudioClip> m_BgmList = new List<AudioClip>();
	[SerializeField] private List<AudioClip> m_SeList = new List<AudioClip>();

	private static SoundManager m_Instance;

	/// <summary>
	/// 効果音の番号 : m_SeList の添字
	/// </summary>
	public static class SEDATA
	{
		public const int SE_BUTTON = 0;
		public const int SE_ARRIVAL = 1;
	}

	/// <summary>
	/// BGMの番号 : m_BgmList の添字
	/// </summary>
	public static class BGMDATA
	{
		public const int BGM_BUILD = 1;
	}

	void Awake()
	{
		if (m_Instance != null)
		{
			// A copy in a later-loaded scene removes itself, so only the first instance keeps
			// playing.
			Destroy(this.gameObject);
			return;
		}

		m_Instance = this;

		DontDestroyOnLoad(this.gameObject);
	}

	void Start()
	{
		// PlayerPrefに保存している各サウンドの使用設定を取る
		m_IsUseBGM = bool.Parse(PlayerPrefs.GetString("IsBGM", true.ToString()));
		m_IsUseSE = bool.Parse(PlayerPrefs.GetString("IsSE", true.ToString()));

		// PlayerPrefsに保存しているサウンドの音量を取る
		SoundManager.LoadVolume();
	}

	void Update()
	{
	}

	public static void PlayBGM(int _index)
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		// Returns without touching the source, so a track already playing keeps playing.
		if (!m_Instance.m_IsUseBGM)
		{
			// 使用しない設定なら止める
			return;
		}

		// The same clip already playing is not restarted, so calling this again keeps the music
		// going. An index outside m_BgmList throws ArgumentOutOfRangeException.
		if (m_Instance.m_BgmSource.isPlaying && m_Instance.m_BgmSource.clip == m_Instance.m_BgmList[_index])
		{
			return;
		}

		m_Instance.m_BgmSource.clip = m_Instance.m_BgmList[_index];
		m_Instance.m_BgmSource.Play();
	}

	public static void StopBGM()
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		m_Instance.m_BgmSource.Stop();
	}

	public static void PlaySE(int _index)
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		if (!m_Instance.m_IsUseSE)
		{
			return;
		}

		// Setting a new clip and calling Play on the single SE source cuts off any effect that is
		// still sounding.
		m_Instance.m_SeSource.clip = m_Instance.m_SeList[_index];
		m_Instance.m_SeSource.Play();
	}

	public static void ChangeBGMVolume(float _value)
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		// With BGM off the new volume is dropped, and GetBGMVolume reports 0.
		if (!m_Instance.m_IsUseBGM)
		{
			// 音その者を使用しない設定なら動く必要なし
			return;
		}

		m_Instance.m_BgmSource.volume = _value;
	}

	public static void ChangeSEVolume(float _value)
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		if (!m_Instance.m_IsUseSE)
		{
			// 音その者を使用しない設定なら動く必要なし
			return;
		}

		m_Instance.m_SeSource.volume = _value;
	}

	public static float GetBGMVolume()
	{
		if (m_Instance == null)
		{
			return 0;
		}

		if (!m_Instance.m_IsUseBGM)
		{
			// Here 0 means the sound is switched off, not that a volume of zero was stored.
			return 0;
		}

		return m_Instance.m_BgmSource.volume;
	}

	public static float GetSEVolume()
	{
		if (m_Instance == null)
		{
			return 0;
		}

		if (!m_Instance.m_IsUseSE)
		{
			return 0;
		}

		return m_Instance.m_SeSource.volume;
	}

	public static void SaveVolume()
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		// Saves the sources' current volumes whatever the on/off flags are.
		PlayerPrefs.SetFloat("BGM_Volume", m_Instance.m_BgmSource.volume);
		PlayerPrefs.SetFloat("SE_Volume", m_Instance.m_SeSource.volume);

		PlayerPrefs.Save();
	}

	public static void LoadVolume()
	{
		if (m_Instance == null)
		{
			// 何もしない
			return;
		}

		// Each volume defaults to 1.0 when it has never been saved.
		m_Instance.m_BgmSource.volume = PlayerPrefs.GetFloat("BGM_Volume", 1.0f);
		m_Instance.m_SeSource.volume = PlayerPrefs.GetFloat("SE_Volume", 1.0f);
	}
}
