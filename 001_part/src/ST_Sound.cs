/*
 * Wraps the AudioSource on the same GameObject as a self-removing sound with timed volume ramps.
 * Output volume is the master volume times the source's volume at Awake times a ramp value.
 * CalculateVolume produces that ramp value by interpolating linearly from mVolumeFrom to mVolumeTo
 * over mVolumeToSeconds, and Update advances and applies it. Play snaps the ramp to 0 and ramps up
 * to the target, while Stop ramps down to 0 and stops the source at the end. The GameObject
 * destroys itself when a non-looping sound has finished after Play, or when a Destroy delay runs
 * out.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ST_Sound : MonoBehaviour
{
    private float mMasterVolume = 1.0f;
    private AudioSource mAudio = null;
    private float mLength = 0.0f;
    /// <summary>
    /// AudioSource.volume as read in Awake, kept as a fixed factor of the output volume.
    /// </summary>
    private float mVolume = 0.0f;
    private bool mIsChangeVolume = false;
    private float mVolumeFrom = 1.0f;
    private float mVolumeTo = 1.0f;
    private float mVolumeSeconds = 0.0f;
    /// <summary>
    /// Ramp duration; 0 means no ramp is active.
    /// </summary>
    private float mVolumeToSeconds = 0.0f;
    private bool mIsPlay = false;
    private bool mIsStop = false;
    private bool mIsDestroy = false;
    private float mDestroySeconds = 0.0f;

    // 取得
    public float GetLength()
    {
        return mLength;
    }

    // 再生
    public void Play()
    {
        Play(1.0f, 0.0f);
    }

    // 再生
    public void Play(float iVolume)
    {
        Play(iVolume, 0.0f);
    }

    // 再生
    public void Play(float iVolume, float iSeconds)
    {
        // The first call snaps the ramp to 0 so the second ramps up from silence; for example,
        // Play(0.8f, 2f) fades from 0 to 0.8 over 2 seconds.
        SetVolume(0.0f, 0.0f);
        SetVolume(iVolume, iSeconds);
        mAudio.Play();
        mIsPlay = true;
    }

    // 停止
    public void Stop()
    {
        Stop(0.0f);
    }

    // 停止
    public void Stop(float iSeconds)
    {
        SetVolume(0.0f, iSeconds, true);
    }

    // 破棄
    public void Destroy()
    {
        Destroy(0.0f);
    }

    // 破棄
    public void Destroy(float iSeconds)
    {
        if (mIsDestroy)
        {
            // Later calls are ignored, so the first delay requested wins.
            return;
        }

        mDestroySeconds = iSeconds;
        mIsDestroy = true;
    }

    // ピッチ設定
    public void SetPitch(float iPitch)
    {
        mAudio.pitch = iPitch;
    }

    // ピッチ取得
    public float GetPitch()
    {
        return mAudio.pitch;
    }

    // マスターボリューム設定
    public void SetMasterVolume(float iVolume)
    {
        mMasterVolume = Mathf.Clamp(iVolume, 0.0f, 1.0f);
        UpdateVolume();
    }

    // 音量設定
    public void SetVolume(float iVolume, float iSeconds)
    {
        SetVolume(iVolume, iSeconds, false);
    }

    // 音量設定
    public void SetVolume(float iVolume, float iSeconds, bool iIsStop)
    {
        // Starting from the current interpolated value keeps an interrupted ramp continuous; for
        // example, halfway through a 0 to 1 ramp the new ramp starts at 0.5.
        mVolumeFrom = CalculateVolume();
        mVolumeTo = Mathf.Clamp(iVolume, 0.0f, 1.0f);
        mVolumeSeconds = 0.0f;
        mVolumeToSeconds = Mathf.Max(iSeconds, 0.0f);
        mIsChangeVolume = true;
        mIsStop = iIsStop;
        // A zero or negative duration applies the target at once and never reaches the division in
        // CalculateVolume.
        if (mVolumeToSeconds == 0.0f)
        {
            mVolumeFrom = mVolumeTo;
            mIsChangeVolume = false;
            UpdateVolume();
            if (mIsStop)
            {
                mAudio.Stop();
                mIsStop = false;
            }
        }
    }

    // 音量計算
    private float CalculateVolume()
    {
        float tVolume = mVolumeFrom;
        if (mIsChangeVolume)
        {
            // Example: from 0.2 to 1.0 with 0.5 of 2 seconds elapsed gives 0.2 + 0.8 × 0.25 = 0.4.
            tVolume += ((mVolumeTo - mVolumeFrom) * (mVolumeSeconds / mVolumeToSeconds));
        }
        return tVolume;
    }

    // ボリューム更新
    private void UpdateVolume()
    {
        mAudio.volume = mMasterVolume * mVolume * CalculateVolume();
    }

    private void Awake()
    {
        mMasterVolume = 1.0f;
        mAudio = audio;
        // Requires a clip to be assigned, since its length is read here.
        mLength = mAudio.clip.length;
        mVolume = mAudio.volume;
        mIsChangeVolume = false;
        mVolumeFrom = 1.0f;
        mVolumeTo = 1.0f;
        mVolumeSeconds = 0.0f;
        mVolumeToSeconds = 0.0f;
        mIsPlay = false;
        mIsStop = false;
        mIsDestroy = false;
        mDestroySeconds = 0.0f;
    }

    private void Update()
    {
        // mIsPlay keeps a sound that has not been played yet from being destroyed immediately.
        if (mIsPlay && (mAudio.loop == false) && (mAudio.isPlaying == false))
        {
            Destroy(gameObject);
            return;
        }
        if (mIsDestroy && (mDestroySeconds == 0.0f))
        {
            Destroy(gameObject);
            return;
        }

        if (mIsChangeVolume)
        {
            UpdateVolume();
            // The equality holds exactly because the time step below clamps mVolumeSeconds to
            // mVolumeToSeconds; UpdateVolume runs first, so the final frame applies the full
            // target value.
            if (mVolumeSeconds == mVolumeToSeconds)
            {
                mVolumeFrom = mVolumeTo;
                mVolumeTo = 0.0f;
                mVolumeSeconds = 0.0f;
                mVolumeToSeconds = 0.0f;
                if (mIsStop)
                {
                    mAudio.Stop();
                    mIsStop = false;
                }
                mIsChangeVolume = false;
                return;
            }
        }
        // Time advances after the volume is applied, so the first ramp frame plays the starting
        // value.
        mVolumeSeconds = Mathf.Min(mVolumeSeconds + Time.deltaTime, mVolumeToSeconds);
        // Destroy delay countdown, clamped at 0; the next Update after it reaches 0 destroys the
        // GameObject.
        mDestroySeconds = Mathf.Max(mDestroySeconds - Time.deltaTime, 0.0f);
    }
}
