/*
 * Connects the option page's volume sliders and buttons to the sound settings and other services.
 * GetVolumeSlider loads the current volumes and clears the change flag. The Change methods apply a
 * slider value at once and set the flag. SaveVolume stores the volumes only when the flag is set.
 * The feedback button builds a message body with the user ID and device details from the common
 * web API header.
 */
using UnityEngine;
using UnityEngine.UI;

using jp.co.lanvivia.physics.craft.webapi;

/// <summary>
/// オプションページを制御するクラス
/// </summary>
public class OptionPageManager : MonoBehaviour {
	/// <summary>
	/// BGMのサウンド調節用スライダー
	/// </summary>
	[SerializeField]
	private Slider m_BGMVolume;

	/// <summary>
	/// SEのサウンド調節用スライダー
	/// </summary>
	[SerializeField]
	private Slider m_SEVolume;

	/// <summary>
	/// ボリュームの変更があったか
	/// </summary>
	private bool m_IsChangeVolume = false;

	/// <summary>
	/// BGM Volumeを取得する
	/// </summary>
	public void GetVolumeSlider() {
		m_BGMVolume.value = SoundManager.GetBGMVolume();
		m_SEVolume.value = SoundManager.GetSEVolume();

		// The flag is cleared after the slider values are set, so only later Change calls count as
		// an edit.
		m_IsChangeVolume = false;
	}

	/// <summary>
	/// BGMの音量を変える
	/// </summary>
	public void ChangeBGMVolume() {
		SoundManager.ChangeBGMVolume(m_BGMVolume.value);

		m_IsChangeVolume = true;
	}

	/// <summary>
	/// SEの音量を変える
	/// </summary>
	public void ChangeSEVolume() {
		SoundManager.ChangeSEVolume(m_SEVolume.value);

		m_IsChangeVolume = true;
	}

	/// <summary>
	/// ボリュームを保存する
	/// </summary>
	public void SaveVolume() {
		// Without a change since the sliders were loaded, nothing is written.
		if(!m_IsChangeVolume) {
			return;
		}

		SoundManager.SaveVolume();
	}

	public void PushFollow() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
		
		Application.OpenURL("https://twitter.com/sample_studio");
	}
	
	public void PushOffcial() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

	}
	
	public void PushFeedback() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		WebApiCommonHeader header = new WebApiCommonHeader( );
		
		// The body is a prompt for the user's message followed by a block of identifiers they are
		// asked to leave unchanged: the UUID, app version, platform, OS, OS version and device
		// name.
		string body = "お問い合わせ内容:\n\n\n\n" + "以下はそのまま送信してください\n" + "UUID:" + QCraftWebApiPreference.UUID + "\nApp Version:" + header.AppVersion + "\nPlatform:" + header.PlatformName + "\nOS:" + header.OsName + "\nOS Version:" + header.OsVersion + "\nDevice Name:" + header.DeviceName + "\n";
		SNSManager.SendFeedback("[Q Craft] 問い合わせ","support@app.example", body);
	}
	
	public void PushCredits() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

	}
	
	public void PushLanvivia() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

	}
		
	public void PushCangeDevice() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		// Opens the dialog that creates a handoff code.
		DialogManager.StartDialogCreateHandoffCode();
	}

	public void PushLegal() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

		Application.OpenURL("http://www.app.example/contents/q/craft/policy");
	}
		
	public void PusuRestore() {
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

	}

}
