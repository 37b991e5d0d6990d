/*
 * Handles the text-edit action on the selection cursor. Releasing the pointer over a selected text
 * part opens an editor seeded with its text, and the per-frame update polls that editor until it
 * finishes. Devices with a software keyboard use the OS keyboard; others use the in-app
 * DialogTextInput. Changed text is written back, the part's frame is fitted to the new bounds and
 * a history entry is recorded; unchanged text records nothing. SetIcon shows this action only when
 * the selected part is a text part.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using jp.co.lanvivia.physics.craft.define;

/// <summary>
/// テキスト入力をするオブジェクトの挙動
/// </summary>
public class SelectActionTextInput : SelectActionBase {
	//==== 変数定義 ====
	private static SelectActionTextInput m_Instance;
	[SerializeField]
	private RectTransform m_UIRectTransfrom; // UIの位置補正用オブジェクト
	/// <summary>キーボード情報</summary>
	private TouchScreenKeyboard m_Keyboard;
	/// <summary>選択しているオブジェクトの情報</summary>
	private CraftParts m_SelectTextObject;
	//==== 関数定義 ====
	
	/// <summary>
	/// [内部]初期化処理
	/// </summary>
	protected override void AwakeProcess() {
		base.AwakeProcess();

		m_Instance = this;
	}

	/// <summary>
	/// [内部]更新処理
	/// </summary>
	protected override void UpDateProcess() {
		base.UpDateProcess();
		// m_Keyboard and m_SelectTextObject stay set until the keyboard reports done, then both
		// are cleared, so the result is applied only once.
		if(TouchScreenKeyboard.isSupported) {
			// ソフトウェアキーボードに対応してる機種
			if(m_Keyboard == null) { return; }	// キーボード情報がなければ、処理終了
			if (!m_Keyboard.done) { return; }	// キーボード入力終了していなければ、処理終了

			// テキストが違えば、変更する
			if (!m_SelectTextObject.TextMessage.Equals(m_Keyboard.text)) {
				m_SelectTextObject.TextMessage = m_Keyboard.text;
				m_SelectTextObject.UpDateFrameToBounds();
				HistoryManager.SetHistory(m_SelectTextObject.GetDeployData());	// 履歴を記録
			}

			m_Keyboard = null; // キーボード情報を削除
			m_SelectTextObject = null;

		} else {
			// それ以外の機種
			if (DialogTextInput.Instance == null) { return; }
			// Waits until the dialog ends; the dialog is then closed here whether or not the text
			// changed.
			if (!DialogTextInput.IsEnd) { return; }

			string str = DialogTextInput.InputText;

			// テキストが違えば、変更する
			if (!m_SelectTextObject.TextMessage.Equals(str)) {
				m_SelectTextObject.TextMessage = str;
				m_SelectTextObject.UpDateFrameToBounds();
				HistoryManager.SetHistory(m_SelectTextObject.GetDeployData());  // 履歴を記録
			}

			// ダイアログを削除
			DialogTextInput.CloseDialog();
			m_SelectTextObject = null;
		}
	}

	/// <summary>
	/// カーソルを離した時の挙動
	/// </summary>
	/// <param name="_eventData">ポインタ情報</param>
	protected override void PointerUp(PointerEventData _eventData) {
		base.PointerUp(_eventData);
		SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON); // SE(通常ボタン)

		// パーツを選択しているか?
		if(!SelectCursor.IsSelect()) { return; }
		
		// Only a selected part with the text-object tag goes on; it is kept so the update loop can
		// write the edited text back into it.
		CraftParts parts = SelectCursor.GetSelectParts();
		if(parts == null) { return; }

		// 選択中のパーツがテキストパーツかどうか
		if(!parts.CompareTag(Tag.TAG_TEXT_OBJECT)) { return; }

		// 選択中のパーツを取得
		m_SelectTextObject = parts;

		// ソフトウェアキーボードに対応しているかどうか
		if (TouchScreenKeyboard.isSupported) {
			// OSのスクリーンキーボードをつかう機種
			m_Keyboard = TouchScreenKeyboard.Open(m_SelectTextObject.TextMessage, TouchScreenKeyboardType.Default, true, true);
		} else {
			// OSのスクリーンキーボードをつかわない機種
			DialogTextInput.StartDialog(m_UIRectTransfrom, m_SelectTextObject.TextMessage);
		}
	}

	//==== Static関数 ====

	/// <summary>
	/// アイコンの切り替え
	/// </summary>
	public static void SetIcon() {
		if (m_Instance == null) { return; }

		// With nothing selected, the icon's visibility is left as it was.
		if (!SelectCursor.IsSelect()) { return; }

		// 選択中のパーツを取得
		CraftParts parts = SelectCursor.GetSelectParts();

		// テキストパーツならアイコン表示
		m_Instance.gameObject.SetActive(parts.CompareTag(Tag.TAG_TEXT_OBJECT));
    }
}
