/*
 * Loads an image from a file path, returning the embedded ImageNotAvailable bitmap instead when
 * File.Exists reports no such file, which includes a null or empty path.
 */
using System.Drawing;
using System.IO;
using Zaldedor.Tools.LBC.Common.Interfaces;
using Zaldedor.Tools.LBC.Common.Properties;

namespace Zaldedor.Tools.LBC.Common
{
    public class PictureLoader : IPictureLoader
    {
		/// <summary>
		/// Gets the image.
		/// </summary>
		/// <param name="imagePath">The image path.</param>
		/// <returns></returns>
        public Image GetImage(string imagePath)
        {
            if (!File.Exists(imagePath))
            {
                return Resource1.ImageNotAvailable;
            }
            return Image.FromFile(imagePath);
        }
    }
}
