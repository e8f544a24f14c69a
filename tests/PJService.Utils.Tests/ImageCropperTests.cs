/*
 * Checks that the cropper trims a folder of PNG slices to one rectangle shared by all of them: the
 * smallest box that holds the non-background pixels of every slice. The test draws two 16 by 16
 * images with black blocks in different places, crops them into a subfolder, then reads the
 * outputs back to check their size and corner pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace PJService.Utils.Tests
{
    public class ImageCropperTests
    {
        [Fact]
        public void Crop_CutsEveryPngToTheCommonNonBackgroundBox()
        {
            string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string target = Path.Combine(source, "cropped");
            Directory.CreateDirectory(source);
            try
            {
                // Objects at x 2..5, y 3..6 and at x 8..9, y 10..12 on white: the common box is x 2..9, y 3..12.
                SaveSlice(Path.Combine(source, "slice_1.png"), new Rectangle(2, 3, 4, 4));
                SaveSlice(Path.Combine(source, "slice_2.png"), new Rectangle(8, 10, 2, 3));

                // Both outputs must be 8 by 10. The x range 2..9 gives 8 columns and the y range
                // 3..12 gives 10 rows, so output (0,0) is source (2,3) and output (7,9) is source
                // (9,12).
                ImageCropper.Crop(source, target, Color.White);

                using (var first = new Bitmap(Path.Combine(target, "slice_1.png")))
                using (var second = new Bitmap(Path.Combine(target, "slice_2.png")))
                {
                    Assert.Equal(new Size(8, 10), first.Size);
                    Assert.Equal(new Size(8, 10), second.Size);
                    // Source (2,3) is slice 1's top-left black pixel; source (9,12) is white in
                    // slice 1 but black in slice 2.
                    Assert.Equal(Color.Black.ToArgb(), first.GetPixel(0, 0).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), first.GetPixel(7, 9).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), second.GetPixel(7, 9).ToArgb());
                }
            }
            finally
            {
                // The target folder lies inside the source folder, so this one recursive delete
                // clears both.
                Directory.Delete(source, true);
            }
        }

        private static void SaveSlice(string path, Rectangle blackArea)
        {
            using (var image = new Bitmap(16, 16, PixelFormat.Format32bppArgb))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                // The background goes down first and the block second, so every pixel outside the
                // rectangle has the colour later passed to Crop as background.
                graphics.Clear(Color.White);
                graphics.FillRectangle(Brushes.Black, blackArea);
                image.Save(path, ImageFormat.Png);
            }
        }
    }
}
