/// <summary>
/// Index-based state machine. SetState calls Exit on the old state and Enter on the new one, and
/// skips a request for the same index unless force is set. An index of -1 means no state.
/// </summary>
public class GenericStateMachine<T>
{
	public GenericStateMachine(GenericState<T>[] states)
	{
		this.states = states;
		state = -1;
	}
	
	public void SetState(T unit, int next, bool force)
	{
		if ((state == next) && !force)
			return;
		
		if (-1 != state) {
			states[state].Exit(unit);
		}
		
		state = next;
		
		if (-1 != state) {
			states[state].Enter(unit);
		}
	}
	
	public int GetCurrentState()
	{
		return state;
	}
	
	public void Update(T unit)
	{
		if (-1 != state) {
			states[state].Update(unit);
		}
	}
	
	private int state;
	private GenericState<T>[] states;
}
