/*
 * A generic finite-state machine kept as a hidden ScriptableObject, with states keyed by IDs of
 * type T_ID and an owner of type T_TYPE that states reach through GetThis. Initialize must run
 * before any other call because it creates the state map. ChangeState and SwapState only record a
 * requested state. The actual switch happens in the next Update, which calls Exit on the old state
 * and Enter on the new one, then ticks the current state. LateUpdate, FixedUpdate and Interrupt
 * forward to the current state when there is one, and Terminate terminates every registered state
 * and drops all references.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ST_SOFSM<T_ID, T_TYPE> : ScriptableObject
{
    /// <summary>
    /// Owner object handed to states through GetThis.
    /// </summary>
    private T_TYPE mThis = default(T_TYPE);

    private StateDictionary mStateMap = null;
    private State mCurrentState = null;
    private State mPreviousState = null;
    /// <summary>
    /// State that Update will switch to; a pending change exists whenever this differs from
    /// mCurrentState by reference.
    /// </summary>
    private State mRequestState = null;

    /// <summary>
    /// Makes the next Update run Exit and Enter even when the requested state is already the
    /// current one.
    /// </summary>
    private bool mIsForceChangeState = false;

    public ST_SOFSM<T_ID, T_TYPE> Initialize(T_TYPE iThis)
    {
        mThis = iThis;

        mStateMap = new StateDictionary();
        mCurrentState = null;
        mPreviousState = null;
        mRequestState = null;

        mIsForceChangeState = false;

        return this;
    }

    public void Terminate()
    {
        foreach (State tState in mStateMap.Values)
        {
            tState.Terminate();
        }
        mStateMap.Clear();

        mThis = default(T_TYPE);

        mStateMap = null;
        mCurrentState = null;
        mPreviousState = null;
        mRequestState = null;
    }

    public bool IsAvailableState(T_ID iStateID)
    {
        return mStateMap.ContainsKey(iStateID);
    }

    public void AddState<T_STATE>(T_ID iStateID) where T_STATE : State
    {
        // Dictionary.Add throws ArgumentException when the ID is already registered; SwapState is
        // the path for replacing a state.
        mStateMap.Add(iStateID, CreateState<T_STATE>(iStateID, this));
    }

    public void SwapState<T_STATE>(T_ID iStateID) where T_STATE : State
    {
        if (mStateMap.ContainsKey(iStateID) == false)
        {
            AddState<T_STATE>(iStateID);
            return;
        }

        // The replacement is always a new instance, so its reference differs from the current one
        // even though the ID is the same.
        T_STATE tState = CreateState<T_STATE>(iStateID, this);
        mStateMap[iStateID] = tState;

        // Example: if state 3 is current and is swapped, the new instance becomes the request, and
        // the next Update exits the old instance and enters the new one.
        if ((mCurrentState != null) && IsEqualID(iStateID, mCurrentState.GetID()))
        {
            mRequestState = tState;
        }
    }

    public State GetState(T_ID iStateID)
    {
        return (IsAvailableState(iStateID) ? mStateMap[iStateID] : null);
    }

    public bool ChangeState(T_ID iStateID, bool iIsForce)
    {
        if ((mCurrentState != null) && (iIsForce == false) && IsEqualID(iStateID, mCurrentState.GetID()))
        {
            return false;
        }

        // The dictionary indexer throws KeyNotFoundException for an unregistered ID; false is
        // returned only for an unforced request to the current ID.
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
        // Comparison is by reference; with the force flag set, requesting the current state exits
        // and re-enters the same instance.
        if (mIsForceChangeState || (mRequestState != mCurrentState))
        {
            mIsForceChangeState = false;

            if (mCurrentState != null)
            {
                mCurrentState.Exit();
            }

            // mPreviousState is overwritten even when mCurrentState is null, so after the first
            // transition GetPreviousState returns default(T_ID).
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

    public int Interrupt(int iParameter)
    {
        if (mCurrentState == null)
        {
            // 0 signals that there was no current state to receive the interrupt.
            return 0;
        }
        return mCurrentState.Interrupt(iParameter);
    }

    private void OnEnable()
    {
        // HideAndDontSave keeps the object out of the hierarchy and out of saved scenes.
        hideFlags = HideFlags.HideAndDontSave;
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
    }

    private static bool IsEqualID(T_ID iValue0, T_ID iValue1)
    {
        // EqualityComparer<T_ID>.Default compares value-type IDs without boxing and handles null
        // reference IDs.
        return EqualityComparer<T_ID>.Default.Equals(iValue0, iValue1);
    }

    [Serializable]
    private class StateDictionary : Dictionary<T_ID, State>
    {
    }

    /// <summary>
    /// Base class for states; subclasses override the empty hooks, which the machine calls only
    /// while that state is current.
    /// </summary>
    public class State : ScriptableObject
    {
        private T_ID mID = default(T_ID);
        private ST_SOFSM<T_ID, T_TYPE> mFSM = null;

        public virtual State Initialize(T_ID iID, ST_SOFSM<T_ID, T_TYPE> iFSM)
        {
            mID = iID;
            mFSM = iFSM;
            return this;
        }

        public virtual void Terminate()
        {

            mID = default(T_ID);
            mFSM = null;
        }

        public virtual void Enter()
        {

        }

        public virtual void Update()
        {

        }

        public virtual void LateUpdate()
        {

        }

        public virtual void FixedUpdate()
        {

        }

        public virtual void Exit()
        {

        }

        public virtual int Interrupt(int iParameter)
        {
            return 0;
        }

        public T_ID GetID()
        {
            return mID;
        }

        public ST_SOFSM<T_ID, T_TYPE> GetFSM()
        {
            return mFSM;
        }

        public T_TYPE GetThis()
        {
            // Valid only between Initialize and Terminate, since Terminate clears mFSM.
            return mFSM.GetThis();
        }

        private void OnEnable()
        {
            hideFlags = HideFlags.HideAndDontSave;
        }

        private void OnDisable()
        {
        }

        private void OnDestroy()
        {
        }
    }

    public static T_STATE CreateState<T_STATE>(T_ID iID, ST_SOFSM<T_ID, T_TYPE> iFSM) where T_STATE : State
    {
        // The instance comes from ScriptableObject.CreateInstance and is bound to its ID and
        // machine before being stored.
        return CreateInstance<T_STATE>().Initialize(iID, iFSM) as T_STATE;
    }
}
