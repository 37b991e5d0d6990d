/*
 * Wraps a single WebViewObject that Init creates on a new GameObject; the methods other than Init
 * return at once while no instance exists, and margins given in a 960 by 640 layout are scaled to
 * the screen.
 */
using System;
using UnityEngine;

public class WebViewManager
{
	private static WebViewObject m_Instance;

	public static void Init()
	{
		if (m_Instance != null)
		{
			return;
		}

		GameObject go = new GameObject("WebView");
		m_Instance = go.AddComponent<WebViewObject>();

		m_Instance.Init(null, true);
	}

	public static void SetMargins(int _left, int _top, int _right, int _bottom)
	{
		if (m_Instance == null)
		{
			return;
		}

		// ネイティブの解像度へ変換するする
		float _rateX = Screen.width / 960.0f;
		// On a 1920 by 1280 screen both rates are 2, so a left margin of 10 becomes 20; the int
		// cast drops fractions.
		float _rateY = Screen.height / 640.0f;

		_left = (int)(_left * _rateX);
		_right = (int)(_right * _rateX);

		_top = (int)(_top * _rateY);
		_bottom = (int)(_bottom * _rateY);


		m_Instance.SetMargins(_left, _top, _right, _bottom);
	}

	public static void SetURL(string _url)
	{
		if (m_Instance == null)
		{
			return;
		}

		m_Instance.LoadURL(_url);
	}

	public static void SetActive(bool _flag)
	{
		if (m_Instance == null)
		{
			return;
		}

		if (_flag)
		{
			if (!m_Instance.GetVisibility())
			{
				m_Instance.SetVisibility(true);
			}
		}
		else
		{
			if (m_Instance.GetVisibility())
			{
				m_Instance.SetVisibility(false);
			}
		}
	}

	public static void ChangeCallback(Action<float[]> cb)
	{
	}

	public static void RemoveWebView()
	{
		if (m_Instance == null)
		{
			return;
		}

		// The page is blanked and hidden, but the instance is kept for reuse.
		m_Instance.LoadURL("about:blank");
		m_Instance.SetVisibility(false);
	}
}
