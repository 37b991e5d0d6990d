/*
 * Drives one save-slot button in the slot list. Awake caches the child widgets by path.
 * InitSaveSlot numbers the slot and looks up its record in the given list. The thumbnail methods
 * fill the capture image either from the local cache or from a freshly received thumbnail, and
 * they save a fresh one for next time. Tapping the slot opens a confirmation for an existing save;
 * for an empty slot it closes the menu and loads the craft scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SaveSlotCheck : MonoBehaviour {

	private Button m_Button;
	private Image m_ButtonImage;
	private Image m_CraftCapture;
	private Image m_ClearedImage;
	private Text m_IndexText;
	private GameObject m_PublicState;
	private Text m_PublicStateText;
	private GameObject m_Connecting;

	private int m_SlotID;
	public int SlotID{ get { return m_SlotID; } }

	private CraftSlotData m_SlotData;
	public CraftSlotData SlotData{ get { return m_SlotData; } }
	void Awake()
	{
		m_Button = GetComponent<Button>();
		m_ButtonImage = GetComponent<Image>();

		// These child paths must exist in the prefab. A missing one leaves a null Transform, and
		// the next call on it throws.
		Transform tf = transform.FindChild("Capture").FindChild("Image");
		m_CraftCapture = tf.GetComponent<Image>();
		tf = transform.FindChild("Capture").FindChild("Connecting");
		m_Connecting = tf.gameObject;
		tf = transform.FindChild("Cleared");
		m_ClearedImage = tf.GetComponent<Image>();
		tf = transform.Find("Index");
		m_IndexText = tf.GetComponent<Text>();
		tf = transform.Find("Public");
		m_PublicState = tf.gameObject;
		m_PublicStateText = m_PublicState.GetComponentInChildren<Text>();
	}

	public void InitSaveSlot(int _index, List<CraftSlotData> _list)
	{
		m_SlotID = _index;

		// The number is padded to three digits: 7 becomes 007, 42 becomes 042, and 123 stays 123.
		if (m_SlotID < 10)
		{
			m_IndexText.text = "00" + m_SlotID.ToString ();
		}
		else if(m_SlotID < 100)
		{
			m_IndexText.text = "0" + m_SlotID.ToString ();
		}
		else
		{
			m_IndexText.text = m_SlotID.ToString ();
		}
		
		// The listener is added before the data lookup, so empty slots are clickable too.
		m_Button.onClick.AddListener(()=>PushButtonGotoMain());

		// セーブリストが無ければ初期化して終了
		if (_list == null)
		{
			NoneSaveData();
			return;
		} 
		
		// IDからデータを検索
		m_SlotData = null;
		m_SlotData = _list.Find(x => x.SlotNo == m_SlotID);

		// データがなければ初期化して終了
		if (m_SlotData == null)
		{
			NoneSaveData();
			return;
		}
		
		m_ClearedImage.gameObject.SetActive(m_SlotData.ClearFlag);

		// 公開状態の表示
		SetActivePublicState(m_SlotData.PublicFlag);
	}

	/// <summary>
	/// The cache is reused only when its craft ID, app version and creation time all match the slot
	/// and the JSON is still in PlayerPrefs; any mismatch returns false. m_SlotData must be set, so
	/// this suits only slots that hold a save.
	/// </summary>
	public bool IsCachedThumbnail()
	{
		ThumbnailCacheData cacheData = GameData.ThumbnailCacheInfo.List.Find(x => x.SlotNo == m_SlotData.SlotNo);

		if( cacheData == null )
			return false;

		if( cacheData.CraftID != m_SlotData.CraftID )
			return false;

		if( cacheData.AppVersion != m_SlotData.AppVersion )
			return false;

		if( !cacheData.CreatedAt.Equals(m_SlotData.CreatedAt) )
			return false;
		
		if( !PlayerPrefs.HasKey("thum_cache_" + m_SlotData.SlotNo) )
			return false;

		m_SlotData.Thumbnail = new jp.co.lanvivia.physics.craft.ThumbnailData(MiniJSON.Json.Deserialize(PlayerPrefs.GetString("thum_cache_" + m_SlotData.SlotNo)) as Dictionary<string, object>);
		
		Texture2D _tex = null;
		m_SlotData.Thumbnail.LoadCaptureImage(out _tex,m_CraftCapture);
		m_CraftCapture.color = Color.white;

		m_Connecting.SetActive(false);

		return true;
	}

	public void SetThumbnail(jp.co.lanvivia.physics.craft.ThumbnailData _thumbnail)
	{
		if( _thumbnail == null )
			return;
		
		m_SlotData.Thumbnail = _thumbnail;
		Texture2D _tex = null;
		m_SlotData.Thumbnail.LoadCaptureImage(out _tex,m_CraftCapture);
		m_CraftCapture.color = Color.white;

		m_Connecting.SetActive(false);

		// The thumbnail is stored both in GameData's cache list and as JSON under the PlayerPrefs
		// key that IsCachedThumbnail reads, so a later check can reuse it without a request.
		ThumbnailCacheData data = new ThumbnailCacheData(m_SlotData);
		GameData.AddThumbnailCacheData(data);

		Dictionary<string, object> dic = new Dictionary<string, object>();
		m_SlotData.Thumbnail.ToJSON(dic);

		PlayerPrefs.SetString("thum_cache_" + m_SlotData.SlotNo, MiniJSON.Json.Serialize(dic));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// プレイ中や、クラフト中に呼ぶ
	/// </summary>
	public void UpDataSlot()
	{
		if(m_SlotData == null)
		{
			m_ClearedImage.gameObject.SetActive(false);
			SetActivePublicState(false);
			return;
		}
		m_ClearedImage.gameObject.SetActive(m_SlotData.ClearFlag);
		SetActivePublicState(m_SlotData.PublicFlag);
	}

	/// <summary>
	/// データがなかったらこっち
	/// </summary>
	void NoneSaveData()
	{
		// サムネイルは無効化
		m_CraftCapture.enabled = false;

		Sprite[] sprs = Resources.LoadAll<Sprite>("Texture/noneSave");
		m_ButtonImage.sprite = sprs[(int)LANGUAGE_TYPE.JAPANESE];


		m_ClearedImage.gameObject.SetActive(false);
		SetActivePublicState(false);
		m_Connecting.SetActive(false);
	}

	public void PushButtonGotoMain()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		MainMenuManager.IsMoveScene = true;
		SceneStraideData.SelectSaveSlotID = m_SlotID;
		// A slot with data goes through a confirmation dialog. An empty slot starts a new craft
		// directly, with the event system switched off during the transition.
		if(m_SlotData != null)
		{
			SceneStraideData.SlotData = m_SlotData;
			DialogManager.StartDialogConf();
		}
		else
		{
			EventSystemMonitor.SetActive(false);
			StartCoroutine(GotoCraftScene());
		}
	}

	IEnumerator GotoCraftScene()
	{
		yield return new WaitForSeconds(0.25F);

		// メインメニューを閉じる
		MainMenuHeader.CloseHeader();
		MainMenuManager.CloseMenu();

		// 少し待つ
		yield return new WaitForSeconds(0.15F);

		// サムネイルロード処理を中止する
		SlotThumbnailLoader.IsLoadBreak = true;

		// クラフト画面開始設定
		SceneStraideData.NextMenuPage = jp.co.lanvivia.physics.craft.define.MENU_PAGE.CRAFT;
		jp.co.lanvivia.physics.craft.CraftStateManager.CraftStartMode = jp.co.lanvivia.physics.craft.CraftStateManager.PLAY_MODE.CRAFT;

		// ロード開始
		FadeManager.StartFadeOut(() => {
			SceneManager.LoadScene("02_Craft");
		});
	}

	private void SetActivePublicState(bool _flag)
	{
		m_PublicState.SetActive(_flag);

		if(!_flag) return;

		// The status is the leading digit of ReleaseState. For example, 20000005 / 10000000 = 2
		// selects the suspended label. Any other status leaves the text unchanged.
		int status = m_SlotData.ReleaseState / 10000000;
		
		if(status == 1)
		{
			m_PublicStateText.text = "公開中";
		}
		else if(status == 2)
		{
			m_PublicStateText.text = "公開停止中";
		}
		else if(status == 3)
		{
			m_PublicStateText.text = "審査中";
		}
	}
}
