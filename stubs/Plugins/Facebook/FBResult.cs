// Stand-in for the Facebook SDK plug-in's call result (FBResult) and its callback type.
public delegate void FacebookDelegate(FBResult iResult);

public class FBResult
{
	private readonly string mError;

	// The game reads only the error; the response text is taken for the SDK's signature and dropped.
	public FBResult(string iText, string iError)
	{
		mError = iError;
	}

	public string Error { get { return mError; } }
}
