/*
 * Carries a RequestKind in a request's data string: MakeData writes it as JSON under the Kind key,
 * and OnUpdate parses it back from GetData.
 */
using UnityEngine;

public class Request : FacebookRequest
{
	public const string DATA_KIND = "Kind";
	private RequestKind mKind;

	public Request()
		: this( RequestKind.UNKNOWN )
	{
	}

	public Request( RequestKind iKind )
		: base()
	{
		this.mKind = iKind;
	}

	public static string MakeData( RequestKind iKind )
	{
		ST_JSONParameters lJSON = new ST_JSONParameters();
		lJSON.Clear();
		lJSON.AddString( DATA_KIND, iKind.ToString() );
		return lJSON.GetParameters();
	}

	public void SetKind( RequestKind iKind )
	{
		mKind = iKind;
	}

	public RequestKind GetKind()
	{
		return mKind;
	}

	override public string MakeData()
	{
		return MakeData( mKind );
	}

	override protected void OnUpdate()
	{
		// Reset first so data that is not JSON, lacks Kind, or names no RequestKind member leaves
		// the kind UNKNOWN.
		this.mKind = RequestKind.UNKNOWN;
		ST_JSONParameters pJSON = new ST_JSONParameters( GetData() );
		if ( !pJSON.Is() )
		{
			return;
		}

		if ( pJSON.Is( DATA_KIND ) )
		{
			try
			{
				this.mKind = (RequestKind) System.Enum.Parse( typeof( RequestKind ), pJSON.GetString( DATA_KIND ) );
			}
			catch ( System.Exception )
			{
			}
		}
	}
}
