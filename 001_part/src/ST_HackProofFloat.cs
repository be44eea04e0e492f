/*
 * Float kept under the shared tamper hash of its four raw bytes.
 */
using UnityEngine;
using System;

// Float（浮動小数点型）の値をハッキングから保護する。
// ====================================
public class ST_HackProofFloat : ST_HackProof
{
	public ST_HackProofFloat() : this(0){}
	public ST_HackProofFloat(float iValue)
	{
		// The base constructor registers while mValue is still zero, so Set must run afterwards to
		// refresh the hash with the real value.
		this.mValue = 0.0f;
		this.Set(iValue);
	}

	// 指定した値を変数にセットする。
	// ==========================
	public void Set(float iValue)
	{
		this.mValue = iValue;

		this.UpdateHash();
	}
	
	// 指定した値を変数から取得する。
	// ==========================
	public float Get()
	{
		this.CheckValid();

		return this.mValue;
	}
	
	protected override byte[] GetBytes()
	{
		return BitConverter.GetBytes(this.mValue);
	}

	private float mValue;
}
