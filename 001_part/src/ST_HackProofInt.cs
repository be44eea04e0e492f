/*
 * Int stored XORed with a random mask; the hash covers the masked bytes.
 */
using UnityEngine;
using System;

// Int（整数型）の値をハッキングから保護する。
// ====================================
public class ST_HackProofInt : ST_HackProof
{
	public ST_HackProofInt() : this(0){}
	public ST_HackProofInt(int iValue)
	{
		// The mask lies between 0 and int.MaxValue - 1.
		this.mMask = UnityEngine.Random.Range(0, int.MaxValue);
		this.mValue = 0;
		this.Set(iValue);
	}
	
	// 指定した値を変数にセットする。
	// ==========================
	public void Set(int iValue)
	{
		// For example, value 5 with mask 3 stores 6, and Get returns 6 ^ 3 = 5.
		this.mValue = iValue ^ mMask;

		this.UpdateHash();
	}
	
	// 指定した値を変数から取得する。
	// ==========================
	public int Get()
	{
		this.CheckValid();

		return this.mValue ^ mMask;
	}
	
	protected override byte[] GetBytes()
	{
		return BitConverter.GetBytes(this.mValue);
	}

	private int mMask;
	private int mValue;
}
