/// <summary>
/// A state of ST_FSM; override the steps it needs.
/// </summary>
public class ST_FSMState<T_ID, T_TYPE>
{
	private T_ID mID;
	private ST_FSM<T_ID, T_TYPE> mFSM;

	/// <summary>
	/// Returns itself so that ST_FSM.AddState and SwapState can store the state in the same
	/// expression.
	/// </summary>
	public ST_FSMState<T_ID, T_TYPE> Initialize(T_ID iID, ST_FSM<T_ID, T_TYPE> iFSM)
	{
		mID = iID;
		mFSM = iFSM;
		return this;
	}

	public void Terminate()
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

	/// <summary>
	/// ST_FSM.Interrupt returns this value to its caller; 0 is also its answer when no state is
	/// current.
	/// </summary>
	public virtual int Interrupt(int iParameter)
	{
		return 0;
	}

	public T_ID GetID()
	{
		return mID;
	}

	public ST_FSM<T_ID, T_TYPE> GetFSM()
	{
		return mFSM;
	}

	/// <summary>
	/// Reads the owner through the machine, so it works only between Initialize and Terminate.
	/// </summary>
	public T_TYPE GetThis()
	{
		return mFSM.GetThis();
	}
}
