/*
 * Shows one user's statistics. InitData writes the name and ID labels, clears the scroll list, and
 * rebuilds six labelled rows from the counts. The record is also kept for the share button, so
 * OnPressShare needs InitData to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingUserData : MonoBehaviour {

	[SerializeField]
	private Text m_NameText;

	[SerializeField]
	private Text m_UserIDText;

	[SerializeField]
	private ScrollRect m_DataListView;

	/// <summary>初期化しているかどうか</summary>
	private bool m_IsInitialized;
	public bool IsInitialized{ get{ return m_IsInitialized; } }

       
	/// <summary>ランキングのアイテムの元が入っているコンテナ</summary>
	private UserData m_UserData = null;

	public void InitData(UserData _userData)
	{
		m_UserData = _userData;

		m_NameText.text = _userData.Name;
		m_UserIDText.text = _userData.UserID.ToString ();

		// Old rows are removed first, so a reload after a name change does not duplicate them.
		// Destroy takes effect at the end of the frame, so destroying children does not disturb
		// this loop over them.
		foreach( Transform child in m_DataListView.content )
		{
			if( child == null )
				return;
			Destroy (child.gameObject);
		}

		// The N0 format groups thousands and drops decimals. For example, 12345 becomes 12,345 in
		// a culture that uses commas.
		UserDataItem.LoadPrefab (m_DataListView.content, "アップロード回数", _userData.UploadCount.ToString("N0"),string.Empty);
		UserDataItem.LoadPrefab (m_DataListView.content, "公開問題数",       _userData.ReleaseCount.ToString("N0"),string.Empty);
		UserDataItem.LoadPrefab (m_DataListView.content, "プレイされた回数", _userData.PlayCount.ToString("N0"), string.Empty);
		UserDataItem.LoadPrefab (m_DataListView.content, "クリアされた回数", _userData.ClearCount.ToString("N0"), string.Empty);
		UserDataItem.LoadPrefab (m_DataListView.content, "マイリスト登録回数",_userData.MylistCount.ToString("N0"), string.Empty);
		UserDataItem.LoadPrefab (m_DataListView.content, "「いいね」された数", _userData.ThumbsupCount.ToString("N0"), string.Empty);

		m_IsInitialized = true;
	}

	public void OnPressShare()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );
		DialogManager.StartDialogShareUserInfo(m_UserData.Name,m_UserData.UploadCount,m_UserData.ThumbsupCount);
	}

	public string GetUserName()
	{
		if (m_NameText == null)
			return string.Empty;

		return m_NameText.text;
	}
}//RankingUserData
