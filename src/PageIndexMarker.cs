/*
 * Builds a vertical column of page markers under the live instance, spaces them evenly around
 * zero, and highlights the current page. Awake registers the instance. Init creates one marker
 * prefab per page, AddPagePoint appends one more and re-spaces them all, and SetPagePoint
 * recolours every marker against one index. Each static call returns quietly when no instance has
 * woken yet.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageIndexMarker : MonoBehaviour
{
	// シングルトン
	private static PageIndexMarker m_Instance;

	/// <summary>
	/// Above this many markers the spacing shrinks from 50 to 30, which keeps the column compact.
	/// </summary>
	private const int LIMIT_POINT_NUM = 5;

	private List<PagePoint> m_MarkerList = new List<PagePoint>();

	private void Awake()
	{
		m_Instance = this;
	}

	// 数だけマーカーを生成
	public static void Init(int _pageNum, MenuPageCraft _pageSelect)
	{
		if(m_Instance == null)
		{
			return;
		}

		const float MARGIN_VAL = 50f;
		const float outMARGIN_VAL = 30f;

		float margin = _pageNum > LIMIT_POINT_NUM ? outMARGIN_VAL : MARGIN_VAL;

		for(int i = 0; i < _pageNum; i++)
		{
			// Positions are symmetric around zero. For 3 pages the margin is 50, and (2*25) - i*50
			// gives 50, 0, -50. For 6 pages the margin is 30, which gives 75, 45, 15, -15, -45,
			// -75.
			float posY = ((_pageNum - 1) * (margin / 2)) - i * margin;	// 上から生成

			GameObject prefab = Instantiate( Resources.Load("Prefab/01_Menu/Craft/IndexMarker") ) as GameObject;
			prefab.name = "Page" + i;
			PagePoint indexMarker = prefab.GetComponent<PagePoint>();
			indexMarker.Init(m_Instance.GetComponent<RectTransform>(), i, posY, _pageSelect);
			indexMarker.ChangeColor(0);
			m_Instance.m_MarkerList.Add(indexMarker);
		}
	
		// A single page needs no indicator, so the whole column is hidden.
		if(_pageNum <= 1)
		{
			m_Instance.gameObject.SetActive(false);
		}
	}

	public static void SetPagePoint(int _index)
	{
		if(m_Instance == null)
		{
			return;
		}

		if(m_Instance.m_MarkerList == null)
		{
			return;
		}

		if(_index < 0)
		{
			return;
		}

		if(_index >= m_Instance.m_MarkerList.Count)
		{
			return;
		}

		for(int i = 0; i < m_Instance.m_MarkerList.Count; i++)
		{
			m_Instance.m_MarkerList[i].ChangeColor(_index);
		}
	}

	public static void AddPagePoint(MenuPageCraft _pageSelect)
	{
		if(m_Instance == null)
		{
			return;
		}

		m_Instance.gameObject.SetActive(true);

		// 新規で追加
		GameObject prefab = Instantiate( Resources.Load("Prefab/01_Menu/Craft/IndexMarker") ) as GameObject;
		int index = m_Instance.m_MarkerList.Count;
		prefab.name = "Page" + index;
		PagePoint indexMarker = prefab.GetComponent<PagePoint>();
		indexMarker.Init(m_Instance.GetComponent<RectTransform>(), index, 0, _pageSelect);
		m_Instance.m_MarkerList.Add(indexMarker);

		// 上から生成していく
		const float MARGIN_VAL = 50f;
		const float outMARGIN_VAL = 30f;
		float margin = m_Instance.m_MarkerList.Count > LIMIT_POINT_NUM ? outMARGIN_VAL : MARGIN_VAL;
		for(int i = 0; i < m_Instance.m_MarkerList.Count; i++)
		{
			float posY = ((m_Instance.m_MarkerList.Count - 1) * (margin / 2)) - i * margin;	// 上から生成
			m_Instance.m_MarkerList[i].SetPosition(posY);
		}

		// After the append, Count - 2 is the marker that was last before the new one. If the list
		// was empty, the index is -1 and SetPagePoint changes no colour.
		SetPagePoint(m_Instance.m_MarkerList.Count - 2);
	}
}
