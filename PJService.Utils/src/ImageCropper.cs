/*
 * Crops every matching image in a folder to one rectangle that covers the non-background content
 * of all of them, so the outputs share size and alignment. A parallel first pass records each
 * file's content box in a list guarded by a lock. The non-empty boxes are then merged, and a
 * second pass reloads each file in numeric name order, cuts that rectangle out and saves it under
 * the same name in the output folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PJService.Utils
{
    internal class ImageInfo
    {
        public string Path { get; }
        public Rectangle Size { get; }

        public ImageInfo(string path, Rectangle size)
        {
            Path = path;
            Size = size;
        }
    }

    public class ImageCropper
    {
        public static void Crop(string originalDirectoryPath, string processedDirectoryPath, Color backgroundColor, string imageTypePartten = "*.png")
        {
            if(!Directory.Exists(processedDirectoryPath))
                Directory.CreateDirectory(processedDirectoryPath);

            var imagePaths = Directory.GetFiles(originalDirectoryPath, imageTypePartten);
            var bgColor = backgroundColor;
            // A pixel is background when each of R, G and B is within 1 of the background color:
            // against white, (254,255,255) is background and (253,255,255) is content.
            var tolerance = 1; // Color tolerance

            var loadedImagesInfo = new List<ImageInfo>();
            // List<T> is not thread-safe, so adds go through the lock; the list ends up in
            // completion order, which the later sort makes up for.
            Parallel.ForEach(imagePaths, imagePath =>
            {
                var image = (Bitmap)Image.FromFile(imagePath);
                var imageSize = FindObjectsOnBackground(image, bgColor, tolerance);
                lock (loadedImagesInfo)
                    loadedImagesInfo.Add(new ImageInfo(imagePath, imageSize));
                // Image.FromFile keeps the file open until the image is disposed, so each bitmap
                // is released before the second pass opens the file again.
                image.Dispose();
            });
            
            // Blank images give Rectangle.Empty and are left out of the merge. Boxes (10,20,30x40)
            // and (5,25,20x10) merge to left 5, top 20, right 40, bottom 60, which is
            // (5,20,35x40).
            var boundingRect = CalculateBoundingRectangle(loadedImagesInfo.Select(item => item.Size).Where(size => !size.IsEmpty).ToList());

            // Sorting on the first number in the name gives numeric order, so frame2 comes before
            // frame10, unlike plain string order.
            foreach (var imageInfo in loadedImagesInfo.OrderBy(item => ExtractNumber(Path.GetFileNameWithoutExtension(item.Path))))
            {
                var image = (Bitmap)Image.FromFile(imageInfo.Path);

                var croppedImage = CropImage(image, boundingRect);

                var newPath = Path.Combine(processedDirectoryPath, Path.GetFileName(imageInfo.Path));
                // RawFormat keeps the source file's format, which is why the source bitmap is
                // disposed only after saving.
                croppedImage.Save(newPath, image.RawFormat);

                image.Dispose();
                croppedImage.Dispose();
            }
        }

        /// <summary>
        /// Returns the first run of digits as an int, for example 7 for img_07_b, and 0 when the
        /// name has no digits.
        /// </summary>
        private static int ExtractNumber(string str)
        {
            Match match = Regex.Match(str, @"\d+");
            if (!match.Success)
            {
                return 0;
            }
            return int.Parse(match.Value);
        }

        private static Rectangle FindObjectsOnBackground(Bitmap image, Color backgrpundColor, int tolerance)
        {
            int width = image.Width;
            int height = image.Height;

            // If no pixel differs from the background these sentinels remain, and an empty
            // rectangle is returned.
            Point minPoint = new Point(int.MaxValue, int.MaxValue); // Start with a very large value
            Point maxPoint = new Point(int.MinValue, int.MinValue); // Start with a very small value

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color pixelColor = image.GetPixel(x, y);

                    if (!ColorWithinTolerance(pixelColor, backgrpundColor, tolerance))
                    {
                        // Update min and max points
                        minPoint.X = Math.Min(minPoint.X, x);
                        minPoint.Y = Math.Min(minPoint.Y, y);
                        maxPoint.X = Math.Max(maxPoint.X, x);
                        maxPoint.Y = Math.Max(maxPoint.Y, y);
                    }
                }
            }

            // Any content pixel sets both corners, so max below min means none was found.
            if (maxPoint.X < minPoint.X)
                return Rectangle.Empty;

            // The max coordinates are inclusive, hence the +1: content in columns 3 through 7
            // gives width 5.
            return new Rectangle(minPoint.X, minPoint.Y, (maxPoint.X - minPoint.X) + 1, (maxPoint.Y - minPoint.Y) + 1);
        }

        /// <summary>
        /// Alpha is ignored, so a transparent pixel whose RGB matches the background still counts
        /// as background.
        /// </summary>
        private static bool ColorWithinTolerance(Color color1, Color color2, int tolerance)
        {
            return Math.Abs(color1.R - color2.R) <= tolerance &&
                   Math.Abs(color1.G - color2.G) <= tolerance &&
                   Math.Abs(color1.B - color2.B) <= tolerance;
        }

        private static Rectangle CalculateBoundingRectangle(List<Rectangle> rectangles)
        {
            if (rectangles.Count == 0)
            {
                return Rectangle.Empty;
            }

            int minX = rectangles[0].Left;
            int minY = rectangles[0].Top;
            int maxX = rectangles[0].Right;
            int maxY = rectangles[0].Bottom;

            foreach (var rectangle in rectangles)
            {
                if (rectangle.Left < minX) minX = rectangle.Left;
                if (rectangle.Top < minY) minY = rectangle.Top;
                if (rectangle.Right > maxX) maxX = rectangle.Right;
                if (rectangle.Bottom > maxY) maxY = rectangle.Bottom;
            }

            return Rectangle.FromLTRB(minX, minY, maxX, maxY);
        }

        private static Bitmap CropImage(Bitmap image, Rectangle cropArea)
        {
            return image.Clone(cropArea, image.PixelFormat);
        }

        private static Rectangle GetLargestImageSize(List<Rectangle> rectangles)
        {
            Rectangle largestRectangle = Rectangle.Empty;
            int maxArea = 0;

            foreach (var rectangle in rectangles)
            {
                int area = rectangle.Width * rectangle.Height;
                if (area > maxArea)
                {
                    largestRectangle = rectangle;
                    maxArea = area;
                }
            }

            return largestRectangle;
        }

        private static void ResizeImage(Bitmap image, int width, int height)
        {
            Bitmap resizedImage = new Bitmap(image, width, height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.DrawImage(resizedImage, 0, 0, width, height);
            }
        }
    }
}
