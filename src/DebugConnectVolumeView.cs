/*
 * Shows the DebugConnectVolume counters as text. The upload or download lines are rewritten only
 * when the matching flag is set, and the flag is cleared afterwards so unchanged values are not
 * reformatted every frame. Start destroys this view's own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugConnectVolumeView : MonoBehaviour
{
    public Text m_LastUpload;
    public Text m_LastDownload;
    public Text m_TotalUpload;
    public Text m_TotalDownload;
    public Text m_Total;

    void Start()
    {
        Destroy(this.gameObject);
    }

    private void Update()
    {
        if (DebugConnectVolume.IsUploadUpDate == true)
        {
            m_LastUpload.text = "Last Upload : " + DebugConnectVolume.m_LastUploadVolume + "byte";
            m_TotalUpload.text = "Total Upload : " + DebugConnectVolume.m_TotalUploadVolume + "byte";
            // The combined line is rewritten in both branches because either counter changes it;
            // e.g. 300 up and 200 down gives "Total : 500byte".
            m_Total.text = "Total : " + (DebugConnectVolume.m_TotalUploadVolume + DebugConnectVolume.m_TotalDownloadVolume) + "byte";
            DebugConnectVolume.IsUploadUpDate = false;
        }

        if (DebugConnectVolume.IsDownloadUpDate == true)
        {
            m_LastDownload.text = "Last Download : " + DebugConnectVolume.m_LastDownloadVolume + "byte";
            m_TotalDownload.text = "Total Download : " + DebugConnectVolume.m_TotalDownloadVolume + "byte";
            m_Total.text = "Total : " + (DebugConnectVolume.m_TotalUploadVolume + DebugConnectVolume.m_TotalDownloadVolume) + "byte";
            DebugConnectVolume.IsDownloadUpDate = false;
        }
    }
}
