/*
 * Keeps several game clocks in one singleton: Unity's scaled time, fixed-step time, a frame clock
 * that advances a fixed 1/FPS per update and stops while paused, a real-time clock measured with
 * DateTime, and a frame clock that advances 1/FPS even while paused. Each UpdateTimes call
 * advances one frame and each UpdateFixedTimes call one fixed step, and the class never calls them
 * itself. Pause and time scale are combined into Unity's Time.timeScale. Static helpers split
 * seconds into hours, minutes and seconds and format them as text.
 */
#region Using

using UnityEngine;

using System;

#endregion

public class ST_Time : ST_Singleton<ST_Time>
{
    //================================================================================
    // Parameters ---------------------------------
    //================================================================================
    [Serializable]
    public class Parameters
    {
        public int FPS = 60;
    }

    //================================================================================
    // Private ---------------------------------
    //================================================================================
    private int      mFPS;
    /// <summary>
    /// Equals 1 / mFPS, which at 60 FPS is about 0.0167 seconds.
    /// </summary>
    private float    mSPF; // Seconds Per Frame

    private float    mTimeScale;
    private bool     mIsPause;

    private float    mTime;             // 経過時間（TimeScale  が影響）
    private float    mDeltaTime;
    private float    mFixedTime;
    private float    mFixedDeltaTime;
    private float    mFrameTime;        // 経過時間（TimeScale, Pause が影響）
    private float    mFrameDeltaTime;
    private float    mRealTime;         // 経過時間（TimeScale, Pause の影響を受けずにシステム時間で計算）
    private float    mRealDeltaTime;
    private float    mRealFrameTime;    // 経過時間（TimeScale, Pause の影響を受けずにシステム時間で計算、かつフレームレート保証）
    private float    mRealFrameDeltaTime;

    private DateTime mLastUpdateDateTime;

    //================================================================================
    // Public ---------------------------------
    //================================================================================
    public void  SetTimeScale(float iScale)
    {
        mTimeScale = iScale;
        UpdateTimeScale();
    }

    public float GetTimeScale() { return mTimeScale; }

    public void  SetPause(bool iIs)
    {
        mIsPause = iIs;
        UpdateTimeScale();
    }

    public bool  IsPause()      { return mIsPause;  }

    public float GetTime()      { return mTime;          }
    public float GetDeltaTime() { return mDeltaTime;     }

    public float GetFixedTime()      { return mFixedTime;      }
    public float GetFixedDeltaTime() { return mFixedDeltaTime; }

    public float GetFrameTime()      { return mFrameTime;      }
    public float GetFrameDeltaTime() { return mFrameDeltaTime; }

    public float GetRealTime()       { return mRealTime;       }
    public float GetRealDeltaTime()  { return mRealDeltaTime;  }

    public void SetFPS(int iFPS)
    {
        mFPS = iFPS;
        // With an FPS of zero, this float division gives infinity, and the frame clocks then add
        // that on every update.
        mSPF = 1.0f / mFPS;

        // Also asks Unity to render at this rate, so that the fixed step of the frame clocks
        // matches the requested frame rate.
        Application.targetFrameRate = mFPS;
    }

    public static void SplitSeconds(ref int oMinutes, ref float ioSeconds)
    {
        // The minutes are cut to whole numbers but ioSeconds keeps its fraction: 125.5 gives 2
        // minutes and 5.5 seconds.
        int lSeconds = (int)ioSeconds;

        oMinutes = lSeconds / 60;
        ioSeconds -= oMinutes * 60;
    }

    public static void SplitSeconds(ref int oMinutes, ref int oSeconds, float iSeconds)
    {
        // The fraction is dropped entirely: 125.9 gives 2 minutes and 5 seconds.
        oSeconds = (int)iSeconds;
        oMinutes = oSeconds / 60;
        oSeconds = oSeconds % 60;
    }

    public static void SplitSeconds(ref int oHours, ref int oMinutes, ref float ioSeconds)
    {
        // The minutes from the two-part split are split again: 3725.5 gives 62 minutes, then 1
        // hour, 2 minutes and 5.5 seconds.
        SplitSeconds(ref oMinutes, ref ioSeconds);

        oHours   = oMinutes / 60;
        oMinutes = oMinutes % 60;
    }

    public static void SplitSeconds(ref int oHours, ref int oMinutes, ref int oSeconds, float iSeconds)
    {
        SplitSeconds(ref oMinutes, ref oSeconds, iSeconds);

        oHours   = oMinutes / 60;
        oMinutes = oMinutes % 60;
    }

