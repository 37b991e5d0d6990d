/*
 * Shows download progress from the scene's ResourceDownloader. Each frame, Update turns its
 * Progress into a percentage text and a bar width, while a coroutine started in Init animates the
 * dots after "Downloading" until ClosedProcess stops it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// UI - ダウンロード中
/// </summary>
public class UIDownloading : DialogBase
{
    private ResourceDownloader m_Downloader = null;
    [SerializeField] private Text m_DownloadingText = null;
    [SerializeField] private Text m_ProgressText = null;
    [SerializeField] private Image m_ProgressBar = null;

    /// <summary>
    /// Cleared by ClosedProcess, which ends the text coroutine's loop.
    /// </summary>
    private bool m_IsDownloading = true;

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        if(m_Downloader == null)
        {
            return;
        }

        // 進捗率取得
        float progress = m_Downloader.Progress;
        // The "0%" format scales by 100 and rounds, e.g. 0.456 shows as "46%".
        m_ProgressText.text = progress.ToString("0%");

        // プログレスバー表示更新
        float barSize = 640f * progress;
        // For progress 0.5 the bar is 320 by 20 and its anchored x is 162, half the width plus 2.
        m_ProgressBar.GetComponent<RectTransform>().sizeDelta = new Vector2(barSize, 20f);
        m_ProgressBar.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(barSize / 2f + 2f, 0f, 0f);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        GetComponent<RectTransform>().localScale = Vector3.one;

        // Needs a scene object named "ResourceDownloader" that carries that component.
        GameObject rdobj = GameObject.Find("ResourceDownloader");
        m_Downloader = rdobj.GetComponent<ResourceDownloader>();

        StartCoroutine(UpdateProgressText());
    }

    /// <summary>
    /// 閉じる処理
    /// </summary>
    protected override void ClosedProcess()
    {
        base.ClosedProcess();

        m_IsDownloading = false;
    }

    /// <summary>
    /// テキスト更新
    /// </summary>
    private IEnumerator UpdateProgressText()
    {
        // フレームカウンター
        int downLoadAnimationCount = 0;
        // 終端
        int periodNum = 0;

        m_DownloadingText.text = "Downloading";

        while(m_IsDownloading)
        {
            downLoadAnimationCount++;

            // Every 30 frames periodNum steps 1, 2, 3, 0, giving one to three dots and then none;
            // the first 30 frames show no dots.
            if(downLoadAnimationCount >= 30)
            {
                // カウンターリセット
                downLoadAnimationCount = 0;

                // 終端カウンター更新
                periodNum++;
                if(periodNum > 3)
                {
                    periodNum = 0;
                }

                m_DownloadingText.text = "Downloading" + DownloadStringAnimation(periodNum);
            }

            yield return null;
        }

    }

    /// <summary>
    /// "Downloading..."生成処理
    /// </summary>
    private string DownloadStringAnimation(int _periodNum)
    {
        // Builds _periodNum dots; zero or less gives an empty string.
        string result = string.Empty;

        for(int i = 0; i < _periodNum; ++i)
        {
            result += ".";
        }

        return result;
    }
}
