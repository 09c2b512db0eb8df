namespace MelviNor.Utilities
{
	/// <summary>
	/// Declares no members; it serves only as a type.
	/// </summary>
	public interface IFileHandler
	{
	}
}
