/*
 * Edits the current slot's title, tag and description and sends the changes through
 * CraftInformationConnecter. Init fills the fields from SceneStraideData.SlotData. PushOk reads
 * them back, and EndEditTitle removes line breaks from the title.
 */
using UnityEngine;
using UnityEngine.UI;

// ========== 共有コード---情報編集ダイアログクラス ==========
public class DialogInfoEdit : DialogBase
{
    // ========== インスペクター情報の定義 ==========
    [SerializeField]
    private InputField m_TitleEdit;             // 編集--タイトル
    [SerializeField]
    private Dropdown m_Tag;                     // 編集--タグ
    [SerializeField]
    private InputField m_CommentEdit;           // 編集--説明文

    private string CheckTextSizeLimit(string _text, int _limit)
    {
        // Returns text within the limit unchanged and cuts anything longer, so "abcdef" with a
        // limit of 4 gives "abcd".
        if (_text.Length <= _limit)
        {
            return _text;
        }

        return _text.Substring(0, _limit);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // The options are added before the value is set. The tag ID is then used directly as the
        // dropdown index.
        m_Tag.AddOptions(CategoryTagManager.GetTagListToUsable());
        m_TitleEdit.text = SceneStraideData.SlotData.Title;
        m_Tag.value = SceneStraideData.SlotData.CategoryTagID;
        m_CommentEdit.text = SceneStraideData.SlotData.Description;
    }

    /// <summary>
    /// 編集内容をサーバーに反映
    /// </summary>
    public void PushOk()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // The tag ID is found from the selected caption text by name, not from the dropdown index.
        CraftInformationConnecter.StartUpdateCraftInformation(m_TitleEdit.text, 
                                                              CategoryTagManager.GetTagID(m_Tag.captionText.text), 
                                                              m_CommentEdit.text, 
                                                              false);
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void PushCancel()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        CloseDialog();
    }

    /// <summary>
    /// タイトルの改行を除去
    /// </summary>
    public void EndEditTitle()
    {
        // Only "\n" characters are removed, so "ab\ncd" becomes "abcd".
        m_TitleEdit.text = m_TitleEdit.text.Replace("\n", string.Empty);
    }
}
