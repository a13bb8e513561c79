/*
 * Backs a dialog that lists saved configurations, for picking one to load or naming one to save,
 * and can delete one. Setting Configs stores a name-sorted copy. Setting Config recomputes
 * ConfigSelected through IsValidConfig, which reads SaveDialog and Configs, so those two should be
 * set first. The remove command hands the selected name and DBVersion to the injected remover and
 * updates the list only when the remover reports success.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Designer.Services;
using Designer.Services.Interfaces;
using Zaldedor.Tools.WPF.MVVM;

namespace Designer.ViewModel
{
	class DbConfigDialogViewModel : DialogBaseViewModel
	{
		private string _config;
		private bool _configSelected;
		private ObservableCollection<string> _configs;
		private DBVersion _dbVersion;
		private double _fontSize;
		private bool _isSaveDialog;
		private readonly IFileRemoveService _fileRemover;

		public enum Operation
		{
			Load,
			Save,
		}

		public DbConfigDialogViewModel( IFileRemoveService fileRemover )
		{
			_fileRemover = fileRemover;		//service that removes a config file.
			// The command ignores its parameter and acts on the current Config.
			_removeConfigCommand = new DelegateCommand(ExecuteFileRemoveCommand);
		}

		private readonly DelegateCommand _removeConfigCommand;

		public DelegateCommand RemoveConfigCommand
		{
			get { return _removeConfigCommand; }
		}

		public double FontSize
		{
			get { return _fontSize; }
			set
			{
				_fontSize = value;
				RaisePropertyChangedEvent("FontSize");
			}
		}

		public bool SaveDialog				//can be "Load" or "Save" dialog
		{
			get { return _isSaveDialog; }
			set
			{
				_isSaveDialog = value;
				RaisePropertyChangedEvent("SaveDialog");
			}
		}

		public ObservableCollection<string> Configs
		{
			get
			{
				return _configs;
			}
			set
			{
				// OrderBy uses the default string comparer. The new collection replaces the old
				// instance instead of being refilled, so views rebind when the change notification
				// fires.
				var orderedByName = value.OrderBy(c => c);	//order the configs by name

				_configs = new ObservableCollection<string>();
				foreach (var config in orderedByName)
				{
					_configs.Add(config);
				}
				RaisePropertyChangedEvent("Configs");
			}
		}

		public string Config
		{
			get
			{
				return _config;
			}
			set
			{
				_config = value;
				ConfigSelected = (IsValidConfig(_config));		//check if this is a valid config.
				RaisePropertyChangedEvent("Config");
			}
		}

		public bool ConfigSelected
		{
			get { return _configSelected; }
			set
			{
				_configSelected = value;
				RaisePropertyChangedEvent("ConfigSelected");
			}
		}

		public DBVersion DBVersion
		{
			get { return _dbVersion; }
			set
			{
				_dbVersion = value;
				RaisePropertyChangedEvent("DBVersion");
			}
		}

		private void ExecuteFileRemoveCommand(object param)
		{
			// A selection that is not in the list, such as a freshly typed save name, skips
			// removal entirely.
			if(!_configs.Contains(Config)) return;
			if(_fileRemover.Remove(Config, _dbVersion))	//remove the file.
			{
				Configs.Remove(Config);		//remove the name from the list.
				Config = string.Empty;		//reset the selected file name
			}
		}

		private bool IsValidConfig(string name)
		{
			// A save dialog accepts any non-empty name, for example a new file name. A load dialog
			// accepts only a name that is already listed.
			if (SaveDialog) return name.Length > 0;
			return _configs.Contains(name);
		}
	}
}
