/*
 * Represents a single page marker. Init parents and places it and caches its Icon image, so Init
 * must run before ChangeColor. ChangeColor shows white only when the given index is the marker's
 * own and gray otherwise. PushPoint plays the button sound and passes the marker's index to the
 * MenuPageCraft's GotoPage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagePoint : MonoBehaviour
{
	Image m_Image;
	MenuPageCraft m_PageSelect;

	[SerializeField]
	int m_Index = -1;

	public void Init(RectTransform _rt, int _index, float _y, MenuPageCraft _pageSelect)
	{
		m_Index = _index;

		// 設定
		RectTransform rt = GetComponent<RectTransform>();
		rt.SetParent (_rt);
		rt.anchoredPosition3D = new Vector3(0, _y, 0);
		rt.localScale = Vector3.one;

		m_Image = transform.FindChild("Icon").GetComponent<Image>();

		m_PageSelect = _pageSelect;
	}

	public void SetPosition(float _y)
	{
		RectTransform rt = GetComponent<RectTransform>();
		rt.anchoredPosition3D = new Vector3(0, _y, 0);
		rt.localScale = Vector3.one;
	}

	/// <summary>
	/// カラーを切り替える.
	/// </summary>
	/// <param name="_index">Index.</param>
	public void ChangeColor(int _index)
	{
		m_Image.color = (m_Index == _index) ? Color.white : Color.gray;
	}

	public void PushPoint()
	{
		SoundManager.PlaySE( SoundManager.SEDATA.SE_BUTTON );

		m_PageSelect.GotoPage(m_Index);
	}
}
