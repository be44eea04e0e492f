// Stand-in for the unity-webview plug-in's WebViewObject: keeps the page address and visibility it is
// given; no browser is shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private string mUrl;
	private bool mIsVisible;

	public string Url { get { return mUrl; } }
	public bool IsVisible { get { return mIsVisible; } }

	// No page runs here, so the page-to-game callback is never called.
	public void Init(Action<string> cb)
	{
	}

	public void LoadURL(string url)
	{
		mUrl = url;
	}

	// Nothing is laid out, so the margins are not kept.
	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
		mIsVisible = v;
	}
}
