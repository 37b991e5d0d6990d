/*
 * Adds press-and-hold repeat to a Unity Button: while the pointer stays down, Update invokes
 * onClick on a timer, and releasing, leaving or hiding the button stops it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HistoryMoveButton : Button
{
    private bool m_Pushed;
    private System.DateTime m_PushTime;

    // Update
    void Update()
    {
        if (m_Pushed == false)
        {
            return;
        }
        // OnPointerDown sets the time 250 ms in the future, so the first repeat fires 500 ms after
        // the press and later ones every 250 ms.
        if ((System.DateTime.Now - m_PushTime).TotalMilliseconds < 250.0d)
        {
            return;
        }
        onClick.Invoke();
        m_PushTime = System.DateTime.Now;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        m_Pushed = true;
        m_PushTime = System.DateTime.Now.AddMilliseconds(250.0d);
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        m_Pushed = false;
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        m_Pushed = false;
    }

    /// <summary>
    /// ボタンの表示切り替え
    /// </summary>
    public void SetActive(bool _flag)
    {
        if (_flag == false)
        {
            // Clearing the flag before deactivating stops a hidden button from resuming repeats
            // when it is shown again.
            m_Pushed = false;
        }
        gameObject.SetActive(_flag);
    }
}
