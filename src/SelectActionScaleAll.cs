/*
 * Implements the drag handle that scales the selected part equally in X and Y. Pressing records a
 * world point and plays the button sound. Each later drag event turns the cursor movement into a
 * scale factor, updates the part's frame and repositions the cursor. Releasing records a history
 * entry if a drag happened.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 全方向に拡大・縮小をするオブジェクトの挙動
/// </summary>
public class SelectActionScaleAll : SelectActionBase {
	//==== 変数定義 ====
	/// <summary>前回のカーソル座標</summary>
	private Vector3 m_PrevPos = Vector3.zero;
	/// <summary>カーソルを押した時の場所</summary>
	private Vector3 m_DownPos = Vector3.zero;
	//==== 関数定義 ====

	/// <summary>
	/// カーソルを押した時の挙動
	/// </summary>
	/// <param name="_eventData">ポインタ情報</param>
	protected override void PointerDown(PointerEventData _eventData) {
		base.PointerDown(_eventData);
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); 	// SE(通常ボタン)

		// 画面のスクリーン座標をワールド座標に変換
		m_DownPos = Camera.main.ScreenToWorldPoint(_eventData.position);
	}

	/// <summary>
	/// カーソルをドラッグした時の挙動
	/// </summary>
	/// <param name="_eventData">ポインタ情報</param>
	protected override void PointerDrag(PointerEventData _eventData) {
		base.PointerDrag(_eventData); // 基底クラスの関数呼び出し
		// The first drag event only records the start point; scaling begins with the next event.
		if (!m_IsDrag) {
			// 押された位置の記録
			m_PrevPos = m_UICamera.ScreenToWorldPoint(_eventData.position);
			m_IsDrag = true;
			return; // ここでは拡大率を変えない
		}

		CraftParts parts = SelectCursor.GetSelectParts();
		if(parts == null) { return; }

		// 現在座標の取得
		Vector3 currentPos = m_UICamera.ScreenToWorldPoint(_eventData.position);

		// 比較用に座標を受け取る
		Vector3 subtraction = (m_PrevPos - currentPos) / 2.0f;
		float subX = subtraction.x; // X座標の移動距離
		float subY = subtraction.y; // Y座標の移動距離

		// パーツの座標を受け取る
		Vector3 partsPos = parts.transform.position;
		// Each axis is flipped by which side of the press point the part lies on, then the larger
		// magnitude wins. For example, prev (1.0, 0.5) and current (0.6, 0.4) halve to (0.2,
		// 0.05); a part right of and above the press keeps the signs, so sub = 0.2 and both scales
		// are multiplied by 1.2.
		if(partsPos.x < m_DownPos.x) {
			subX *= -1;
		}
		if (partsPos.y < m_DownPos.y) {
			subY *= -1;
		}
		// 移動距離を比較して、大きい方だけを優先
		float sub = 0.0f;
		if(Mathf.Abs(subX) > Mathf.Abs(subY)) {
			sub = subX;
		}else {
			sub = subY;
		}

		// 拡大・縮小の比を決める
		float scaleX, scaleY;
		// The factor multiplies the current scale, so it compounds across drag events; z is always
		// reset to 1.
		scaleX = parts.transform.localScale.x * (sub+1);
		scaleY = parts.transform.localScale.y * (sub+1);

		// 拡大・縮小をパーツに適用する
		parts.transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
		parts.UpDateFrameLine();
		// カーソルを更新する
		SelectCursor.Reselect();

		// 座標の記録
		m_PrevPos = currentPos;
	}

	/// <summary>
	/// カーソルを離した時の挙動
	/// </summary>
	/// <param name="_eventData">ポインタ情報</param>
	protected override void PointerUp(PointerEventData _eventData) {
		base.PointerUp(_eventData); // 基底クラスの関数呼び出し
		if(m_IsDrag) {
			// Recorded only when a drag took place, and uses whatever part is selected at release.
			HistoryManager.SetHistorys(SelectCursor.GetSelectParts().GetDeployDataList()); // 履歴を記録
		}
    }
}
