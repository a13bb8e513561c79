/*
 * Provides the shared state and grid-building helpers for dialogs where the user picks items from
 * a list of display data. Assigning SelectedItem copies its description, details, image, protocol
 * and valid quantity into separate notifying properties and looks up its index in DisplayData;
 * clearing it resets those properties to a prompt. Derived classes create Columns and then call
 * the Add helpers, which build DataGrid columns in code with bindings, converters, templates and
 * styles. AddTextColumn, AddEditableTextColumn and AddComboColumn append to Columns, while the
 * other helpers take the target collection as a parameter. All setters except SelectedItem skip
 * equal values, so notifications fire only on real changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Designer.Common;
using Designer.Converters;
using Designer.Properties;
using Zaldedor.Tools.LBC.Common;
using Zaldedor.Tools.WPF.MVVM;
using Image = System.Drawing.Image;

namespace Designer.ViewModel
{
  public abstract class ItemSelectDialogViewModelBase<T> : ViewModelBase where T : BaseDisplayData
  {
    /// <summary>
    /// One star unit: a column with this width takes whatever grid width the other columns leave.
    /// </summary>
    protected DataGridLength _starLength = new DataGridLength( 1, DataGridLengthUnitType.Star );
    private ObservableCollection<DataGridColumn> _columns;
    private string _dialogTitle;
    private ObservableCollection<T> _displayData;
    private bool _displayValidQuantity;
    private bool _enableSave;
    private string _expanderText;
    private double _fontSize;
    private string _itemDescription;
    private string _itemDetails;
    private Image _itemImage;
    private string _itemProtocol;
    private int _selectedIndex;
    private T _selectedItem;
    private int _validQuantity;

    public string DialogTitle
    {
      get { return _dialogTitle; }
      set
      {
        if (_dialogTitle == value) return;
        _dialogTitle = value;
        RaisePropertyChangedEvent("DialogTitle");
      }
    }

    public string ExpanderText
    {
      get { return _expanderText; }
      set
      {
        if (_expanderText == value) return;
        _expanderText = value;
        RaisePropertyChangedEvent("ExpanderText");
      }
    }

    public Image ItemImage
    {
      get { return _itemImage; }
      set
      {
        // This is a reference comparison, so a different Image object holding the same picture
        // still counts as a change.
        if (_itemImage == value) return;
        _itemImage = value;
        RaisePropertyChangedEvent("ItemImage");
      }
    }

    public string ItemDescription
    {
      get { return _itemDescription; }
      set
      {
        if (_itemDescription == value) return;
        _itemDescription = value;
        RaisePropertyChangedEvent("ItemDescription");
      }
    }

    public string ItemDetails
    {
      get { return _itemDetails; }
      set
      {
        if (_itemDetails == value) return;
        _itemDetails = value;
        RaisePropertyChangedEvent("ItemDetails");
      }
    }

    public string ItemProtocol
    {
      get { return _itemProtocol; }
      set
      {
        if (_itemProtocol == value) return;
        _itemProtocol = value;
        RaisePropertyChangedEvent("ItemProtocol");
      }
    }

    public int ValidQuantity
    {
      get { return _validQuantity; }
      set
      {
        if (_validQuantity == value) return;
        _validQuantity = value;
        // DisplayValidQuantity follows the count: 0 or less hides it and 3 shows it. Its
        // notification comes before ValidQuantity's.
        DisplayValidQuantity = _validQuantity > 0;
        RaisePropertyChangedEvent("ValidQuantity");
      }
    }

    public bool DisplayValidQuantity
    {
      get { return _displayValidQuantity; }
      set
      {
        if (_displayValidQuantity == value) return;
        _displayValidQuantity = value;
        RaisePropertyChangedEvent("DisplayValidQuantity");
      }
    }

    public T SelectedItem
    {
      get { return _selectedItem; }
      set
      {
        // There is no equality guard here, so assigning the same item again still refreshes the
        // derived fields and raises SelectedItem.
        _selectedItem = value;
        if (_selectedItem != null)
        {
          // DisplayData must be set first; an item not in that collection yields index -1.
          SelectedIndex = GetIndex();
          ItemDescription = _selectedItem.Description;
          ItemDetails = _selectedItem.Details;
          ItemImage = _selectedItem.Image;
          ItemProtocol = _selectedItem.Protocol;
          ValidQuantity = _selectedItem.ValidQuantity;
        }
        else
        {
          // A cleared selection shows the prompt text and blanks the details. It also hides the
          // valid-quantity display, because the count drops to 0.
          ItemDescription = DisplayText.SelectItem;
          ItemDetails = "";
          ItemImage = null;
          ItemProtocol = "";
          ValidQuantity = 0;
        }

        RaisePropertyChangedEvent("SelectedItem");
      }
    }

    public int SelectedIndex
    {
      get { return _selectedIndex; }
      set
      {
        if (_selectedIndex == value) return;
        _selectedIndex = value;
        RaisePropertyChangedEvent("SelectedIndex");
      }
    }

    public ObservableCollection<T> DisplayData
    {
      get { return _displayData; }
      set
      {
        // Only replacing the whole collection notifies here; adding or removing items relies on
        // the collection's own notifications.
        if (_displayData == value) return;
        _displayData = value;
        RaisePropertyChangedEvent("DisplayData");
      }
    }

    public ObservableCollection<DataGridColumn> Columns
    {
      get { return _columns; }
      set
      {
        if (_columns == value) return;
        _columns = value;
        RaisePropertyChangedEvent("Columns");
      }
    }

    public double FontSize
    {
      get { return _fontSize; }
      set
      {
        if (_fontSize == value) return;
        _fontSize = value;
        RaisePropertyChangedEvent("FontSize");
      }
    }

    public bool EnableSave
    {
      get { return _enableSave; }
      set
      {
        if (_enableSave == value) return;
        _enableSave = value;
        RaisePropertyChangedEvent("EnableSave");
      }
    }

    public ItemSelectDialogViewModelBase()
    {
      // Application.Current.MainWindow must exist at construction. The font size is copied once
      // and does not follow later changes to the main window.
      FontSize = Application.Current.MainWindow.FontSize;
    }

    /// <summary>
    /// Builds a plain text column and appends it to Columns, which must already exist.
    /// </summary>
    protected void AddTextColumn(string header, DataGridLength width, string source, bool isreadonly)
    {
      var textColumn = new DataGridTextColumn
      {
        Header = header,
        Width = width
      };
      var binding = new Binding( source );
      // Only these property names get the culture-aware converter. For example, Ia and Iq get it,
      // while PartNumber and Description are bound as they are.
      if (source == "AlarmCurrent" || source == "QuiesCurrent" || source == "Capacity" || source == "Ia" ||
          source == "Iq")
      {
        binding.Converter = new StringToCultureSpecificDoubleConverter();
      }
      // The source updates on each keystroke, not when the cell loses focus.
      binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
      textColumn.Binding = binding;
      textColumn.IsReadOnly = isreadonly;
      Columns.Add( textColumn );
    }

    /// <summary>
    /// Builds an editable text column whose binding reports validation errors and whose edit box
    /// uses the style from GetCellEditStyle. Appends to Columns.
    /// </summary>
    protected void AddEditableTextColumn(string header, DataGridLength width, string source, bool isreadonly)
    {
      var textColumn = new DataGridTextColumn
      {
        Header = header,
        Width = width,
		EditingElementStyle = GetCellEditStyle()
      };

      // ValidatesOnExceptions turns an exception thrown during conversion or by the source setter
      // into a validation error. NotifyOnValidationError raises the Validation.Error event so
      // listeners can react.
      var binding = new Binding( source ) {ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, NotifyOnValidationError = true};
      textColumn.Binding = binding;
      textColumn.IsReadOnly = isreadonly;
      Columns.Add( textColumn );
    }

	/// <summary>
	/// Builds a new TextBox style on each call, so columns do not share one instance.
	/// </summary>
	private Style GetCellEditStyle()
    {
      return new Style
      {
        TargetType = typeof( TextBox ),
        Triggers =
          {
            new Trigger
            {
              // While the box has a validation error, its tooltip shows the first error's content,
              // read from the box itself through RelativeSource.Self.
              Property = Validation.HasErrorProperty,
              Value = true,
              Setters =
                {
                  new Setter
                  {
                    Property = FrameworkElement.ToolTipProperty,
                    Value = new Binding( "(Validation.Errors)[0].ErrorContent" ) {RelativeSource = RelativeSource.Self}
                  }
                }
            },
            new Trigger
            {
              Property = UIElement.IsFocusedProperty,
              Value = true,
              Setters =
                {
                  new Setter
                  {
                    // While focused, the box accepts at most three characters, for example 999 but
                    // not 1000.
                    Property = TextBox.MaxLengthProperty,
                    Value = 3
                  }
                }
            }
          }
      };
    }

    /// <summary>
    /// The handler is attached to every generated text box, so it fires for edits in any row.
    /// </summary>
    protected void AddTextBoxColumn(ObservableCollection<DataGridColumn> cols, string header, DataGridLength width, string source, bool isreadonly, TextChangedEventHandler handler)
    {
      // A template column is used so each cell always shows a TextBox instead of switching between
      // display and edit elements.
      var textColumn = new DataGridTemplateColumn
      {
        Header = header,
        Width = width
      };
      var factory = new FrameworkElementFactory(typeof(TextBox));
      factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
      factory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch);
      factory.SetValue(TextBoxBase.IsReadOnlyProperty, isreadonly);
      factory.AddHandler(TextBoxBase.TextChangedEvent, handler);
      // A two-way binding with per-keystroke updates writes typed text straight back to the row's
      // property.
      var binding = new Binding(source) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
      factory.SetBinding(TextBox.TextProperty, binding);
      var template = new DataTemplate { VisualTree = factory };
      textColumn.CellTemplate = template;
      textColumn.IsReadOnly = isreadonly;
      cols.Add(textColumn);
    }

    /// <summary>
    /// Builds a centered check box column in which IsChecked binds to checkedSource and visibility
    /// binds to canCheckSource. A read-only column disables every box.
    /// </summary>
    protected void AddCheckBoxColumn(ObservableCollection<DataGridColumn> cols, string header, DataGridLength width, string checkedSource, string canCheckSource, bool isReadOnly)
    {
      var checkBoxColumn = new DataGridTemplateColumn
      {
        Header = header,
        Width = width
      };
      var factory = new FrameworkElementFactory(typeof(CheckBox));
      factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
      factory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
      factory.SetValue(CheckBox.IsEnabledProperty, !isReadOnly);
      
      var checkedBind = new Binding(checkedSource)
      {
        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
      };
      factory.SetBinding(ToggleButton.IsCheckedProperty, checkedBind);
      
      // BooleanToVisibilityConverter maps true to Visible and false to Collapsed, so rows that
      // cannot be checked show no box at all.
      var canCheckBind = new Binding(canCheckSource)
      {
        Converter = new BooleanToVisibilityConverter()
      };
      factory.SetBinding(CheckBox.VisibilityProperty, canCheckBind);
      var template = new DataTemplate { VisualTree = factory};
      checkBoxColumn.CellTemplate = template;
      checkBoxColumn.IsReadOnly = isReadOnly;
      cols.Add(checkBoxColumn);
    }

    /// <summary>
    /// Variant for isolator check boxes. When editable, a box stays visible while it is checked
    /// even if it can no longer be checked, and its enabled state follows canCheckSource.
    /// </summary>
    protected void AddIsolCheckBoxColumn(ObservableCollection<DataGridColumn > cols, string header, DataGridLength width, string checkedSource, string canCheckSource, bool isReadOnly)
    {
      var checkBoxColumn = new DataGridTemplateColumn
      {
        Header = header,
        Width = width
      };
      var factory = new FrameworkElementFactory(typeof(CheckBox));
      factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
      factory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
      factory.SetValue(CheckBox.IsEnabledProperty, !isReadOnly);

      var checkedBind = new Binding(checkedSource)
      {
        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
      };
      factory.SetBinding(ToggleButton.IsCheckedProperty, checkedBind);
      // A read-only column skips both bindings, so every box is shown and stays disabled by the
      // value set above.
      if (!isReadOnly)
      {
        var canCheckBind = new Binding(canCheckSource);
        var mb = new MultiBinding();
        mb.Bindings.Add( canCheckBind );
        mb.Bindings.Add(checkedBind);
        // The converter receives canCheck first and checked second, matching the order in which
        // the bindings are added.
        mb.Converter = new IsolatorStateConverter();
        factory.SetBinding(CheckBox.VisibilityProperty, mb);
    	// This binding replaces the fixed IsEnabled value set earlier, so a checked box in a row
    	// that cannot be checked is visible but disabled.
    	factory.SetBinding(CheckBox.IsEnabledProperty, canCheckBind);
      }

      var template = new DataTemplate { VisualTree = factory };
      checkBoxColumn.CellTemplate = template;
      checkBoxColumn.IsReadOnly = isReadOnly;
      cols.Add(checkBoxColumn);
    }

    //A value converter that checks both the Can Check(isolator) and IsChecked values.
	private class IsolatorStateConverter : IMultiValueConverter
	{
		/// <summary>
		/// A value that is not a bool, such as an unset binding value, counts as false.
		/// </summary>
		public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
		{
			var canCheck = values[0] is bool && (bool)values[0];
			var isChecked = values[1] is bool && (bool)values[1];

			// Only the false-and-false case hides the box, and Hidden keeps its space in the cell.
			// Example: canCheck false and checked true gives Visible.
			return (!canCheck && !isChecked) ? Visibility.Hidden : Visibility.Visible;	
		}

		public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// Conversion back is not supported, so the multi-binding works one way only.
			throw new System.NotSupportedException();
		}
	}

    /// <summary>
    /// Builds a combo box column, appended to Columns. Its list comes from the given volumes, and
    /// its selection and visibility both bind to the row property named by selectedItem.
    /// </summary>
    protected void AddComboColumn(string header, DataGridLength width, IEnumerable<Volume> source, string selectedItem)
    {
      var comboColumn = new DataGridTemplateColumn
      {
        Header = header,
        Width = width
      };
      var factory = new FrameworkElementFactory(typeof (ComboBox));
      // The items binding has a fixed Source and no path, so every row's combo box shows the same
      // volume list, passed through the converter.
      var srcBind = new Binding
      {
        Source = source,
      };
      srcBind.Converter = new VolumeToLocalizedVolume();
      factory.SetBinding(ItemsControl.ItemsSourceProperty, srcBind);

      // Selection and visibility use separate Binding objects on the same path, each with its own
      // converter.
      var selItem = new Binding(selectedItem);
      selItem.Converter = new SelectedVolumeToLocalizedVol();
      selItem.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
      factory.SetBinding(Selector.SelectedItemProperty, selItem);

      var visBinding = new Binding(selectedItem);
      visBinding.Converter = new VolumeVisibilityConverter();
      factory.SetBinding( UIElement.VisibilityProperty, visBinding );

      var template = new DataTemplate { VisualTree = factory };
      comboColumn.CellTemplate = template;
      Columns.Add(comboColumn);
    }

    /// <summary>
    /// Builds a button column whose header object is also each button's content. Each button's
    /// Click goes to handler, with the clicked Button as sender.
    /// </summary>
    protected void AddButtonColumn(ObservableCollection<DataGridColumn> cols, object header, DataGridLength width, System.EventHandler handler)
    {
      var buttonColumn = new DataGridTemplateColumn
      {
        Header = header,
        Width = width
      };
      var factory = new FrameworkElementFactory(typeof(Button));
      // Wrapping the EventHandler in a RoutedEventHandler lets it be attached as a routed Click
      // handler; it receives RoutedEventArgs as its EventArgs.
      factory.AddHandler( ButtonBase.ClickEvent, new RoutedEventHandler( handler ) );
      factory.SetValue( ContentControl.ContentProperty, header );
      var template = new DataTemplate { VisualTree = factory };
      buttonColumn.CellTemplate = template;
      cols.Add(buttonColumn);
    }

    private int GetIndex()
    {
      // Returns -1 when the selected item is not in DisplayData.
      return DisplayData.IndexOf(SelectedItem);
    }
  }
}
