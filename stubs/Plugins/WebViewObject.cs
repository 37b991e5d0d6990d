// Stand-in for the web-view plug-in's WebViewObject: keeps the page, margins and visibility it was given; shows nothing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public int[] Margins { get; private set; }
	bool visibility;

	public void Init(Action<string> cb, bool transparent)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new int[] { left, top, right, bottom };
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public bool GetVisibility()
	{
		return visibility;
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}
}
