/*
 * Sets colours on every UIButton, SpriteText and STEZ_ColorReflector on this object and its
 * children, inactive ones included, because each search is called with true. SetColor replaces all
 * four channels. SetRGB keeps each target's own alpha, and SetAlpha, SetRed, SetGreen and SetBlue
 * change one channel while keeping the rest. Targets are searched again on every call, so objects
 * added later are picked up without being registered.
 */
using UnityEngine;

/// <summary>
/// 色管理クラス
/// </summary>
[AddComponentMenu( "ST Framework (EZ)/Utitlities/Color" )]
public class STEZ_Color : MonoBehaviour {

	//======================================================================
	//	public メソッド
	//======================================================================
	/// <summary>
	/// カラー値を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iColor">カラー値</param>
	public void SetColor( Color iColor ) {
		// The search covers this GameObject as well as its children, and inactive objects too.
		UIButton[] lButtons = GetComponentsInChildren<UIButton>( true );
		foreach( UIButton lButton in lButtons ) {
			lButton.SetColor( iColor );
		}
		SpriteText[] lSpriteTexts = GetComponentsInChildren<SpriteText>( true );
		foreach( SpriteText lSpriteText in lSpriteTexts ) {
			lSpriteText.SetColor( iColor );
		}
		// Reflectors write to a renderer material; with IsShared they write to the shared
		// material, so every renderer using that material changes.
		STEZ_ColorReflector[] lColorReflactors = GetComponentsInChildren<STEZ_ColorReflector>( true );
		foreach( STEZ_ColorReflector lColorReflactor in lColorReflactors ) {
			lColorReflactor.SetColor( iColor );
		}
	}

	/// <summary>
	/// RGB値を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iColor">RGB値は設定する色を+Alphaは無視され現在の値を使用する</param>
	public void SetRGB( Color iColor ) {
		// One colour value is reused for every target, but its alpha is overwritten before each
		// write, so one target's alpha never carries over to the next. Example: iColor (1,0,0,0.3)
		// on a button with alpha 0.5 gives (1,0,0,0.5).
		Color lColor = iColor;
		UIButton[] lButtons = GetComponentsInChildren<UIButton>( true );
		foreach( UIButton lButton in lButtons ) {
			lColor.a = lButton.color.a;
			lButton.SetColor( lColor );
		}
		SpriteText[] lSpriteTexts = GetComponentsInChildren<SpriteText>( true );
		foreach( SpriteText lSpriteText in lSpriteTexts ) {
			lColor.a = lSpriteText.color.a;
			lSpriteText.SetColor( lColor );
		}
		STEZ_ColorReflector[] lColorReflactors = GetComponentsInChildren<STEZ_ColorReflector>( true );
		foreach( STEZ_ColorReflector lColorReflactor in lColorReflactors ) {
			// A reflector's alpha is read back from its material through GetColor.
			lColor.a = lColorReflactor.GetColor().a;
			lColorReflactor.SetColor( lColor );
		}
    }

	/// <summary>
	/// Alpha値を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iAlpha">Alpha値</param>
	public void SetAlpha( float iAlpha ) {
		UIButton[] lButtons = GetComponentsInChildren<UIButton>( true );
		foreach( UIButton lButton in lButtons ) {
			// Each target is read, changed and written back, so only alpha changes; for example,
			// alpha 0.4 applied to (1,1,1,1) gives (1,1,1,0.4).
			Color lColor = lButton.color;
			lColor.a = iAlpha;
			lButton.SetColor( lColor );
		}
		SpriteText[] lSpriteTexts = GetComponentsInChildren<SpriteText>( true );
		foreach( SpriteText lSpriteText in lSpriteTexts ) {
			Color lColor = lSpriteText.color;
			lColor.a = iAlpha;
			lSpriteText.SetColor( lColor );
		}
		STEZ_ColorReflector[] lColorReflactors = GetComponentsInChildren<STEZ_ColorReflector>( true );
		foreach( STEZ_ColorReflector lColorReflactor in lColorReflactors ) {
			Color lColor = lColorReflactor.GetColor();
			lColor.a = iAlpha;
			lColorReflactor.SetColor( lColor );
		}
	}

	/// <summary>
	/// Red設定値を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iRed">Red設定値</param>
	public void SetRed( float iRed ) {
		// Works the same way as SetAlpha, but replaces only the red channel of each target.
		UIButton[] lButtons = GetComponentsInChildren<UIButton>( true );
		foreach( UIButton lButton in lButtons ) {
			Color lColor = lButton.color;
			lColor.r = iRed;
			lButton.SetColor( lColor );
		}
		SpriteText[] lSpriteTexts = GetComponentsInChildren<SpriteText>( true );
		foreach( SpriteText lSpriteText in lSpriteTexts ) {
			Color lColor = lSpriteText.color;
			lColor.r = iRed;
			lSpriteText.SetColor( lColor );
		}
		STEZ_ColorReflector[] lColorReflactors = GetComponentsInChildren<STEZ_ColorReflector>( true );
		foreach( STEZ_ColorReflector lColorReflactor in lColorReflactors ) {
			Color lColor = lColorReflactor.GetColor();
			lColor.r = iRed;
			lColorReflactor.SetColor( lColor );
		}
	}
	
	/// <summary>
	/// Green設定値を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iGreen">Green設定値</param>
	public void SetGreen( float iGreen ) {
		// Works the same way as SetRed, but for the green channel.
		UIButton[] lButtons = GetComponentsInChildren<UIButton>( true );
		foreach( UIButton lButton in lButtons ) {
			Color lColor = lButton.color;
			lColor.g = iGreen;
			lButton.SetColor( lColor );
		}
		SpriteText[] lSpriteTexts = GetComponentsInChildren<SpriteText>( true );
		foreach( SpriteText lSpriteText in lSpriteTexts ) {
			Color lColor = lSpriteText.color;
			lColor.g = iGreen;
			lSpriteText.SetColor( lColor );
		}
		STEZ_ColorReflector[] lColorReflactors = GetComponentsInChildren<STEZ_ColorReflector>( true );
		foreach( STEZ_ColorReflector lColorReflactor in lColorReflactors ) {
			Color lColor = lColorReflactor.GetColor();
			lColor.g = iGreen;
			lColorReflactor.SetColor( lColor );
		}
	}

	/// <summary>
	/// Blue設定値を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iBlue">Blue設定値</param>
	public void SetBlue( float iBlue ) {
		// Works the same way as SetRed, but for the blue channel.
		UIButton[] lButtons = GetComponentsInChildren<UIButton>( true );
		foreach( UIButton lButton in lButtons ) {
			Color lColor = lButton.color;
			lColor.b = iBlue;
			lButton.SetColor( lColor );
		}
		SpriteText[] lSpriteTexts = GetComponentsInChildren<SpriteText>( true );
		foreach( SpriteText lSpriteText in lSpriteTexts ) {
			Color lColor = lSpriteText.color;
			lColor.b = iBlue;
			lSpriteText.SetColor( lColor );
		}
		STEZ_ColorReflector[] lColorReflactors = GetComponentsInChildren<STEZ_ColorReflector>( true );
		foreach( STEZ_ColorReflector lColorReflactor in lColorReflactors ) {
			Color lColor = lColorReflactor.GetColor();
			lColor.b = iBlue;
			lColorReflactor.SetColor( lColor );
		}
	}

}
