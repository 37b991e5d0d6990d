using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI - 通信中
/// </summary>
public class UIConnecting : DialogBase
{
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Resets scale after the dialog is placed under its parent.
        GetComponent<RectTransform>().localScale = Vector3.one;

        // Marks the dialog as a connection indicator.
        IsConnect = true;
    }
}
