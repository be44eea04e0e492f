/*
 * Builds an ID lookup over the ring gauge settings loaded into List once Initialize runs, and
 * GetParameter answers from that lookup.
 */
using System;
using UnityEngine;

/// <summary>
/// リングゲージ設定一覧シングルトン.
/// </summary>
public class RingGauges : ST_XMLSingleton<RingGauges>
{
	[Serializable]
	private class RingGaugeDictionary : ST_IdentifiableMap<int, RingGauge>
	{
		public RingGaugeDictionary(RingGauge[] iList, int iInvalidID) : base(iList, iInvalidID) { }
	}

	/// <summary>リングゲージリスト.</summary>
	public RingGauge[] List;

	private RingGaugeDictionary mRingGaugeMap;

	/// <summary>リングゲージ取得. Unknown IDs give null.</summary>
	public RingGauge GetParameter(int iID)
	{
		// Until Initialize has run, the map is still null.
		return this.mRingGaugeMap.Get(iID);
	}

	protected override void Initialize()
	{
		this.mRingGaugeMap = new RingGaugeDictionary(this.List, 0);
	}
}
