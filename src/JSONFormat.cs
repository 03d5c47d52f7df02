/// <summary>
/// Interface for types that render themselves as a JSON string.
/// </summary>
public interface JSONFormat 
{
	string ToJSON ();
}
