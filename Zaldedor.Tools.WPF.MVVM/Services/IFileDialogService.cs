/*
 * Asks the user for a file to open or save; FileDialogService returns null on cancel.
 */
namespace Zaldedor.Tools.WPF.MVVM.Services
{
    public interface IFileDialogService
    {
        string OpenFileDialog(string filter, string initialDirectory);

        string SaveFileDialog(string filter, string initialDirectory, string defaultFileName);
    }
}
