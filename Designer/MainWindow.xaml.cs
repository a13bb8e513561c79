/*
 * Keeps the main window's menus, toolbar, about popup and title in the chosen language, and passes
 * each language change on to hosted views through public EventHandler fields. The constructor
 * picks the combo box item whose Tag matches the current UI culture, first exactly and then by
 * language prefix. Each selection runs cmbLanguageSettings_SelectionChanged, which switches the
 * thread cultures, relabels this window, then raises five of the six update events in a fixed
 * order. On closing, the view model's SaveAndClose result decides whether the window may close.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Xml.Schema;
using System.Xml.Serialization;
using Designer.ViewModel;
using EventArgs = System.EventArgs;

namespace Designer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {

        #region Update String Events

        /// <summary>
        /// Plain delegate fields rather than events, so any holder of the window can assign or
        /// invoke them. UpdateConfig is not raised anywhere in this window.
        /// </summary>
        public EventHandler UpdateBatterySelectStrings;
        public EventHandler UpdateBatterySettingsStrings;
        public EventHandler UpdateConfig;
        public EventHandler UpdateLoopLoadingStrings;
        public EventHandler UpdatePanelLoadingStrings;
        public EventHandler UpdatePanelSettingsStrings;

        #endregion Update String Events

        /// <summary>
        /// Setting SelectedItem here fires cmbLanguageSettings_SelectionChanged while the window is
        /// still being constructed. The views hosted in the XAML have subscribed to the Update
        /// String events during InitializeComponent, so they are localized here with the window.
        /// </summary>
        public MainWindow()
        {
            // Must run first: it creates cmbLanguageSettings and the hosted views that subscribe
            // to the update fields, so the selection below has listeners to raise.
            InitializeComponent();

            // A full culture name such as "fr-CA", compared against each item's Tag.
            string currentCultureName = CultureInfo.CurrentUICulture.Name;

           
            // The loop does not break, so if several items match, the last one stays selected.
            // Each assignment fires SelectionChanged.
            foreach (ComboBoxItem cb in cmbLanguageSettings.Items)
            {
                // Exact match only, so a Tag of "fr-FR" does not match "fr-CA" here.
                if (cb.Tag.Equals(currentCultureName))
                {
                    cmbLanguageSettings.SelectedItem = cb;
                }
            }
            // Null only when no Tag matched exactly, which leads to the fallback on the language
            // part alone.
            if (cmbLanguageSettings.SelectedItem == null)
            {
                // For "fr-CA" this gives ["fr", "CA"]; for a neutral name like "fr" it gives
                // ["fr"]. Index 0 exists in both cases.
                string[] wildcardCulture = currentCultureName.Split('-');
                foreach (ComboBoxItem cb in cmbLanguageSettings.Items)
                {
                    // A Tag of "fr-FR" splits to "fr" and matches "fr-CA". If nothing matches,
                    // nothing is selected and the handler does not run from here.
                    if (cb.Tag.ToString().Split('-')[0].Equals(wildcardCulture[0]))
                    {
                        cmbLanguageSettings.SelectedItem = cb;
                    }
                }
            }
           
            // InitializeComponent has already bound DataContext to the registered view model
            // through VMLocator, so it is set by this point.
            MainPageViewModel mainPageViewModel = DataContext as MainPageViewModel;
            // If DataContext is not a MainPageViewModel, the lambda is never registered and loaded
            // configurations raise no panel string update.
            if (mainPageViewModel != null)
            {
                // The field is read when ConfigurationLoaded fires, so views that subscribe to
                // UpdatePanelLoadingStrings later are raised too.
                mainPageViewModel.ConfigurationLoaded += (s, args) =>
                {
                    // Checked for null at raise time, because nobody may be listening when a
                    // configuration loads.
                    if (UpdatePanelLoadingStrings != null)
                        UpdatePanelLoadingStrings(s, args);
                };
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            // The height is in device-independent units. The check runs on every activation, so a
            // short screen re-maximizes the window each time it regains focus.
            if (SystemParameters.PrimaryScreenHeight < 650.00)
            {
                AppWindow.WindowState = WindowState.Maximized;
            }

            base.OnActivated(e);
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Sets the main window's title to the base title plus the new-configuration label.
            // UpdateMainWindowStrings later replaces this with the branded title.
            Application.Current.MainWindow.Title = Properties.DisplayText.designer_Title + " - " + Properties.DisplayText.designer_NewConfig;

            base.OnInitialized(e);
        }

        /// <summary>
        /// Runs for each SelectionChanged, including the ones set during construction, so it may
        /// run before the window is shown.
        /// </summary>
        private void cmbLanguageSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Casts SelectedItem to ComboBoxItem and treats its Tag as a culture name. A Tag
                // that is not a valid culture throws, and the catch below handles it.
                string language = ((ComboBoxItem)cmbLanguageSettings.SelectedItem).Tag.ToString();
                // The UI culture selects which DisplayText resources are returned. CurrentCulture
                // drives formatting such as ValidQuantity.ToString(CultureInfo.CurrentCulture) in
                // BaseDisplayData.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(language);

                // Must follow the culture change, since every label read here is looked up in the
                // new culture.
                UpdateMainWindowStrings();

                // Each field is invoked without a null check. One that has no subscriber throws
                // into the catch, and the fields after it are not raised.
                UpdatePanelSettingsStrings(this, null);
                UpdateBatterySettingsStrings(this, null);
                UpdateBatterySelectStrings(this, null);
                UpdatePanelLoadingStrings(this, null);
                UpdateLoopLoadingStrings(this, null);
            }
            catch (Exception ex)
            {
                // Errors are only written to the console. The window keeps whatever labels were
                // updated before the failure.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Reads every label from DisplayText in the thread's current UI culture. The eight loop
        /// submenus each get the same five item labels.
        /// </summary>
        private void UpdateMainWindowStrings()
        {
            ItemEnglish.ToolTip = Properties.DisplayText.English;
            ItemDutch.ToolTip = Properties.DisplayText.Dutch;
            ItemSwedish.ToolTip = Properties.DisplayText.Swedish;
            ItemFrench.ToolTip = Properties.DisplayText.French;
            ItemGerman.ToolTip = Properties.DisplayText.German;
            ItemSpanish.ToolTip = Properties.DisplayText.Spanish;
            ItemItalian.ToolTip = Properties.DisplayText.Italian;
            // Copies the tooltip just set on the selected item above, so it must stay after those
            // assignments.
            cmbLanguageSettings.ToolTip = ((ComboBoxItem)cmbLanguageSettings.SelectedItem).ToolTip.ToString();

            FileMenu.Header = Properties.DisplayText.menu_File;
            NewMenu.Header = Properties.DisplayText.menu_New;
            MenuOpen.Header = Properties.DisplayText.menu_Open;
            MenuSave.Header = Properties.DisplayText.menu_Save;
            SaveAsMenu.Header =Properties.DisplayText.SaveAs;
            ExitMenu.Header = Properties.DisplayText.menu_Exit;
            OptionsMenu.Header = Properties.DisplayText.menu_Options;
            ChangeToneMenu.Header =Properties.DisplayText.menu_ChangeTone;
            IncreaseFontSizeMenu.Header =Properties.DisplayText.menu_IncreaseFontSize;
            DecreaseFontSize.Header =Properties.DisplayText.menu_DecreaseFontSize;
            Loop1Menu.Header = Properties.DisplayText.Loop1;
            CopyMenu.Header =Properties.DisplayText.menu_Copy;
            PasteMenu.Header = Properties.DisplayText.menu_Paste;
            RenameLoopMenu.Header =Properties.DisplayText.menu_RenameLoop;
            ResetNameMenu.Header =Properties.DisplayText.menu_ResetName;
            ResetMenu.Header =Properties.DisplayText.menu_Reset;
            LoopsMenu.Header =Properties.DisplayText.menu_Loops;
            Loop2Menu.Header = Properties.DisplayText.Loop2;
            Loop2CopyMenu.Header =Properties.DisplayText.menu_Copy;
            Loop2PasteMenu.Header = Properties.DisplayText.menu_Paste;
            Loop2RenameMenu.Header =Properties.DisplayText.menu_RenameLoop;
            Loop2ResetNameMenu.Header =Properties.DisplayText.menu_ResetName;
            Loop2ResetMenu.Header =Properties.DisplayText.menu_Reset;
            Loop3Menu.Header = Properties.DisplayText.Loop3;
            Loop3CopyMenu.Header = Properties.DisplayText.menu_Copy;
            Loop3PasteMenu.Header = Properties.DisplayText.menu_Paste;
            Loop3RenameMenu.Header =Properties.DisplayText.menu_RenameLoop;
            Loop3ResetNameMenu.Header =Properties.DisplayText.menu_ResetName;
            Loop3ResetMenu.Header =Properties.DisplayText.menu_Reset;
            Loop4Menu.Header = Properties.DisplayText.Loop4;
            Loop4CopyMenu.Header = Properties.DisplayText.menu_Copy;
            Loop4PasteMenu.Header = Properties.DisplayText.menu_Paste;
            Loop4RenameMenu.Header =Properties.DisplayText.menu_RenameLoop;
            Loop4ResetNameMenu.Header =Properties.DisplayText.menu_ResetName;
            Loop4ResetMenu.Header =Properties.DisplayText.menu_Reset;
            Loop5Menu.Header = Properties.DisplayText.Loop5;
            Loop5CopyMenu.Header =Properties.DisplayText.menu_Copy;
            Loop5PasteMenu.Header =Properties.DisplayText.menu_Paste;
            Loop5RenameMenu.Header =Properties.DisplayText.menu_RenameLoop;
            Loop5ResetNameMenu.Header =Properties.DisplayText.menu_ResetName;
            Loop5ResetMenu.Header =Properties.DisplayText.menu_Reset;
            Loop6Menu.Header = Properties.DisplayText.Loop6;
            Loop6CopyMenu.Header =Properties.DisplayText.menu_Copy;
            Loop6PasteMenu.Header =Properties.DisplayText.menu_Paste;
            Loop6RenameMenu.Header =Properties.DisplayText.menu_RenameLoop;
            Loop6ResetNameMenu.Header =Properties.DisplayText.menu_ResetName;
            Loop6ResetMenu.Header =Properties.DisplayText.menu_Reset;
            Loop7Menu.Header = Properties.DisplayText.Loop7;
            Loop7CopyMenu.Header =Properties.DisplayText.menu_Copy;
            Loop7PasteMenu.Header =Properties.DisplayText.menu_Paste;
            Loop7RenameMenu.Header =Properties.DisplayText.menu_RenameLoop;
            Loop7ResetNameMenu.Header =Properties.DisplayText.menu_ResetName;
            Loop7ResetMenu.Header =Properties.DisplayText.menu_Reset;
            Loop8Menu.Header = Properties.DisplayText.Loop8;
            Loop8CopyMenu.Header =Properties.DisplayText.menu_Copy;
            Loop8PasteMenu.Header =Properties.DisplayText.menu_Paste;
            Loop8RenameMenu.Header =Properties.DisplayText.menu_RenameLoop;
            Loop8ResetNameMenu.Header =Properties.DisplayText.menu_ResetName;
            Loop8ResetMenu.Header =Properties.DisplayText.menu_Reset;
            ReportsMenu.Header =Properties.DisplayText.menu_Reports;
            CalculationReportMenu.Header =Properties.DisplayText.menu_CalculationReport;
            PreferencesMenu.Header =Properties.DisplayText.menu_Preferences;
            PreferencesSubMenu.Header =Properties.DisplayText.menu_Preferences;
            HelpMenu.Header =Properties.DisplayText.menu_Help;
          
            NewToolbarBtn.ToolTip =Properties.DisplayText.NewFileToolTip;
            OpenToolbarBtn.ToolTip = Properties.DisplayText.Open;
            SaveToolbarBtn.ToolTip = Properties.DisplayText.Save;
            DecFontToolbarBtn.ToolTip =Properties.DisplayText.DecreaseFontSize;
            IncFontToolbarBtn.ToolTip =Properties.DisplayText.IncreaseFontSize;
            ToggleMenuBarBtn.ToolTip =Properties.DisplayText.ToggleMenuBar;
           
            AboutMenu.Header =Properties.DisplayText.menu_About;
            AboutTitle.Text =Properties.DisplayText.designer_Title;
            AbtVersion.Text = Properties.DisplayText.Version;
            Copyright.Text = Properties.DisplayText.Copyright;
            CopyrightNotice.Text = Properties.DisplayText.CopyrightNotice;
            AbtClose.Content =Properties.DisplayText.Close;

            // This assignment is overwritten below by the branded title that matches
            // App.isZaldedor.
            this.Title = Properties.DisplayText.ZaldedorDesigner;
            // A hard cast, unlike the constructor's "as". A different DataContext throws here, and
            // the handler's catch absorbs it.
            var vm = (MainPageViewModel)this.DataContext;
            // Passes this as the sender and null as the arguments.
            vm.UpdateBatteryMessage(this, null);

            // This flag sets both the window title and zaldedorVer on the view model, which keeps
            // them consistent.
            if (App.isZaldedor)
            {
                Title = Properties.DisplayText.ZaldedorDesigner;
                vm.zaldedorVer = true;
            }
            else
            {
                Title = Properties.DisplayText.HoneywellDesigner;
                vm.zaldedorVer = false;
            }
            
        }

        private void MainWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Close and save
            var vm = (MainPageViewModel)DataContext;
            // SaveAndClose returning false sets Cancel, which keeps the window open.
            e.Cancel = !vm.SaveAndClose();
        }

        private void AbtClose_Click(object sender, RoutedEventArgs e)
        {
            // Only hides the popup. Its labels stay as UpdateMainWindowStrings last set them.
            AboutPopup.IsOpen = false;
        }
    }
}
