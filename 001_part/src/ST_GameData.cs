using UnityEngine;
using System.Collections.Generic;
using System;

// ゲームデータのセーブロード関係を取り扱います。
// インスペクタ上から「MajorVersion」「MinorVersion」を設定可能です。
// ===================================================
public class ST_GameData : ST_Singleton<ST_GameData>
{
	[Serializable]
	public class Parameters
	{
		public int MajorVersion;
		public int MinorVersion;
	}

	[Serializable]
	private class SaveLoadList : List<RegistData> {}
	[Serializable]
	private class RegistData
	{
		public string			Key;
		public ST_ISaveLoad		SaveLoad;
	}

	// インスペクタ上から設定されたメジャーバージョンを取得します。
	// @return						設定されたメジャーバージョン
	// ===========================================================
	public int GetMajorVersion()
	{
		return this.mMajorVersion;
	}

	// インスペクタ上から設定されたマイナーバージョンを取得します。
	// @return						設定されたマイナーバージョン
	// ===========================================================
	public int GetMinorVersion()
	{
		return this.mMinorVersion;
	}

	// セーブロード処理を登録します。
	// 初回は「Awake」の中、2回目移行は「OnEnable」の中で呼び出してください。
	// ========================================
	public void Register(string iKey, ST_ISaveLoad iSaveLoad)
	{
		// Keys must be unique because each one becomes the stored prefix; a duplicate is logged
		// and ignored.
		RegistData data = Find(iKey);
		if(data != null) {
			ST_Debug.LogError("Register():Key[{0}] is already exists.", iKey);
			return;
		}

		data = new RegistData();
		data.Key = iKey;
		data.SaveLoad = iSaveLoad;
		mSaveLoads.Add(data);
	}

	// セーブロード処理を登録解除します。
	// 基本的に「OnDisable」の中で呼び出してください。
	// ========================================
	public void Unregister(string iKey)
	{
		RegistData data = Find(iKey);
		if(data == null) {
			ST_Debug.LogError("Unregister():Key[{0}] is not found.", iKey);
			return;
		}

		// Unknown keys are only logged, so calling Unregister twice does not throw.
		mSaveLoads.Remove(data);
	}

	// 全ての登録済みのセーブロード処理を呼び出します。
	// ゲーム起動時1回のみ呼びたい関数。
	// ====================================
	public void Load()
	{
		// Passing null means no key filter, so every registered entry is loaded.
		Load(null);
	}
	
	// iKeys に指定した名前の付いたセーブロード処理のみ呼び出します。
	// @parem[in] iKeys				ロード処理を呼ぶオブジェクト
	// ========================================
	public void Load(params string[] iKeys)
	{
		// A null array selects every entry; an empty array selects none.
		HashSet<string> keySet = (iKeys != null) ? new HashSet<string>(iKeys) : null;

		// Entries whose handler was set to null are dropped here, so a null entry never reaches
		// the loop.
		mSaveLoads.RemoveAll(iData => {
			return iData.SaveLoad == null;
		});
		
		foreach(RegistData data in mSaveLoads) {
			if(keySet != null && !keySet.Contains(data.Key)) {
				continue;
			}

			// The key becomes the prefix for every Get and Set made inside the callback, so
			// "Player" plus "Level" is stored as "Player_Level".
			mCurrentPrefix = data.Key;
			data.SaveLoad.Load(this);
			// The prefix is cleared afterward so calls made outside a callback store under "_"
			// plus the key.
			mCurrentPrefix = string.Empty;
		}
		return;
	}
	
	// 全ての登録済みのセーブロード処理を呼び出します。
	// ====================================
	public void Save()
	{
		this.Save(null);
	}
	
	// iKeys に指定した名前の付いたセーブロード処理のみ呼び出します。
	// @parem[in] iKeys .... セーブ処理を呼ぶオブジェクト
	// ========================================
	public void Save(params string[] iKeys)
	{
		HashSet<string> keySet = (iKeys != null) ? new HashSet<string>(iKeys) : null;

		mSaveLoads.RemoveAll(iData => {
			return iData.SaveLoad == null;
		});
		
		foreach(RegistData data in mSaveLoads) {
			if(keySet != null && !keySet.Contains(data.Key)) {
				continue;
			}
			
			mCurrentPrefix = data.Key;
			data.SaveLoad.Save(this);
			mCurrentPrefix = string.Empty;
		}
		// Flushes PlayerPrefs to disk once after all handlers have written.
		PlayerPrefs.Save();
		return;
	}
	
