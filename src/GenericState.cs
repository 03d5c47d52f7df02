/// <summary>
/// Generic state interface: Enter, Update and Exit, each taking a unit of type T.
/// </summary>
public interface GenericState<T>
{
	void Enter(T unit);
	void Update(T unit);
	void Exit(T unit);
}
