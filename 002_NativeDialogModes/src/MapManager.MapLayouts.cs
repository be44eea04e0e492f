/*
 * Serializable data that describes map layouts: each layout lists chips, and each chip lists
 * patterns with a group and gimmick placements. The data is loaded through the ST_XMLSingleton
 * base. Every lookup walks its arrays in order and returns the first entry with a matching ID, or
 * null. GetPatternRandom draws IDs from 1 to the array length, so it only finds entries whose IDs
 * fall in that range.
 */
using UnityEngine;
using System;

[Serializable]
public class MapLayout : ST_IIdentifiable<int>
{
	[Serializable]
	public class Pattern : ST_IIdentifiable<int>
	{
		public int				PatternID;
		/// <summary>
		/// MapManager avoids giving consecutive stacked chips patterns with the same GroupID when
		/// the chip has patterns in another group.
		/// </summary>
		public int				GroupID;
		public MapPlacement[]	Placements;
		public int GetID() { return PatternID; }
	}
	[Serializable]
	public class MapChip : ST_IIdentifiable<int>
	{
		public int		ChipID;
		public int		RowSize;
		public int		ColSize;
		/// <summary>
		/// World size of one grid cell. A chip's height is RowSize times GridSize and its width is
		/// ColSize times GridSize.
		/// </summary>
		public int		GridSize;
		public Pattern[] Patterns;
		public int GetID() { return ChipID; }
	}
	public int			LayoutID;
	/// <summary>
	/// Number of chips MapManager stacks for this layout. The stack starts at (10 - ChipCount) *
	/// 100 in height.
	/// </summary>
	public int			ChipCount;
	public MapChip[]	MapChips;
	public int GetID() { return LayoutID; }
}

public class MapLayouts : ST_XMLSingleton<MapLayouts>
{
	public MapLayout[] List;
	/// <summary>
	/// Returns null when no layout matches. A null List throws on the foreach.
	/// </summary>
	public MapLayout GetMapLayout( int iLayoutID )
	{
		foreach( MapLayout aLayout in List )
		{
			if( aLayout.GetID() == iLayoutID )
			{
				return aLayout;
			}
		}
		return null;
	}
	public MapLayout.MapChip[] GetMapChips( int iLayoutID )
	{
		MapLayout aLayout = GetMapLayout( iLayoutID );
		if( aLayout != null )
		{
			return aLayout.MapChips;
		}
		return null;
	}
	public MapLayout.MapChip GetMapChip( int iLayoutID, int iChipID )
	{
		MapLayout aLayout = GetMapLayout( iLayoutID );
		if( aLayout != null )
		{
			MapLayout.MapChip[] aMapChips = aLayout.MapChips;
			foreach( MapLayout.MapChip aMapChip in aMapChips )
			{
				if( aMapChip.GetID() == iChipID )
				{
					return aMapChip;
				}
			}
		}
		return null;
	}
	public MapLayout.Pattern[] GetPatterns( int iLayoutID, int iChipID )
	{
		MapLayout aLayout = GetMapLayout( iLayoutID );
		if( aLayout != null )
		{
			MapLayout.MapChip[] aMapChips = aLayout.MapChips;
			foreach( MapLayout.MapChip aMapChip in aMapChips )
			{
				if( aMapChip.GetID() == iChipID )
				{
					return aMapChip.Patterns;
				}
			}
		}
		return null;
	}
	public MapLayout.Pattern GetPattern( int iLayoutID, int iChipID, int iPatternID )
	{
		MapLayout aLayout = GetMapLayout( iLayoutID );
		if( aLayout != null )
		{
			MapLayout.MapChip[] aMapChips = aLayout.MapChips;
			foreach( MapLayout.MapChip aMapChip in aMapChips )
			{
				if( aMapChip.GetID() == iChipID )
				{
					MapLayout.Pattern[] aPatterns = aMapChip.Patterns;
					foreach( MapLayout.Pattern aPattern in aPatterns )
					{
						if( aPattern.GetID() == iPatternID )
						{
							return aPattern;
						}
					}
				}
			}
		}
		return null;
	}
	public MapLayout.Pattern GetPatternRandom( int iLayoutID )
	{
		foreach( MapLayout aLayout in List )
		{
			if( aLayout.GetID() == iLayoutID )
			{
				MapLayout.MapChip[] aMapChips = aLayout.MapChips;
				// With three chips, the drawn ID is 1, 2 or 3. A chip whose ID is outside that
				// range is never chosen here.
				int	aChipID = UnityEngine.Random.Range( 0, aMapChips.Length ) + 1;
				foreach( MapLayout.MapChip aMapChip in aMapChips )
				{
					if( aMapChip.GetID() == aChipID )
					{
						MapLayout.Pattern[] aPatterns = aMapChip.Patterns;
						int	aPatternID = UnityEngine.Random.Range( 0, aPatterns.Length ) + 1;
						foreach( MapLayout.Pattern aPattern in aPatterns )
						{
							if( aPattern.GetID() == aPatternID )
							{
								return aPattern;
							}
						}
					}
				}
			}
		}
		return null;
	}



	/// <summary>
	/// No setup is needed after loading.
	/// </summary>
	protected override void Initialize(){}
}
