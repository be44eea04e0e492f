// Stand-in for EZ GUI's SpriteRoot: the sprite base (size, colour, UVs, hidden flag); headless, nothing is drawn.
using UnityEngine;

public abstract class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = Color.white;
	public Rect uvRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
	public Vector2 imageSize;		// pixel size of the sprite's image; the prefab size when not given

	[SerializeField]
	private bool mHidden;

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public Vector2 ImageSize
	{
		get { return imageSize; }
	}

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	public virtual void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public Rect GetUVs()
	{
		return uvRect;
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
	}

	public virtual void Hide(bool tf)
	{
		mHidden = tf;
	}

	public bool IsHidden()
	{
		return mHidden;
	}

	protected virtual void Awake()
	{
		// Without a texture the image is as large as the sprite was made.
		if(imageSize == Vector2.zero)
		{
			imageSize = new Vector2(width, height);
		}
	}
}
