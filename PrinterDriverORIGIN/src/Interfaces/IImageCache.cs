/*
 * Keyed store of image file paths, looked up and added by job id.
 */
namespace PrinterDriverORIGIN.Interfaces
{
	public interface IImageCache
	{
		bool TryGetJobImage(string id, out string path);
		bool TryAddImagePath(string id, string path);
	}
}
