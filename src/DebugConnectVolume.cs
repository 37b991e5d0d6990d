/*
 * Keeps running upload and download byte counts in static fields. Each setter stores the latest
 * amount, adds it to its total and raises a flag that tells a view to redraw.
 */
using UnityEngine;

public class DebugConnectVolume
{
    /// <summary>
    /// Both flags start true, so the first view update draws the initial values.
    /// </summary>
    public static bool IsUploadUpDate = true;
    public static bool IsDownloadUpDate = true;

    public static long m_TotalUploadVolume;
    public static long m_TotalDownloadVolume;
    public static long m_LastUploadVolume;
    public static long m_LastDownloadVolume;

    public static void SetLastUpLoadVolume(long _volume)
    {
        m_LastUploadVolume = _volume;
        m_TotalUploadVolume += _volume;
        IsUploadUpDate = true;
    }

    public static void SetLastDownLoadVolume(long _volume)
    {
        m_LastDownloadVolume = _volume;
        m_TotalDownloadVolume += _volume;
        IsDownloadUpDate = true;
    }
}
