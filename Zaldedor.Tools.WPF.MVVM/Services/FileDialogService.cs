namespace Zaldedor.Tools.WPF.MVVM.Services
{
    /// <summary>
    /// Asks for a file through WPF's own file dialogs. Each call returns the chosen path, or null
    /// when the user cancels.
    /// </summary>
    public class FileDialogService : IFileDialogService
    {
        public string OpenFileDialog(string filter, string initialDirectory)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = filter;
            dialog.InitialDirectory = initialDirectory;
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public string SaveFileDialog(string filter, string initialDirectory, string defaultFileName)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = filter;
            dialog.InitialDirectory = initialDirectory;
            dialog.FileName = defaultFileName;
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
