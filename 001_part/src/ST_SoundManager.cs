/*
 * Plays background music and sound effects by loading numbered sound prefabs through ST_Resources
 * and instantiating them under two child groups of the singleton, BGM and SE. Only one BGM is
 * tracked at a time. Starting another stops the tracked one first, and a crossfade lets the old
 * one fade while the new one starts. Each group's effective volume is its stored volume while its
 * flag is on and 0 while off, and every change is pushed to the sounds already in that group.
 * Initialize registers the manager with ST_GameData so the two volumes are saved, loaded and kept
 * across a reset.
 */
#region Using

using UnityEngine;

#endregion

public class ST_SoundManager : ST_Singleton<ST_SoundManager>, ST_ISaveLoad
{
    //================================================================================
    // Static ---------------------------------
    //================================================================================
    public const int NONE = 0;

    /// <summary>
    /// The id is zero-padded to three digits, so BGM 7 loads Sounds/BGM_007 and 1234 loads
    /// Sounds/BGM_1234.
    /// </summary>
    private const string RESOURCE_PATH_FORMAT_BGM = "Sounds/BGM_{0:000}";
    private const string RESOURCE_PATH_FORMAT_SE  = "Sounds/SE_{0:000}";

    #region ST_ISaveLoad members

    /// <summary>
    /// This is the group key the manager registers under with ST_GameData in Initialize; the two
    /// keys below name the stored values.
    /// </summary>
    private const string KEY           = "SND";
    private const string KEY_BGM_VOLUME = "BGMVolume";
    private const string KEY_SE_VOLUME  = "SEVolume";

    /// <summary>
    /// These static slots are used only between ResetBegin and ResetEnd.
    /// </summary>
    private static float sVolumeBackupBGM;
    private static float sVolumeBackupSE;

    #region Private functions

    /// <summary>
    /// Reads both volumes, passing 0.8 for BGM and 1.0 for SE alongside the keys. The values are
    /// assigned directly, without the clamp the setters apply and without reaching sounds already
    /// playing; only sounds created afterwards pick them up through the master volume getters.
    /// </summary>
    void ST_ISaveLoad.Load(ST_GameData iGameData)
    {
        mVolumeBGM = iGameData.GetFloat(KEY_BGM_VOLUME, 0.8f);
        mVolumeSE  = iGameData.GetFloat(KEY_SE_VOLUME,  1.0f);
    }

    void ST_ISaveLoad.Save(ST_GameData iGameData)
    {
        iGameData.SetFloat(KEY_BGM_VOLUME, mVolumeBGM);
        iGameData.SetFloat(KEY_SE_VOLUME,  mVolumeSE);
    }

    /// <summary>
    /// Captures the current volumes so that ResetEnd can put them back, which undoes any change
    /// made to them between the two calls.
    /// </summary>
    void ST_ISaveLoad.ResetBegin(ST_GameData iGameData)
    {
        sVolumeBackupBGM = mVolumeBGM;
        sVolumeBackupSE  = mVolumeSE;
    }

    void ST_ISaveLoad.ResetEnd(ST_GameData iGameData)
    {
        mVolumeBGM = sVolumeBackupBGM;
        mVolumeSE  = sVolumeBackupSE;
    }

    #endregion

    #endregion

    //================================================================================
    // Parameters ---------------------------------
    //================================================================================
    [System.Serializable]
    public class Parameters
    {
        // ここに定義したものが Inspecter で調整できるパラメータとなります。
    }

    //================================================================================
    // Private ---------------------------------
    //================================================================================
    private bool      mIsBGM;
    private bool      mIsSE;

    /// <summary>
    /// These are the parents of every instantiated BGM and SE object; UpdateMasterVolume and
    /// IsPlayingBGM work by walking their children.
    /// </summary>
    private Transform mBGMs;
    private Transform mSEs;

    /// <summary>
    /// Holds the id of the BGM last started successfully, or NONE after a stop; PlayBGM and
    /// CrossFadeBGM compare against it to ignore a repeated request.
    /// </summary>
    private int       mCurrentBGM;
    private ST_Sound  mCurrentBGMSound;

    /// <summary>
    /// The setters keep these in the range 0 to 1, and Initialize sets both back to 1.
    /// </summary>
    private float     mVolumeBGM = 1.0f;
    private float     mVolumeSE  = 1.0f;