	// ロード、セーブ処理を全てリセットします。
	// ロード、セーブ処理 の中でゲーム初期化処理を実装する時に、 ロードの前と後のリセット処理を呼び出すのに使用します。
	// ==========================================
	public void Reset()
	{
		// The order is ResetBegin, wipe all prefs, Load defaults, ResetEnd, then Save, so handlers
		// see empty storage during Load and the reset state is persisted.
		mSaveLoads.RemoveAll(iData => {
			return iData.SaveLoad == null;
		});
		
		foreach(RegistData data in mSaveLoads) {
			mCurrentPrefix = data.Key;
			data.SaveLoad.ResetBegin(this);
			mCurrentPrefix = string.Empty;
		}
		
		// ロードの前にリセットする。
		// 基本的にゲームの新規データを作る処理になる。
		PlayerPrefs.DeleteAll();
		this.Load ();
		
		foreach(RegistData data in mSaveLoads) {
			mCurrentPrefix = data.Key;
			data.SaveLoad.ResetEnd(this);
			mCurrentPrefix = string.Empty;
		}

		// ロードの後にリセットする。
		// リセットした値を保存できるように。
		Save ();
	}
	
	// int値を登録する。
	// @parem[in] iKey ....... キー
	// @parem[in] iValue ..... 値
	// ========================================
	public void Set(string iKey, int iValue)
	{
		PlayerPrefs.SetInt(Combine(mCurrentPrefix, iKey), iValue);
	}
	
	// float値を登録する。
	// @parem[in] iKey ....... キー
	// @parem[in] iValue ..... 値
	// ========================================
	public void Set(string iKey, float iValue)
	{
		PlayerPrefs.SetFloat(Combine(mCurrentPrefix, iKey), iValue);
	}
	
	// string値を登録する。
	// @parem[in] iKey ....... キー
	// @parem[in] iValue ..... 値
	// ========================================
	public void Set(string iKey, string iValue)
	{
		PlayerPrefs.SetString(Combine(mCurrentPrefix, iKey), iValue);
	}
	
	// bool値を登録する。
	// @parem[in] iKey ....... キー
	// @parem[in] iValue ..... 値
	// ========================================
	public void Set(string iKey, bool iValue)
	{
		// Stored as 1 or 0 because PlayerPrefs has no bool type.
		this.Set(iKey, iValue ? 1 : 0);
	}
	
	// int値を登録する。
	// @parem[in] iPrefix .... プレフィックス
	// @parem[in] iKey ....... キー
	// @parem[in] iValue ..... 値
	// ========================================
	public void Set(string iPrefix, string iKey, int iValue)
	{
		// The prefixes stack with the current one, so inside a callback for "A", prefix "B" and
		// key "C" become "A_B_C".
		this.Set(Combine(iPrefix, iKey), iValue);
	}
	
	// float値を登録する。
	// @parem[in] iPrefix .... プレフィックス
	// @parem[in] iKey ....... キー
	// @parem[in] iValue ..... 値
	// ========================================
	public void Set(string iPrefix, string iKey, float iValue)
	{
		this.Set(Combine(iPrefix, iKey), iValue);
	}
	
	// string値を登録する。
	// @parem[in] iPrefix .... プレフィックス
	// @parem[in] iKey ....... キー
	// @parem[in] iValue ..... 値
	// ========================================
	public void Set(string iPrefix, string iKey, string iValue)
	{
		this.Set(Combine(iPrefix, iKey), iValue);
	}
	
	// bool値を登録する。
	// @parem[in] iPrefix .... プレフィックス
	// @parem[in] iKey ....... キー
	// @parem[in] iValue ..... 値
	// ========================================
	public void Set(string iPrefix, string iKey, bool iValue)
	{
		this.Set(Combine(iPrefix, iKey), iValue);
	}
	
