/*
 * Turns a System.Drawing.Image into a WPF BitmapImage by saving it as PNG into a memory stream and
 * decoding that stream; any other value becomes null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Designer.Converters
{
    /// <summary>
    /// Converts a System.Drawing.Image from the catalogue into an ImageSource WPF can show.
    /// </summary>
    public class ImageToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var image = value as System.Drawing.Image;
            if (image == null)
                return null;

            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                // Save leaves the position at the end, so the stream is rewound for the decoder to
                // read from the start.
                stream.Position = 0;
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the bitmap stays usable after
                // the using block disposes the stream.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                return bitmap;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