    //================================================================================
    // Public ---------------------------------
    //================================================================================
    public bool  IsBGM() { return mIsBGM; }
    public void SetIsBGM(bool iIs)
    {
        mIsBGM = iIs;
        UpdateMasterVolumeBGM();
    }

    public bool  IsSE() { return mIsSE; }
    public void SetIsSE(bool iIs)
    {
        mIsSE = iIs;
        UpdateMasterVolumeSE();
    }

    public float GetVolumeBGM() { return mVolumeBGM; }
    public void  SetVolumeBGM(float iVolume)
    {
        mVolumeBGM = Mathf.Clamp(iVolume, 0, 1);
        UpdateMasterVolumeBGM();
    }

    public float GetVolumeSE() { return mVolumeSE; }
    public void  SetVolumeSE(float iVolume)
    {
        mVolumeSE = Mathf.Clamp(iVolume, 0, 1);
        UpdateMasterVolumeSE();
    }

    /// <summary>
    /// Example: with mIsBGM true and volume 0.6 this gives 0.6; with mIsBGM false it gives 0 while
    /// 0.6 stays stored for when the flag is turned back on.
    /// </summary>
    public float GetMasterVolumeBGM() { return (mIsBGM ? mVolumeBGM : 0); }
    public float GetMasterVolumeSE() { return (mIsSE ? mVolumeSE : 0); }

    public bool IsCurrentBGM<T_ENUM>(T_ENUM iBGM) where T_ENUM : System.IConvertible
    {
        // IConvertible.ToInt32 turns an enum value into its integer, so enum ids and raw ints
        // address the same resources.
        return (IsCurrentBGM(iBGM.ToInt32(null)));
    }

    public bool IsCurrentBGM(int iBGM)
    {
        return (iBGM == GetCurrentBGM());
    }

    public int  GetCurrentBGM() { return mCurrentBGM; }

    /// <summary>
    /// Counts the child objects of the BGM group rather than checking mCurrentBGMSound, so a BGM
    /// that was stopped but is still under the group also counts.
    /// </summary>
    public bool IsPlayingBGM() { return (mBGMs.childCount > 0); }

    public void PlayBGM<T_ENUM>(T_ENUM iBGM) where T_ENUM : System.IConvertible
    {
        PlayBGM(iBGM, 0);
    }

    public void PlayBGM<T_ENUM>(T_ENUM iBGM, float iSeconds) where T_ENUM : System.IConvertible
    {
        PlayBGM(iBGM.ToInt32(null), iSeconds);
    }

    public void PlayBGM(int iBGM)
    {
        PlayBGM(iBGM, 0);
    }

    public void PlayBGM(int iBGM, float iSeconds)
    {
        // Because StopBGM resets mCurrentBGM to NONE, a request for id 0 while nothing is tracked
        // returns here and plays nothing.
        if (iBGM == mCurrentBGM)
        {
            return;
        }

        // まずは止める
        StopBGM();

        // 生成
        mCurrentBGMSound = Load(mBGMs, GetResourcePathBGM(iBGM));
        // A missing resource leaves mCurrentBGM at NONE with the previous BGM already stopped, so
        // the next request for the same id tries to load it again.
        if (mCurrentBGMSound == null)
        {
            return;
        }

        // ボリュームを設定
        mCurrentBGMSound.SetMasterVolume(GetMasterVolumeBGM());
        // The volume is set before Play so the sound starts at the current effective level;
        // iSeconds is passed to Play unchanged.
        mCurrentBGMSound.Play(1, iSeconds);

        mCurrentBGM = iBGM;
    }

    public void StopBGM()
    {
        StopBGM(0);
    }

    public void StopBGM(float iSeconds)
    {
        // Stop and Destroy both receive iSeconds, and the reference is dropped at once, so a new
        // BGM can start while this one is still fading out.
        if (mCurrentBGMSound != null)
        {
            mCurrentBGMSound.Stop(iSeconds);
            mCurrentBGMSound.Destroy(iSeconds);
            mCurrentBGMSound = null;
        }

        mCurrentBGM      = NONE;
    }

    public void CrossFadeBGM<T_ENUM>(T_ENUM iBGM, float iSeconds) where T_ENUM : System.IConvertible
    {
        CrossFadeBGM(iBGM.ToInt32(null), iSeconds);
    }

