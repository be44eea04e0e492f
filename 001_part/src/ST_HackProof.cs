/*
 * Detects changes to protected values in memory. Every instance registers with a shared Manager,
 * which keeps one hash over the bytes of all registered values. Setters refresh the hash after
 * writing, and getters call CheckValid, which recomputes the hash and throws if it differs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// MonoBehaviourなくても動かせるように。純粋なC#クラスで作成しています。
// 使用方法は ST_HackProofFloat の実装を見てください。
// ===================================================
public abstract class ST_HackProof
{

	/// @cond
	private class Manager
	{
		public static Manager GetInstance()
		{
			if(sInstance == null) {
				sInstance = new Manager();
				sInstance.Initialize();
			}
			return sInstance;
		}

		public void Register(ST_HackProof iValue)
		{
			lock(mList) {
				mList.AddLast(iValue);
				this.UpdateHash();
			}
		}

		public void Unregister(ST_HackProof iValue)
		{
			lock(mList) {
				mList.Remove(iValue);
				this.UpdateHash();
			}
		}

		public void UpdateHash()
		{
			lock(mList) {
				mHash = this.ComputeHash();
			}
		}

		public bool Validate()
		{
			lock(mList) {
				return (mHash == ComputeHash());
			}
		}

		private void Initialize()
		{
			// The list is created before the dummy so that the dummy's constructor can register
			// into it; the dummy then stays in mList and feeds every hash. The zero is replaced at
			// once, because the first GetInstance comes from a constructor whose Register
			// recomputes the hash.
			mList = new LinkedList<ST_HackProof>();

			// 先頭アドレスを可変にするためにダミーデータをメンバ変数の前で初期化する。
			new ST_HackProofInt(UnityEngine.Random.Range(int.MaxValue / 2, int.MaxValue));
			mHash = 0;
		}

		// BKDRhash?
		private int ComputeHash()
		{
			int hash = 65599;
			foreach(ST_HackProof value in mList) {
				foreach(byte b in value.GetBytes()) {
					// (hash << 6) + (hash << 16) - hash equals hash * 65599, and it wraps on
					// overflow.
					hash = b + (hash << 6) + (hash << 16) - hash;
				}
			}
			return hash;
		}

		private static Manager sInstance = null;
		private LinkedList<ST_HackProof> mList;
		private int mHash;
	}
	/// @endcond

	public ST_HackProof()
	{
		Manager.GetInstance().Register(this);
	}

	~ST_HackProof()
	{
		Manager.GetInstance().Unregister(this);
	}

	protected abstract byte[] GetBytes();

	protected void CheckValid()
	{
		if(!Manager.GetInstance().Validate()) {
			// 想定外の値変更を検知。
			throw new System.Security.SecurityException("unexpected value change detected");
		}
	}

	protected void UpdateHash()
	{
		Manager.GetInstance().UpdateHash();
	}
}
