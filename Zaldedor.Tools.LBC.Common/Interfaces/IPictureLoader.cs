/*
 * Declares loading a System.Drawing Image from a path string.
 */
namespace Zaldedor.Tools.LBC.Common.Interfaces
{
    using System.Drawing;

    public interface IPictureLoader
    {
        Image GetImage(string path);
    }
}
