using System.Collections.Generic;

/// <summary>
/// State machine over state instances; T_TYPE is the owner handed to every state. A requested
/// change takes effect at the next Update: Exit of the old state, Enter of the new, then Update.
/// </summary>
public class ST_FSM<T_ID, T_TYPE>
{
	private T_TYPE mThis;

	private Dictionary<T_ID, ST_FSMState<T_ID, T_TYPE>> mStateMap;
	private ST_FSMState<T_ID, T_TYPE> mCurrentState;
	private ST_FSMState<T_ID, T_TYPE> mPreviousState;
	private ST_FSMState<T_ID, T_TYPE> mRequestState;

	private bool mIsForceChangeState;

	public ST_FSM<T_ID, T_TYPE> Initialize(T_TYPE iThis)
	{
		mThis = iThis;

		mStateMap = new Dictionary<T_ID, ST_FSMState<T_ID, T_TYPE>>();
		mCurrentState = null;
		mPreviousState = null;
		mRequestState = null;

		mIsForceChangeState = false;

		return this;
	}

	public void Terminate()
	{
		foreach (ST_FSMState<T_ID, T_TYPE> aState in mStateMap.Values)
		{
			aState.Terminate();
		}
		mStateMap.Clear();

		mThis = default(T_TYPE);

		mCurrentState = null;
		mPreviousState = null;
		mRequestState = null;
	}

	public bool IsAvailableState(T_ID iStateID)
	{
		return mStateMap.ContainsKey(iStateID);
	}

	/// <summary>
	/// Dictionary.Add throws if the ID is already registered; SwapState replaces a state.
	/// </summary>
	public void AddState(T_ID iStateID, ST_FSMState<T_ID, T_TYPE> iState)
	{
		mStateMap.Add(iStateID, iState.Initialize(iStateID, this));
	}

	/// <summary>
	/// Adds the state, or replaces the one of that ID; when that ID is the requested (or current)
	/// state, the new object is requested, so the next Update exits the old one and enters it.
	/// </summary>
	public void SwapState(T_ID iStateID, ST_FSMState<T_ID, T_TYPE> iState)
	{
		if (IsAvailableState(iStateID) == false)
		{
			AddState(iStateID, iState);
			return;
		}

		mStateMap[iStateID] = iState.Initialize(iStateID, this);

		if ((mRequestState != null) && IsEqualID(iStateID, mRequestState.GetID()))
		{
			mRequestState = iState;
		}
	}

	public bool ChangeState(T_ID iStateID)
	{
		return ChangeState(iStateID, false);
	}

	/// <summary>
	/// Returns false only when the ID is already current and iIsForce is false. An unregistered ID
	/// throws KeyNotFoundException.
	/// </summary>
	public bool ChangeState(T_ID iStateID, bool iIsForce)
	{
		if ((mCurrentState != null) && (iIsForce == false) && IsEqualID(iStateID, mCurrentState.GetID()))
		{
			return false;
		}

		mRequestState = mStateMap[iStateID];
		mIsForceChangeState = iIsForce;

		return true;
	}

	public T_ID GetCurrentState()
	{
		return ((mCurrentState != null) ? mCurrentState.GetID() : default(T_ID));
	}

	public T_ID GetPreviousState()
	{
		return ((mPreviousState != null) ? mPreviousState.GetID() : default(T_ID));
	}

	public T_ID GetRequestState()
	{
		return ((mRequestState != null) ? mRequestState.GetID() : default(T_ID));
	}

	public T_TYPE GetThis()
	{
		return mThis;
	}

	public void Update()
	{
		if (mIsForceChangeState || (mRequestState != mCurrentState))
		{
			mIsForceChangeState = false;

			if (mCurrentState != null)
			{
				mCurrentState.Exit();
			}

			mPreviousState = mCurrentState;
			mCurrentState = mRequestState;

			if (mCurrentState != null)
			{
				mCurrentState.Enter();
			}
		}

		if (mCurrentState != null)
		{
			mCurrentState.Update();
		}
	}

	public void LateUpdate()
	{
		if (mCurrentState != null)
		{
			mCurrentState.LateUpdate();
		}
	}

	public void FixedUpdate()
	{
		if (mCurrentState != null)
		{
			mCurrentState.FixedUpdate();
		}
	}

	/// <summary>
	/// Passed to the current state; 0 when no state is current.
	/// </summary>
	public int Interrupt(int iParameter)
	{
		return ((mCurrentState != null) ? mCurrentState.Interrupt(iParameter) : 0);
	}

	private static bool IsEqualID(T_ID iValue0, T_ID iValue1)
	{
		return EqualityComparer<T_ID>.Default.Equals(iValue0, iValue1);
	}
}
