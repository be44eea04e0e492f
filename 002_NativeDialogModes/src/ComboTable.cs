using UnityEngine;

/// <summary>
/// コンボテーブルシングルトン.
/// </summary>
public class ComboTable : ST_XMLSingleton<ComboTable>
{
	/// <summary>コンボリスト.</summary>
	public Combo[] List;

	/// <summary>
	/// コンボ数に合う行を取得. The row with the greatest Count not above iCombo wins; a combo
	/// below every row takes the first row.
	/// </summary>
	public Combo GetCombo(int iCombo)
	{
		Combo aResult = null;
		foreach (Combo aCombo in this.List)
		{
			if (aCombo.Count <= iCombo && (aResult == null || aCombo.Count > aResult.Count))
			{
				aResult = aCombo;
			}
		}
		return (aResult != null) ? aResult : this.List[0];
	}

	protected override void Initialize()
	{
	}
}
