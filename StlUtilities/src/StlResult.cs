/*
 * Record that pairs a file path with the 2D minimum and maximum corners of its bounding box. The
 * values are set once in the constructor.
 */
using StlUtilities.Mathematics;

namespace StlUtilities
{
	public class StlResult
	{
		public Vector2 BoundingBoxMinimum { get; private set; }
		public Vector2 BoundingBoxMaximum { get; private set; }
		public string FilePath { get; private set; }

		public StlResult(string filePath, Vector2 boundingBoxMinimum, Vector2 boundingBoxMaximum)
		{
			FilePath = filePath;
			BoundingBoxMinimum = boundingBoxMinimum;
			BoundingBoxMaximum = boundingBoxMaximum;
		}
	}
}
