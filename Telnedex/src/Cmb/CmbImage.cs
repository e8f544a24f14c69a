using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Telnedex.Enumerations;
using Telnedex.Model;

namespace Telnedex.Cmb
{
    /// <summary>
    /// An image stored in, or to be stored in, a CMB: its encoded bytes and what they hold.
    /// </summary>
    public class CmbImage
    {
        public CmbImage(CmbImageType imageType, CmbImageContent imageContent, int width, int height, string name, int byteCount, byte[] bytes)
        {
            ImageType = imageType;
            ImageContent = imageContent;
            ImageWidth = width;
            ImageHeight = height;
            ImageName = name;
            ByteCount = byteCount;
            Bytes = bytes;
        }

        public CmbImageType ImageType { get; }
        public CmbImageContent ImageContent { get; }
        public int ImageWidth { get; }
        public int ImageHeight { get; }
        public string ImageName { get; }
        public int ByteCount { get; }
        public byte[] Bytes { get; }

        /// <summary>
        /// The tray image of a job, from a PNG or JPEG data URL; the type is Unknown for any other
        /// MIME type.
        /// </summary>
        public static CmbImage LoadFromData(DataUrl data)
        {
            byte[] bytes;
            using (var stream = data.OpenStream())
            {
                bytes = ((MemoryStream)stream).ToArray();
            }

            var type = data.data.StartsWith("data:image/png") ? CmbImageType.CmbImgPng
                     : data.data.StartsWith("data:image/jpeg") ? CmbImageType.CmbImgJpg
                     : CmbImageType.Unknown;

            using (var image = Image.FromStream(new MemoryStream(bytes)))
            {
                return new CmbImage(type, CmbImageContent.CmbImg3DComposite, image.Width, image.Height, data.name, bytes.Length, bytes);
            }
        }

        public static void ConvertToBmp(DataUrl data, string bmpPath)
        {
            using (var stream = data.OpenStream())
            using (var image = Image.FromStream(stream))
            {
                image.Save(bmpPath, ImageFormat.Bmp);
            }
        }
    }

    /// <summary>
    /// The images of one CMB, read through the loader when first asked for.
    /// </summary>
    public class CmbImageList
    {
        readonly Lazy<List<CmbImage>> _images;

        public CmbImageList(Func<string, List<CmbImage>> loader, string cmbPath)
        {
            CmbPath = cmbPath;
            _images = new Lazy<List<CmbImage>>(() => loader(cmbPath));
        }

        public string CmbPath { get; }

        public List<CmbImage> Images => _images.Value;
    }
}