	// int値を登録する。
	// @parem[in] iKey ..... キー
	// @parem[in] iValue ... 値
	// ========================================
	public void SetInt(string iKey, int iValue)
	{
		PlayerPrefs.SetInt(Combine(mCurrentPrefix, iKey), iValue);
	}
	
	// float値を登録する。
	// @parem[in] iKey ..... キー
	// @parem[in] iValue ... 値
	// ========================================
	public void SetFloat(string iKey, float iValue)
	{
		PlayerPrefs.SetFloat(Combine(mCurrentPrefix, iKey), iValue);
	}
	
	// string値を登録する。
	// @parem[in] iKey ..... キー
	// @parem[in] iValue ... 値
	// ========================================
	public void SetString(string iKey, string iValue)
	{
		PlayerPrefs.SetString(Combine(mCurrentPrefix, iKey), iValue);
	}
	
	// bool値を登録する。
	// @parem[in] iKey ..... キー
	// @parem[in] iValue ... 値
	// ========================================
	public void SetBool(string iKey, bool iValue)
	{
		this.SetInt(iKey, iValue ? 1 : 0);
	}
	
	// int値を登録する。
	// @parem[in] iPrefix .. プレフィックス
	// @parem[in] iKey ..... キー
	// @parem[in] iValue ... 値
	// ========================================
	public void SetInt(string iPrefix, string iKey, int iValue)
	{
		SetInt(Combine(iPrefix, iKey), iValue);
	}
	
	// float値を登録する。
	// @parem[in] iPrefix .. プレフィックス
	// @parem[in] iKey ..... キー
	// @parem[in] iValue ... 値
	// ========================================
	public void SetFloat(string iPrefix, string iKey, float iValue)
	{
		SetFloat(Combine(iPrefix, iKey), iValue);
	}
	
	// string値を登録する。
	// @parem[in] iPrefix .. プレフィックス
	// @parem[in] iKey ..... キー
	// @parem[in] iValue ... 値
	// ========================================
	public void SetString(string iPrefix, string iKey, string iValue)
	{
		SetString(Combine(iPrefix, iKey), iValue);
	}

	// bool値を登録する。
	// @parem[in] iPrefix .. プレフィックス
	// @parem[in] iKey ..... キー
	// @parem[in] iValue ... 値
	// ========================================
	public void SetBool(string iPrefix, string iKey, bool iValue)
	{
		this.SetBool(Combine(iPrefix, iKey), iValue);
	}
	
	// int値を取得する。
	// @parem[in] iKey ... キー
	// @return int .... 結果
	// ========================================
	public int GetInt(string iKey)
	{
		// A missing key reads as 0.
		return this.GetInt(iKey, 0);
	}
	
	// float値を取得する。
	// @parem[in] iKey ... キー
	// @return float .. 結果
	// ========================================
	public float GetFloat(string iKey)
	{
		return this.GetFloat(iKey, 0.0f);
	}
	
	// string値を取得する。
	// @parem[in] iKey ... キー
	// @return string . 結果
	// ========================================
	public string GetString(string iKey)
	{
		// A missing string key returns null.
		return this.GetString(iKey, null);
	}
	
	// bool値を取得する。
	// @parem[in] iKey ... キー
	// @return bool ... 結果
	// ========================================
	public bool GetBool(string iKey)
	{
		return this.GetBool(iKey, false);
	}

	// int値を取得する。
	// @parem[in] iKey ... キー
	// @parem[in] iDefault . デフォルト値
	// @return int .... 結果
	// ========================================
	public int GetInt(string iKey, int iDefault)
	{
		return PlayerPrefs.GetInt(Combine(mCurrentPrefix, iKey), iDefault);
	}
	
	// float値を取得する。
	// @parem[in] iKey ... キー
	// @parem[in] iDefault . デフォルト値
	// @return float .. 結果
	// ========================================
	public float GetFloat(string iKey, float iDefault)
	{
		return PlayerPrefs.GetFloat(Combine(mCurrentPrefix, iKey), iDefault);
	}
	
