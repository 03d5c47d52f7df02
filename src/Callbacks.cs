/// <summary>
/// Delegate for dialog callbacks, receiving the chosen response as an int.
/// </summary>
public delegate void DialogCallback (int response);
