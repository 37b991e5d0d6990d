/*
 * Shows one craft entry in a scrolling list. LoadPrefab creates the entry and calls SetParam.
 * SetParam keeps the CraftDetailData and fills the labels, star gauge and thumbnail from it. The
 * share and detail buttons later pass that same stored data on to DialogManager, so SetParam must
 * run before either button can be used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using jp.co.lanvivia;
using jp.co.lanvivia.physics;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using jp.co.zenvelia.play;

using Self = CraftDataItem;

/// <summary>
/// Craftデータのカタログで使われるランキング奈と
/// </summary>
public class CraftDataItem : MonoBehaviour {

	[SerializeField]
	private Text m_Title = null;
	[SerializeField]
	private Text m_Date = null;
	[SerializeField]
	private Text m_MylistCount = null;
	[SerializeField]
	private Text m_PlayCount = null;
	[SerializeField]
	private Text m_ThumsupCount = null;
	[SerializeField]
	private Image m_Thumbnail = null;
	[SerializeField]
	private GameObject m_Connecting = null;
	[SerializeField]
	private StarGauge m_Star = null;

	private CraftDetailData m_DetailData;
	public CraftDetailData DetailData {
		get { return this.m_DetailData; }
	}

	//外部からステータスを代入するメソッド
	public void SetParam(CraftDetailData _detailData) {
		m_DetailData = _detailData;
		// The date label reads like "MM/dd(day) HH:mm", with the day-of-week text taken from
		// GetDayOfWeekJP. CreatedAt must be text that DateTime.Parse accepts, or this call throws.
		m_Title.text = _detailData.Title;
		DateTime _date = DateTime.Parse(_detailData.CreatedAt);
		m_Date.text = _date.ToString("MM/dd") + "(" + _date.GetDayOfWeekJP() + ") " + _date.ToString("HH:mm");
		m_MylistCount.text = _detailData.MylistCount.ToString("N0");
		// Counts use N0 group separators. The play label adds the clear rate to two decimals, so
		// 1234 plays with 617 clears shows "1,234 (50.00%)".
		m_PlayCount.text = _detailData.PlayedCount.ToString("N0") + " (" + _detailData.GetClearRate().ToString("N2") + "%)";
		m_ThumsupCount.text = _detailData.ThumbsupCount.ToString("N0");
		m_Star.SetLevel(_detailData.StarAggregated);
		this.SetThumbnail(_detailData.Thumbnail);
	}

	//Textureの取得
	public void SetThumbnail(ThumbnailData _thumbnailData) {
		Texture2D _tex = null;
		// The image, its white tint and the hidden connecting indicator are set only when capture
		// loading succeeds. With null data or a failed load, the placeholder stays as it is.
		if(_thumbnailData != null && _thumbnailData.LoadCaptureImage( out _tex )) {
			m_Thumbnail.color = Color.white;
			// The sprite covers ImageWidth by ImageHeight from the texture origin, with its pivot
			// at the centre.
			m_Thumbnail.sprite = Sprite.Create(_tex,
				new Rect(0, 0, _thumbnailData.ImageWidth, _thumbnailData.ImageHeight),
				new Vector2(0.5f, 0.5f));
			this.m_Connecting.SetActive(false);
		}
	}

	//共有ボタンの処理
	public void OnPressShare() {
		DialogManager.StartDialogShareCraftData(m_DetailData.CraftID, m_DetailData.Title, m_DetailData.CraftUserName);
	}

	//詳細ボタンの処理
	public void OnPressDetail() {
		DialogManager.StartDialogCraftDetailData(m_DetailData);
	}

	/// <summary>
	/// プレハブを読み込んでインスタンスを生成する
	/// </summary>
	/// <param name="_parant">HierarchyのParentの座標</param>
	/// <returns>生成したインスタンス</returns>
	public static CraftDataItem LoadPrefab(RectTransform _parant, CraftDetailData _detailData) {
		GameObject _go = Instantiate(Resources.Load("Prefab/01_Menu/Ranking/CraftDataItem")) as GameObject;
		CraftDataItem _comp = _go.GetComponent<CraftDataItem>();
		// SetParam runs before parenting, so the labels are filled as soon as the item is
		// attached.
		_comp.SetParam(_detailData);
		RectTransform _rect = _go.GetComponent<RectTransform>();
		// SetParent with its default arguments keeps the world transform, which can change the
		// local scale, so the scale is reset to one afterwards.
		_rect.SetParent(_parant);
		_rect.localScale = Vector3.one;
		return _comp;
	}
}