	// string値を取得する。
	// @parem[in] iKey ....... キー
	// @parem[in] iDefault ... デフォルト値
	// @return string ..... .. 結果
	// ========================================
	public string GetString(string iKey, string iDefault)
	{
		return PlayerPrefs.GetString(Combine(mCurrentPrefix, iKey), iDefault);
	}
	
	// bool値を取得する。
	// @parem[in] iKey ....... キー
	// @parem[in] iDefault ... デフォルト値
	// @return bool ........ 結果
	// ========================================
	public bool GetBool(string iKey, bool iDefault)
	{
		// Any nonzero stored value reads as true.
		return !(GetInt(iKey, iDefault ? 1 : 0) == 0);
	}
	
	// int値を取得する。
	// @parem[in] iPrefix ... プレフィックス
	// @parem[in] iKey ...... キー
	// @return int .......... 結果
	// ========================================
	public int GetInt(string iPrefix, string iKey)
	{
		return this.GetInt(Combine(iPrefix, iKey));
	}
	
	// float値を取得する。
	// @parem[in] iPrefix ... プレフィックス
	// @parem[in] iKey ...... キー
	// @return float ........ 結果
	// ========================================
	public float GetFloat(string iPrefix, string iKey)
	{
		return this.GetFloat(Combine(iPrefix, iKey));
	}
	
	// bool値を取得する。
	// @parem[in] iPrefix ... プレフィックス
	// @parem[in] iKey ...... キー
	// @return bool ......... 結果
	// ========================================
	public bool GetBool(string iPrefix, string iKey)
	{
		return this.GetBool(Combine(iPrefix, iKey));
	}
		
	// int値を取得する。
	// @parem[in] iPrefix ... プレフィックス
	// @parem[in] iKey ..... キー
	// @parem[in] iDefault . デフォルト値
	// @return int ......... 結果
	// ========================================
	public int GetInt(string iPrefix, string iKey, int iDefault)
	{
		return GetInt(Combine(iPrefix, iKey), iDefault);
	}
	
	// float値を取得する。
	// @parem[in] iPrefix ... プレフィックス
	// @parem[in] iKey ..... キー
	// @parem[in] iDefault . デフォルト値
	// @return float ....... 結果
	// ========================================
	public float GetFloat(string iPrefix, string iKey, float iDefault)
	{
		return GetFloat(Combine(iPrefix, iKey), iDefault);
	}
	
	// string値を取得する。
	// @parem[in] iPrefix .... プレフィックス
	// @parem[in] iKey ....... キー
	// @parem[in] iDefault ... デフォルト値
	// @return string ........ 結果
	// ========================================
	public string GetString(string iPrefix, string iKey, string iDefault)
	{
		return GetString(Combine(iPrefix, iKey), iDefault);
	}
	
	// bool値を取得する。
	// @parem[in] iPrefix ... プレフィックス
	// @parem[in] iKey ...... キー
	// @parem[in] iDefault .. デフォルト値
	// @return bool ......... 結果
	// ========================================
	public bool GetBool(string iPrefix, string iKey, bool iDefault)
	{
		return this.GetBool(Combine(iPrefix, iKey), iDefault);
	}

	/// <summary>
	/// Versions are copied from the core parameters once, so later changes to those parameters are
	/// not seen.
	/// </summary>
	protected override void Initialize()
	{
		Parameters parameter = ST_Singleton<ST_Core>.GetInstance().GameDataParameters;

		this.mSaveLoads = new SaveLoadList();
		this.mCurrentPrefix = string.Empty;
		this.mMajorVersion = parameter.MajorVersion;
		this.mMinorVersion = parameter.MinorVersion;
	}

	private RegistData Find(string iKey)
	{
		foreach(RegistData data in mSaveLoads) {
			if(data.Key == iKey) {
				return data;
			}
		}
		return null;
	}

	private string Combine(string iPrefix, string iKey)
	{
		// The separator is "_", so prefix "a_b" with key "c" and prefix "a" with key "b_c" both
		// map to "a_b_c".
		return iPrefix + "_" + iKey;
	}

	private SaveLoadList	mSaveLoads;
	private string			mCurrentPrefix;
	private int				mMajorVersion;
	private int				mMinorVersion;
}
