/*
 * Asks the user to share either their crafter profile or one craft. A Set method chooses the share
 * type and prebuilds the post text, and the Twitter or LINE button sends that text through
 * ShareSnsConnector. Init sets up the SNS connector and marks the dialog as held, and IsClosedHold
 * is cleared only when the close button is pressed. One of the two Set methods must run before a
 * share button is pressed, since they are what fill m_ShareText and m_ShareType.
 */
using System;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログ - 共有選択
/// </summary>
public class DialogShare : DialogBase
{
    /// <summary>
    /// Chosen by the last Set call; PushTwitter posts text only for USER_INFO and text with a craft
    /// picture for every other value.
    /// </summary>
    private SHARE_TYPE m_ShareType;

    [SerializeField] private Text m_Message;            // メッセージテキスト
    private long m_CraftID = 0;
    [SerializeField] private string m_PlayUrl = "http://goo.gl/DiZwB3";
    [SerializeField] private string m_CraftUrl = "http://goo.gl/zqjGu5";
    [SerializeField] private string m_HashTag = "#qcraft";

    private string m_ShareText = string.Empty;      // 公開文章

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        IsClosedHold = true;
        ShareSnsConnector.Instance.InitSNS();
    }

    public void SetShareUserData(string _userName,
        										int _uploadCount,
        										int _thumbsupCount)
    {
        m_ShareType = SHARE_TYPE.USER_INFO;

        m_Message.text = "Share the Q crafter to your friends?";

        // The text is rebuilt from empty, e.g. user "A" with 3 uploads and 5 likes gives the
        // quoted line, then the crafter, upload and like lines, a blank line, and the play and
        // craft prompts, each followed by its URL.
        m_ShareText = string.Empty;
        m_ShareText += "\"You also try !!\"" + Environment.NewLine;
        m_ShareText += "クラフター：" + _userName + Environment.NewLine;
        m_ShareText += "アップロード：" + _uploadCount + Environment.NewLine;
        m_ShareText += "いいね；" + _thumbsupCount + Environment.NewLine;

        m_ShareText += Environment.NewLine;
        m_ShareText += "あそぶ？" + Environment.NewLine;
        m_ShareText += m_PlayUrl + Environment.NewLine;
        m_ShareText += "つくる？" + Environment.NewLine;
        m_ShareText += m_CraftUrl;
    }

    public void SetShareCraftData(long _craftId, string _title, string _userName)
    {
        m_ShareType = SHARE_TYPE.CRAFT_DATA;
        // Kept for the picture post in menu mode; the same ID also appears in the text after
        // "No.".
        m_CraftID = _craftId;

        m_Message.text = "Share this Q to your friends?";

        m_ShareText = string.Empty;
        m_ShareText += "\"I uploaded it !!\"" + Environment.NewLine;
        m_ShareText += "No." + _craftId + "：" + _title + Environment.NewLine;
        m_ShareText += "by " + _userName + Environment.NewLine;

        m_ShareText += Environment.NewLine;
        m_ShareText += "あそぶ？" + Environment.NewLine;
        m_ShareText += m_PlayUrl + Environment.NewLine;
        m_ShareText += "つくる？" + Environment.NewLine;
        m_ShareText += m_CraftUrl;

    }

    public void PushTwitter()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        IsClosedHold = true;

        if(m_ShareType == SHARE_TYPE.USER_INFO)
        {
            ShareSnsConnector.Instance.PostToTwitter(m_ShareText + Environment.NewLine + m_HashTag);
        }
        else
        {
            // In menu mode the picture uses the ID given to SetShareCraftData; otherwise it uses
            // the ID the loader recorded for the last upload.
            if(CraftStateManager.PlayMode == CraftStateManager.PLAY_MODE.MENU)
            {
                ShareSnsConnector.Instance.PostToTwitterWithPicture(m_ShareText + Environment.NewLine + m_HashTag, m_CraftID);
            }
            else
            {
                ShareSnsConnector.Instance.PostToTwitterWithPicture(m_ShareText + Environment.NewLine + m_HashTag, CraftDataConnectLoader.Instance.LastUploadCraftID);
            }
        }
    }

    public void PushLine()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);

        // LINE gets m_ShareText as built, without the newline and hashtag added for Twitter.
        ShareSnsConnector.Instance.PostToLine(m_ShareText);
    }

    /// <summary>
    /// 「閉じる」ボタン押下
    /// </summary>
    public void PushClose()
    {
        SoundManager.PlaySE(SoundManager.SEDATA.SE_BUTTON);
        IsClosedHold = false;
        CloseDialog();
    }
}
