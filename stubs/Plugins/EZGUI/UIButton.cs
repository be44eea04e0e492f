// Stand-in for EZ GUI's UIButton: control state and the method it invokes on a tap.
// SimulatePress() is a stand-in extra: what EZ GUI does once its raycast has found the control.
using System.Reflection;
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public bool repeat;

	[SerializeField]
	private CONTROL_STATE mControlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState
	{
		get { return mControlState; }
	}

	public override bool controlIsEnabled
	{
		get { return base.controlIsEnabled; }
		set
		{
			base.controlIsEnabled = value;
			SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED, false);
		}
	}

	public virtual void SetControlState(CONTROL_STATE s, bool suppressTransitions)
	{
		mControlState = s;
	}

	/// <summary>
	/// A tap on this control: pressed (ACTIVE), released (NORMAL), then methodToInvoke is called.
	/// A disabled control, an inactive object or a disabled collider (the raycast misses it) takes no press.
	/// Returns whether the press was taken.
	/// </summary>
	public bool SimulatePress()
	{
		if(this == null || !gameObject.activeInHierarchy || !controlIsEnabled)
		{
			return false;
		}
		Collider aCollider = GetComponent<Collider>();
		if(aCollider != null && !aCollider.enabled)
		{
			return false;
		}
		SetControlState(CONTROL_STATE.ACTIVE, false);
		SetControlState(CONTROL_STATE.NORMAL, false);
		InvokeMethod(scriptWithMethodToInvoke, methodToInvoke, this);
		return true;
	}

	// Calls the named method (public or not, declared anywhere up the hierarchy), with no
	// parameter or with the control when it takes one.
	private static void InvokeMethod(MonoBehaviour iScript, string iMethod, UIButton iControl)
	{
		if(iScript == null || string.IsNullOrEmpty(iMethod))
		{
			return;
		}
		const BindingFlags aFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for(System.Type aType = iScript.GetType(); aType != null; aType = aType.BaseType)
		{
			foreach(MethodInfo aMethod in aType.GetMethods(aFlags))
			{
				if(aMethod.Name != iMethod)
				{
					continue;
				}
				ParameterInfo[] aParams = aMethod.GetParameters();
				object[] aArgs;
				if(aParams.Length == 0)
				{
					aArgs = null;
				}
				else if(aParams.Length == 1 && aParams[0].ParameterType.IsAssignableFrom(iControl.GetType()))
				{
					aArgs = new object[] { iControl };
				}
				else
				{
					continue;
				}
				try
				{
					aMethod.Invoke(iScript, aArgs);
				}
				catch(TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return;
			}
		}
	}
}
