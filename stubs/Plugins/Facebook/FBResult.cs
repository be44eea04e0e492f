// Stand-in for the Facebook SDK plug-in's call result (FBResult) and its callback type.
public delegate void FacebookDelegate(FBResult iResult);

public class FBResult
{
	private readonly string mText;
	private readonly string mError;

	public FBResult(string iText, string iError)
	{
		mText = iText;
		mError = iError;
	}

	public string Text { get { return mText; } }
	public string Error { get { return mError; } }
}