    public void CrossFadeBGM(int iBGM, float iSeconds)
    {
        // After StopBGM(iSeconds) clears mCurrentBGMSound, the StopBGM(0) inside PlayBGM finds
        // nothing to stop, so the old track keeps its fade-out while the new one starts over the
        // same iSeconds.
        if (iBGM == mCurrentBGM)
        {
            return;
        }

        // フェードアウト

        StopBGM(iSeconds);

        // フェードイン

        PlayBGM(iBGM, iSeconds);
    }

    public void PlaySE<T_ENUM>(T_ENUM iSE) where T_ENUM : System.IConvertible
    {
        PlaySE(iSE.ToInt32(null));
    }

    public void PlaySE(int iSE)
    {
        ST_Sound lSound = PlayGetSound(iSE);
        if (lSound == null)
        {
            return;
        }

        // Each effect object is scheduled for destruction after its clip length, so the caller
        // needs no cleanup.
        lSound.Destroy(lSound.GetLength());
    }

    public ST_Sound PlayGetSound<T_ENUM>(T_ENUM iSE) where T_ENUM : System.IConvertible
    {
        return (PlayGetSound(iSE.ToInt32(null)));
    }

    /// <summary>
    /// Unlike PlaySE, this schedules no destruction: the returned object stays under the SE group
    /// until the caller removes it.
    /// </summary>
    public ST_Sound PlayGetSound(int iSE)
    {
        // 生成
        ST_Sound lSound = Load(mSEs, GetResourcePathSE(iSE));
        if (lSound == null)
        {
            return null;
        }

        // ボリュームを設定
        lSound.SetMasterVolume(GetMasterVolumeSE());
        lSound.Play();

        return lSound;
    }

    //================================================================================
    // Private
    //================================================================================
    protected override void Initialize()
    {
        mIsBGM           = true;
        mIsSE            = true;
        mVolumeBGM       = 1;
        mVolumeSE        = 1;

        // Two empty GameObjects parented to the singleton serve as group roots, so a volume change
        // can reach every sound of one kind through the hierarchy.
        mBGMs            = new GameObject().transform;
        mSEs             = new GameObject().transform;

        mCurrentBGM      = NONE;
        mCurrentBGMSound = null;

        mBGMs.name = "BGM";
        mSEs .name = "SE";

        mBGMs.parent = this.transform;
        mSEs .parent = this.transform;

        // ゲームデータをロードする時に呼ばれるようにする
        ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
    }

    private void UpdateMasterVolumeBGM()
    {
        UpdateMasterVolume(mBGMs, GetMasterVolumeBGM());
    }

    private void UpdateMasterVolumeSE()
    {
        UpdateMasterVolume(mSEs, GetMasterVolumeSE());
    }

    private void UpdateMasterVolume(Transform iSounds, float iVolume)
    {
        // Without includeInactive, Unity's GetComponentsInChildren skips inactive objects, so a
        // deactivated sound keeps its old master volume.
        ST_Sound[] lSounds = iSounds.GetComponentsInChildren<ST_Sound>();
        for (int i = 0; i < lSounds.Length; i++)
        {
            lSounds[i].SetMasterVolume(iVolume);
        }
    }

    private ST_Sound Load(Transform iParent, string iResourcePath)
    {
        // Returns null when ST_Resources yields no Transform for the path, and every caller treats
        // null as nothing to play.
        Transform lSoundPrefab = ST_Singleton<ST_Resources>.GetInstance().Get<Transform>(iResourcePath);
        if (lSoundPrefab == null)
        {
            return null;
        }

        // 生成
        Transform lSoundTransform = ST_Unity.Instantiate(lSoundPrefab, iParent);
        lSoundPrefab = null;

        // 取得
        ST_Sound lSound = lSoundTransform.GetComponent<ST_Sound>();
        // A prefab without an ST_Sound component gets one added, so any prefab at the path can be
        // played.
        if (lSound == null)
        {
            lSound = lSoundTransform.gameObject.AddComponent<ST_Sound>();
        }

        return lSound;
    }

    private string GetResourcePathBGM(int iBGM)
    {
        return string.Format(RESOURCE_PATH_FORMAT_BGM, iBGM);
    }

    private string GetResourcePathSE(int iSE)
    {
        return string.Format(RESOURCE_PATH_FORMAT_SE, iSE);
    }
}
