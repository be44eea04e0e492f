// Stand-in for the Everyplay SDK's static facade: recording is not supported here, so nothing is
// recorded and the recording view never opens (WasClosed is never raised).
public static class Everyplay
{
	public delegate void WasClosedDelegate();

	// The recording view never opens here, so no handler is ever called.
	public static event WasClosedDelegate WasClosed { add { } remove { } }

	public static bool IsSupported()
	{
		return false;
	}

	public static bool IsRecordingSupported()
	{
		return false;
	}

	public static bool IsRecording()
	{
		return false;
	}

	public static bool IsPaused()
	{
		return false;
	}

	public static void SetLowMemoryDevice(bool state)
	{
	}

	public static void SetMaxRecordingMinutesLength(int minutes)
	{
	}

	public static void StartRecording()
	{
	}

	public static void StopRecording()
	{
	}

	public static void PauseRecording()
	{
	}

	public static void ResumeRecording()
	{
	}

	public static void SetMetadata(string key, object val)
	{
	}

	public static void PlayLastRecording()
	{
	}

	public static void FaceCamStopSession()
	{
	}
}