    /// <summary>
    /// Builds a .NET custom numeric format. Doubled braces in iFormat survive as literal braces,
    /// and {0} becomes a dot followed by iDecimals zeros, so "{{0:0{0}}}" with 2 gives "{0:0.00}".
    /// </summary>
    public static string GetDecimalFormat(string iFormat, int iDecimals)
    {
        string lDecimalFormat = ".";
        for (int i = 0; i < iDecimals; i++)
        {
            lDecimalFormat += "0";
        }

        return (string.Format(iFormat, lDecimalFormat));
    }

    public static string SecondsToStringS(float iSeconds, int iDecimals)
    {
        // 5.5 with 2 decimals gives 5.50, using the current culture's decimal separator.
        string lFormat = GetDecimalFormat("{{0:0{0}}}", iDecimals);
        return (string.Format(lFormat, iSeconds));
    }

    public static string SecondsToStringMS(float iSeconds, int iDecimals)
    {
        int lMinutes = 0;
        SplitSeconds(ref lMinutes, ref iSeconds);

        string lFormat = GetDecimalFormat("{{0}}:{{1:0{0}}}", iDecimals);
        // 125.5 with 1 decimal gives 2:5.5, because the seconds get no second leading digit.
        return (string.Format(lFormat, lMinutes, iSeconds));
    }

    public static string SecondsToStringHMS(float iSeconds, int iDecimals)
    {
        int lHours   = 0;
        int lMinutes = 0;
        SplitSeconds(ref lHours, ref lMinutes, ref iSeconds);

        // Minutes are padded to two digits but seconds are not, so 3725.5 with 1 decimal gives
        // 1:02:5.5.
        string lFormat = GetDecimalFormat("{{0}}:{{1:00}}:{{2:0{0}}}", iDecimals);
        return (string.Format(lFormat, lHours, lMinutes, iSeconds));
    }

    //================================================================================
    // Messages ---------------------------------
    //================================================================================
    protected override void Initialize()
    {
        mFPS                = 0;
        mSPF                = 0;

        mTimeScale          = 1;
        mIsPause            = false;

        mTime               = 0;
        mDeltaTime          = 0;
        mFixedTime          = 0;
        mFixedDeltaTime     = 0;
        mFrameTime          = 0;
        mFrameDeltaTime     = 0;
        mRealTime           = 0;
        mRealDeltaTime      = 0;
        mRealFrameTime      = 0;
        mRealFrameDeltaTime = 0;

        // Sets the starting point for the first real delta, so the first UpdateTimes measures from
        // initialisation.
        mLastUpdateDateTime = DateTime.Now;

        // Takes the target rate from ST_Core's TimeParameters; SetFPS sets both mSPF and
        // Application.targetFrameRate from it.
        SetFPS(ST_Singleton<ST_Core>.GetInstance().TimeParameters.FPS);
    }

    //================================================================================
    // Utilities ---------------------------------
    //================================================================================
    private void UpdateTimeScale()
    {
        // Pause overrides the scale without overwriting mTimeScale, so unpausing restores it:
        // scale 0.5 gives 0 while paused and 0.5 again once unpaused.
        Time.timeScale = (mIsPause ? 0.0f : mTimeScale);
    }

    //================================================================================
    // Process ---------------------------------
    //================================================================================
    public void UpdateTimes()
    {
        DateTime lNowDateTime = DateTime.Now;

        // This is Unity's scaled delta, which is 0 while SetPause holds timeScale at 0.
        mDeltaTime          = Time.deltaTime;
        // Advances by exactly mSPF per call whatever the time scale or the real frame duration;
        // only pause stops it.
        mFrameDeltaTime     = (mIsPause ? 0 : mSPF);
        // Measured with DateTime.Now, so it follows system time between calls and ignores both
        // pause and time scale.
        mRealDeltaTime      = (float)(lNowDateTime - mLastUpdateDateTime).TotalSeconds;
        // This is mSPF on every call, paused or not.
        mRealFrameDeltaTime = mSPF;

        mTime          += mDeltaTime;
        mFrameTime     += mFrameDeltaTime;
        mRealTime      += mRealDeltaTime;
        mRealFrameTime += mRealFrameDeltaTime;

        mLastUpdateDateTime = lNowDateTime;
    }

    public void UpdateFixedTimes()
    {
        // Unity's fixed step is read on every call, so a change to it applies from the next step.
        mFixedDeltaTime = Time.fixedDeltaTime;
        mFixedTime += mFixedDeltaTime;
    }
}
