using UnityEngine;

/// <summary>
/// Facebookログイン中ダイアログ.
/// </summary>
public class Dialog_Facebook : STEZ_Dialog
{
	/// <summary>
	/// 待っているログイン.
	/// </summary>
	FacebookAPIs.Login mLogin;


	/// <summary>
	/// ダイアログを構築.
	/// </summary>
	/// <param name="iLogin">待つログイン.</param>
	public void SetUp( FacebookAPIs.Login iLogin )
	{
		mLogin = iLogin;
	}


	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// Closes once the bring-in has finished and the login has ended, whatever its result.
		if ( mLogin == null || ! IsBoot() || IsTerminate() ) return;

		if ( mLogin.IsDone() || mLogin.IsCancel() )
		{
			mLogin = null;
			Terminate();
		}
	}
}
