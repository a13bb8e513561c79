/*
 * Declares the delegate signature for file-menu events that carry FileMenuEventArgs.
 */
namespace Designer.Model
{
    public delegate void FileMenuHandler(object sender, FileMenuEventArgs args);
}
