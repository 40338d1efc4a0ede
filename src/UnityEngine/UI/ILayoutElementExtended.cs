namespace UnityEngine.UI
{
	/// <summary>
	/// A layout element with a margin around it.
	/// </summary>
	public interface ILayoutElementExtended
	{
		RectOffset margin { get; }
	}
}
