/*
 * Shows the daily bonus screen. BringIn fades it in, sets up one UI_DailyBonus per slot and starts
 * GetBonusProcess, which pays a due bonus and plays the award sequence. The sequence turns a frame
 * to the paid slot, plays that slot's animation, opens chest and bonus effects and shows the bonus
 * message. It then destroys its effects and calls Terminate, which freezes slot animations and
 * fades the screen out. While mIsGettingBonus is set, UpdateStatus leaves Message unchanged.
 */
using UnityEngine;
using System.Collections;

public class Menu_DailyBonus : STEZ_Menu
{
	public Transform[] AnchorTops;
	public Transform[] AnchorCenters;
	public SpriteText Message;
	public Transform ChestLocator;
	public Transform CenterLocator;
	public UI_DailyBonus[] DailyBonusUIs;

	/// <summary>
	/// Slot index of the bonus due, read in BringIn before the bonus is paid.
	/// </summary>
	private int mPayableIndex = 0;
	private bool mIsGettingBonus = false;

	public override void Terminate()
	{
		base.Terminate();

		foreach(UI_DailyBonus aUI in DailyBonusUIs)
		{
			Animation[] aAnimations = aUI.GetComponentsInChildren<Animation>();
			foreach(Animation aAnimation in aAnimations)
			{
				// Zero speed freezes every slot animation while the fade out runs.
				foreach(AnimationState aState in aAnimation)
				{
					aState.speed = 0.0f;
				}
			}
		}

		// Fades alpha from 1 to 0 over 0.3 seconds by calling OnUpdateAlpha on this object each
		// update.
		Hashtable aParameters = iTween.Hash();
		aParameters.Add("from", 1.0f);
		aParameters.Add("to", 0.0f);
		aParameters.Add("time", 0.3f);
		aParameters.Add("easetype", iTween.EaseType.linear);
		aParameters.Add("onupdate", "OnUpdateAlpha");
		iTween.ValueTo(gameObject, aParameters);
	}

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

		// Centre anchors shift down by half the ad height, e.g. -50 for an ad height of 100, or 0
		// with ads disabled.
		aOffsetY = (aIsGameUp ? 0.0f : aUIManagerParameters.AdViewSize.y) * -0.5f;
		foreach(Transform aAnchor in AnchorCenters)
		{
			Vector3 aPosition = aAnchor.localPosition;
			aPosition.y = aOffsetY;
			aAnchor.localPosition = aPosition;
		}

		if(!mIsGettingBonus)
		{
			Message.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("DailyBonus_GuideMessage");
		}
	}

	/// <summary>
	/// Empty, so a back press does nothing on this screen.
	/// </summary>
	protected override void OnBack()
	{
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		// Read before GetBonusProcess pays, so the slots first draw their state before payment.
		mPayableIndex = ST_Singleton<DailyBonuses>.GetInstance().GetPayableBonusIndex();
		mIsGettingBonus = false;

		for(int i = 0 ; i < DailyBonusUIs.Length ; i++)
		{
			DailyBonusUIs[i].SetUp(i);
			DailyBonusUIs[i].UpdateStatus(mPayableIndex);
		}

		UpdateStatus();

		Hashtable aParameters = iTween.Hash();
		aParameters.Add("from", 0.0f);
		aParameters.Add("to", 1.0f);
		aParameters.Add("time", 0.3f);
		aParameters.Add("easetype", iTween.EaseType.linear);
		aParameters.Add("onupdate", "OnUpdateAlpha");
		iTween.ValueTo(gameObject, aParameters);

		// Clears chest effects left under the locator by an earlier showing.
		ST_Unity.DestroyChildren(ChestLocator);

		StartCoroutine(GetBonusProcess());
	}

	protected override void Awake()
	{
		base.Awake();

		mPayableIndex = 0;
		mIsGettingBonus = false;
	}

	protected override void Start()
	{
		base.Start();

		// Starts fully transparent until BringIn fades in.
		OnUpdateAlpha(0.0f);
	}


	private void OnUpdateAlpha(float iAlpha)
	{
		STEZ_Color aColor = GetComponent<STEZ_Color>();
		aColor.SetAlpha(iAlpha);
	}

	private IEnumerator GetBonusProcess()
	{
		DailyBonus aDailyBonus = ST_Singleton<DailyBonuses>.GetInstance().PayDailyBonus();
		// With nothing payable the coroutine ends at once and Terminate is not called.
		if(aDailyBonus != null)
		{
			mIsGettingBonus = true;


			yield return new WaitForSeconds(1);

			// Turns the centre locator toward the paid slot, e.g. 7 slots give 51.43 degrees each,
			// so slot 2 is -102.86 degrees about z.
			float aOffsetRotation = 360.0f / DailyBonusUIs.Length;
			CenterLocator.localRotation = Quaternion.Euler(Vector3.forward * (-aOffsetRotation * mPayableIndex));

			Transform aSelectBonus = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_DailyBonusFrame", CenterLocator);
			Animation aSelectAnim = aSelectBonus.GetComponent<Animation>();
			aSelectAnim.Play();

			while(aSelectAnim.isPlaying)
			{
				yield return null;
			}

			DailyBonusUIs[mPayableIndex].animation.Play();
			while(DailyBonusUIs[mPayableIndex].animation.isPlaying)
			{
				yield return null;
			}

			yield return new WaitForSeconds(0.8f);

			for(int i = 0 ; i < DailyBonusUIs.Length ; i++)
			{
				DailyBonusUIs[i].UpdateStatus(Mathf.Max(mPayableIndex, 0));
			}

			yield return new WaitForSeconds(0.8f);

			Transform aGetBonus = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_DailyBonus", ChestLocator);
			Animation aAnimation = aGetBonus.GetComponent<Animation>();
			// The bonus effect appears 70 percent into the chest animation; the remaining 30
			// percent and one more second pass before the message.
			yield return new WaitForSeconds(aAnimation[aAnimation.clip.name].length * 0.7f);

			Transform aBonus = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_Bonus", ChestLocator);
			Vector3 aPosition = aBonus.localPosition;
			aPosition.z = -10.0f;
			aBonus.localPosition = aPosition;
			yield return new WaitForSeconds(aAnimation[aAnimation.clip.name].length * 0.3f);


			yield return new WaitForSeconds(1.0f);

			ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
			aUIManager.BootCommonDialogOK(gameObject, aDailyBonus.GetMessage());

			while(aUIManager.IsBootCommonDialog())
			{
				yield return null;
			}
			// Refreshes all UI after the dialog closes, so values changed by the payment show.
			aUIManager.UpdateStatusAll();

			yield return new WaitForSeconds(1.0f);
			Destroy(aBonus.gameObject);
			Destroy(aSelectBonus.gameObject);
			Destroy(aGetBonus.gameObject);

			Terminate();

			// Cleared only after Terminate has started the fade.
			mIsGettingBonus = false;
		}
	}
}
