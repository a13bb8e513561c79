/*
 * Event data carrying a menu command name. The parameterless constructor sets it to an empty
 * string.
 */
using System;

namespace Designer.Model
{
    public class FileMenuEventArgs : EventArgs
    {
        public string CommandName { get; set; }

        public FileMenuEventArgs()
            : this(string.Empty) { }

        public FileMenuEventArgs(string commandName)
        {
            CommandName = commandName;
        }
    }
}
