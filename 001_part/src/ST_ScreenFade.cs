/*
 * Singleton full-screen fade overlay, drawn in OnGUI as a 1x1 texture stretched over the screen
 * with an animated alpha. Fade(false) moves alpha toward 1 to cover the screen, and Fade(true)
 * moves it toward 0. Update steps alpha each frame until it reaches 0 or 1, then stops, disables
 * the component when alpha is 0, and sends the stored callback message. Fade re-enables the
 * component, which lets Update and OnGUI run again.
 */
using UnityEngine;

public class ST_ScreenFade : ST_Singleton<ST_ScreenFade>
{
    private Texture2D mTexture2D = null;
    private Rect mRect = new Rect();
    private Color mColor = Color.white;
    private float mFadeSeconds = 0.0f;
    private bool mIsFading = false;
    /// <summary>
    /// +1 raises alpha toward opaque and -1 lowers it toward clear.
    /// </summary>
    private float mDirection = 1.0f;

    private GameObject mCallbackObject = null;
    private string mCallbackMessage = null;

    public void SetSeconds(float iSeconds)
    {
        mFadeSeconds = iSeconds;
    }

    public float GetSeconds()
    {
        return mFadeSeconds;
    }

    public bool IsFading()
    {
        return mIsFading;
    }

    public void SetColor(Color iColor)
    {
        // Changes the overlay's RGB through the texture; alpha still comes from mColor, because
        // GUI.color multiplies the texture. Requires Initialize to have created the texture.
        mTexture2D.SetPixel(0, 0, iColor);
        mTexture2D.Apply();
    }

    public void Fade(bool iIn)
    {
        Fade(iIn, null, null);
    }

    public void Fade(bool iIn, GameObject iCallbackObject, string iCallbackMessage)
    {
        GetInstance().enabled = true;

        mIsFading = true;
        mDirection = (iIn ? -1.0f : 1.0f);

        mCallbackObject = iCallbackObject;
        mCallbackMessage = iCallbackMessage;
    }

    protected override void Initialize()
    {
        mTexture2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        mTexture2D.SetPixel(0, 0, Color.black);
        mTexture2D.Apply();

        mRect.x = 0.0f;
        mRect.y = 0.0f;
        mRect.width = Screen.width;
        mRect.height = Screen.height;

        mColor = Color.white;
        mColor.a = 1.0f;

        mFadeSeconds = 0.5f;

        mIsFading = false;
        mDirection = 1.0f;
    }

    private void Update()
    {
        if (mIsFading)
        {
            // Example: with mFadeSeconds 0.5 and a deltaTime of 1/60, alpha moves about 0.033 per
            // frame, so a full fade takes about 30 frames; the clamp makes the value land exactly
            // on 0 or 1 so the equality test below matches.
            mColor.a = Mathf.Clamp(mColor.a + ((Time.deltaTime / mFadeSeconds) * mDirection), 0.0f, 1.0f);
            if ((mColor.a == 0.0f) || (mColor.a == 1.0f))
            {
                mIsFading = false;
                // The component stays enabled while opaque so the overlay keeps being drawn.
                GetInstance().enabled = !(mColor.a == 0.0f);

                if (mCallbackObject != null)
                {
                    // The fields are cleared before SendMessage, so a callback that starts a new
                    // Fade keeps the callback it sets.
                    var tCallbackObject = mCallbackObject;
                    var tCallbackMessage = mCallbackMessage;
                    mCallbackObject = null;
                    mCallbackMessage = null;
                    tCallbackObject.SendMessage(tCallbackMessage);
                }
            }
        }
    }

    private void OnGUI()
    {
        // The size is refreshed on every GUI pass so the overlay follows resolution changes.
        mRect.width = Screen.width;
        mRect.height = Screen.height;

        var tColor = GUI.color;
        GUI.color = mColor;
        GUI.DrawTexture(mRect, mTexture2D);
        GUI.color = tColor;
    }
}
