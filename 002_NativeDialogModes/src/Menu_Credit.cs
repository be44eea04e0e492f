/*
 * Runs a credits screen whose text panel drifts upward and can be dragged, wrapping once it passes
 * either end. UpdateStatus positions top anchors and fills each child of Texts from the game
 * string named after it, hiding children with no string. Update moves the Scroll transform each
 * frame using the STEZ_Scroll found in Awake. Back returns to the title scene.
 */
using UnityEngine;
using System.Text;

public class Menu_Credit : STEZ_Menu
{
	public Transform[] AnchorTops;
	public Transform Scroll;
	public float ScrollSpeed;
	public Transform Texts;
	public SpriteText Message;

	STEZ_Scroll mScroll = null;

	public override void UpdateStatus()
	{
		ST_UIManager.Parameters aUIManagerParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool aIsGameUp = ST_Singleton<Game>.GetInstance().IsDisableAds();

		float aOffsetY = aUIManagerParameters.BasedResolution.y * 0.5f;
		aOffsetY -= aIsGameUp ? 0.0f : aUIManagerParameters.AdViewSize.y;
		
		foreach(Transform aAnchor in AnchorTops)
		{
			Vector3 aPosition = aAnchor.localPosition;
			aPosition.y = aOffsetY;
			aAnchor.localPosition = aPosition;
		}

		ST_GameStrings aGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		// Each child's name selects its string, e.g. a child named 3 reads Credits_Text_3.
		foreach(Transform aText in Texts)
		{
			SpriteText aSpriteText = aText.GetComponent<SpriteText>();
			ST_GameString aGameString = aGameStrings.GetGameString("Credits_Text_" + aText.name);
			if(aGameString != null)
			{
				aSpriteText.Hide(false);
				aSpriteText.Text = aGameString;
			}
			else
			{
				aSpriteText.Hide(true);
			}
		}

		Message.Text = aGameStrings.GetString("Credits_Message");
	}

	protected override void OnBack()
	{
		ST_Singleton<ST_SceneManager>.GetInstance().RequestScene<Scene>(Scene.TITLE, false);
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		UpdateStatus();
	}
	
	protected override void Awake()
	{
		base.Awake();

		mScroll = GetComponent<STEZ_Scroll>();
	}

	private void Update()
	{
		if(!IsBoot())
		{
			return;
		}

		if(!IsEnable())
		{
			return;
		}

		Vector3 aScrollPosition = Scroll.localPosition;

		Vector2 aVelocity = mScroll.GetVelocity();
		// A drag with velocity above 0.1 in magnitude moves the panel with the drag; otherwise it
		// drifts up at ScrollSpeed units per second.
		if(Mathf.Abs(aVelocity.y) > 0.1f)
		{
			aScrollPosition.y -= aVelocity.y;
		}
		else
		{
			aScrollPosition.y += ScrollSpeed * Time.deltaTime;
		}

		if(mScroll.IsEnabled())
		{
			STEZ_Area aScrollArea = Scroll.GetComponent<STEZ_Area>();
			Vector3 aBasedResolution = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;
			// With base height 960 and area height 2000, a panel past 2480 jumps to -480 and one
			// below -480 jumps to 2480. No wrapping happens while the scroll is disabled.
			if(aScrollPosition.y > (aScrollArea.Size.y + aBasedResolution.y * 0.5f))
			{
				aScrollPosition.y = -(aBasedResolution.y * 0.5f);
			}
			else if(aScrollPosition.y < -(aBasedResolution.y * 0.5f))
			{
				aScrollPosition.y = aScrollArea.Size.y + aBasedResolution.y * 0.5f;
			}
		}

		Scroll.localPosition = aScrollPosition;
	}
}
