/*
 * Forwards the game-center calls to Java methods on the Android activity through JNI. Awake finds
 * the activity class under the package given in ST_Core's GameCenterParameters, reads its static
 * sInstance object, pins it with a global reference and caches one method ID per Java call.
 * mIsInitialized is set only after all of that, so if the class lookup fails every public method
 * returns false. Login and Logout first ask IsLogin, so they skip the Java call when the state
 * already matches, and the achievement calls need a logged-in player.
 */
using UnityEngine;
using System;

public class ST_GameCenter_Android : MonoBehaviour, ST_IGameCenter
{
	private const string ACTIVITY_CLASS_NAME = "MainActivity";

	private bool mIsInitialized;
	/// <summary>
	/// This is a global reference because the object from GetStaticObjectField is a local reference
	/// that is valid only in the current JNI frame.
	/// </summary>
	private IntPtr mReference_Activity;

	private IntPtr mFunction_IsLogin;
	private IntPtr mFunction_Login;
	private IntPtr mFunction_Logout;
	private IntPtr mFunction_ShowAchievements;
	private IntPtr mFunction_ReportAchievement;
	
	public bool IsLogin()
	{
		if(!mIsInitialized) {
			return false;
		}

		return AndroidJNI.CallBooleanMethod(this.mReference_Activity, mFunction_IsLogin, ST_JNIUtility.NO_PARAMS);
	}
	public bool Login()
	{
		if(!mIsInitialized) {
			return false;
		}
		if(this.IsLogin()) {
			return true;
		}

		AndroidJNI.CallVoidMethod (mReference_Activity, mFunction_Login, ST_JNIUtility.NO_PARAMS);
		// True means the Java Login was called or the player was already logged in, not that
		// sign-in has finished; the Java method returns nothing.
		return true;
	}
	public bool Logout()
	{
		if(!mIsInitialized) {
			return false;
		}
		if(!this.IsLogin()) {
			return true;
		}

		AndroidJNI.CallVoidMethod (mReference_Activity, mFunction_Logout, ST_JNIUtility.NO_PARAMS);
		return true;
	}
	public bool ShowAchievements()
	{
		if(!mIsInitialized) {
			return false;
		}
		if(!this.IsLogin()) {
			return false;
		}

		AndroidJNI.CallVoidMethod (mReference_Activity, mFunction_ShowAchievements, ST_JNIUtility.NO_PARAMS);
		return true;
	}
	public bool ReportAchievement(string iAchievementID, double iProgress)
	{
		if(!mIsInitialized) {
			return false;
		}
		if(!this.IsLogin()) {
			return false;
		}

		AndroidJNI.CallVoidMethod (mReference_Activity, mFunction_ReportAchievement, ST_JNIUtility.MakeParams(iAchievementID, iProgress));
		return true;
	}

	private void OnSignInSucceeded(string iDummy)
	{
		ST_GameCenter.SignInSucceededEvent.Invoke();
	}
	private void OnSignInFailed(string iDummy)
	{
		ST_GameCenter.SignInFailedEvent.Invoke();
	}

	void Awake() {
		ST_GameCenter.Parameters parameters = ST_Singleton<ST_Core>.GetInstance().GameCenterParameters;

		string className = ST_JNIUtility.CombinePackage (parameters.AndroidPackage, ACTIVITY_CLASS_NAME);

		IntPtr classReference = AndroidJNI.FindClass(className);
		if(IntPtr.Zero.Equals(classReference)) {
			Debug.LogError(string.Format("Class \"{0}\" is not found.", className));
			AndroidJNI.ExceptionClear();
			return;
		}

		// The field's type is the class itself, so "com/foo/MainActivity" gives the signature
		// "Lcom/foo/MainActivity;".
		IntPtr fieldReference = AndroidJNI.GetStaticFieldID (classReference, "sInstance", ST_JNISignature.Class(className));
		IntPtr objectReference = AndroidJNI.GetStaticObjectField(classReference, fieldReference);

		this.mReference_Activity = AndroidJNI.NewGlobalRef(objectReference);

		this.mFunction_IsLogin					= AndroidJNI.GetMethodID(classReference, "IsLogin", 					ST_JNISignature.Function(ST_JNISignature.BOOL));
		this.mFunction_Login					= AndroidJNI.GetMethodID(classReference, "Login", 						ST_JNISignature.Function(ST_JNISignature.VOID));
		this.mFunction_Logout					= AndroidJNI.GetMethodID(classReference, "Logout", 						ST_JNISignature.Function(ST_JNISignature.VOID));
		this.mFunction_ShowAchievements			= AndroidJNI.GetMethodID(classReference, "ShowAchievements", 			ST_JNISignature.Function(ST_JNISignature.VOID));
		this.mFunction_ReportAchievement		= AndroidJNI.GetMethodID(classReference, "ReportAchievement", 			ST_JNISignature.Function(ST_JNISignature.VOID, ST_JNISignature.STRING, ST_JNISignature.DOUBLE));
		
		mIsInitialized = true;
	}
}
