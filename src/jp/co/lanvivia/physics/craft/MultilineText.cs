/*
 * Sizes a Text's layout height to fit its wrapped lines. Each frame it compares the text with the
 * last value seen, and only on a change it lays the text out at the element's preferred width. It
 * then sets the preferred height to font size times line count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.lanvivia.physics.craft {
	/// <summary>
	/// ラインの文幅を指定して、行数に合わせた高さをレイアウト要素に設定する
	/// </summary>
	[RequireComponent(typeof(Text))]
	[RequireComponent(typeof(LayoutElement))]
	public class MultilineText : MonoBehaviour {

		Text text;
		LayoutElement layoutElement;

		/// <summary>
		/// Starts empty, so any non-empty text is measured on the first Update.
		/// </summary>
		string prevText = string.Empty;

		void Awake() {
			text = GetComponent<Text>();
			layoutElement = GetComponent<LayoutElement>();
		}

		void Update() {
			if(!prevText.Equals(text.text)) {
				UpdateText();
			}
		}

		void UpdateText() {
			prevText = text.text;

			TextGenerator tg = new TextGenerator();
			// A height of 0 leaves only the preferred width to limit wrapping.
			var settings = text.GetGenerationSettings(new Vector2(layoutElement.preferredWidth, 0));
			tg.Populate(text.text , settings);

			//レイアウト要素の設定を更新
			layoutElement.preferredHeight = (text.fontSize * tg.lineCount);
		}
	}
}
