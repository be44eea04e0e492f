// Stand-in for the unity-webview plug-in's WebViewObject: keeps the page address, margins and
// visibility it is given; no browser is shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> mCallback;
	private string mUrl;
	private int mLeft;
	private int mTop;
	private int mRight;
	private int mBottom;
	private bool mIsVisible;

	public string Url { get { return mUrl; } }
	public int MarginLeft { get { return mLeft; } }
	public int MarginTop { get { return mTop; } }
	public int MarginRight { get { return mRight; } }
	public int MarginBottom { get { return mBottom; } }
	public bool IsVisible { get { return mIsVisible; } }

	public void Init(Action<string> cb)
	{
		mCallback = cb;
	}

	public void LoadURL(string url)
	{
		mUrl = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		mLeft = left;
		mTop = top;
		mRight = right;
		mBottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		mIsVisible = v;
	}
}
