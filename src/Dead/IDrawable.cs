namespace Dead
{
	/// <summary>
	/// Something that draws itself when its owner draws.
	/// </summary>
	public interface IDrawable
	{
		void Draw();
	}
}
