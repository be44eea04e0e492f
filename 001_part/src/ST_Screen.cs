/*
 * Sets which orientations the device may auto-rotate to. ALL allows all four, PORTRAIT allows both
 * portrait and LANDSCAPE allows both landscape. DEFAULT clears all four flags and leaves
 * Screen.orientation unchanged, while the other values set it to AutoRotation.
 */
using UnityEngine;

public static class ST_Screen
{
    // 画面向き
    public enum Orientation
    {
        DEFAULT,
        PORTRAIT,
        LANDSCAPE,
        ALL,
    }

    public static void SetOrientation(Orientation iOrientation)
    {
        Screen.autorotateToPortrait = (iOrientation == Orientation.ALL) || (iOrientation == Orientation.PORTRAIT);
        Screen.autorotateToPortraitUpsideDown = (iOrientation == Orientation.ALL) || (iOrientation == Orientation.PORTRAIT);
        Screen.autorotateToLandscapeLeft = (iOrientation == Orientation.ALL) || (iOrientation == Orientation.LANDSCAPE);
        Screen.autorotateToLandscapeRight = (iOrientation == Orientation.ALL) || (iOrientation == Orientation.LANDSCAPE);

        // The autorotate flags take effect only while Screen.orientation is AutoRotation.
        if (iOrientation != Orientation.DEFAULT)
        {
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
    }
}
