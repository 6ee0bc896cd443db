/*
 * Backs the main window as the shared shell: it exposes the commands for new, open, template,
 * save, case settings, printing, view and font changes, and the status-bar texts, all reading and
 * writing the single PropertizerModel instance. Commands such as NewFile, OpenFile and Save first
 * announce themselves through OnCommandExecuting, and this class also listens for that event so
 * the focused TextBox pushes pending text into the model before a save. The static
 * ChangesMadeSinceLastSave flag guards replacing the case: NewFile and OpenFile ask through
 * ChangesSavedOrNoChanges, and a reset, successful load or successful save clears it.
 */
namespace Propertizer.Applications.ViewModels {
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Data;
    using System.Waf.Applications;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Microsoft.Win32;
    using Propertizer.Applications.Helpers;
    using Propertizer.Applications.Controllers;
    using Propertizer.Domain;
    using Propertizer.Properties;
    using Propertizer.Presentation.Views;
    using Propertizer.Presentation.Converters;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Windows.Threading;
    using System.Reflection;
    using System.Xml.Schema;

    [Export]
    public class ShellViewModel : ViewModelBase {

        /// <summary>
        /// Description and pattern separated by a bar, as the file dialogs expect; shared by the
        /// open, template and Save As dialogs.
        /// </summary>
        private const string FileFilter = @"Propertizer files (.pzr)|*.pzr";
        /// <summary>
        /// Backing field for Instance, created on first read.
        /// </summary>
        private static ShellViewModel rootShellViewModel;
        private ItemListViewModel propertyItemList;

        private DelegateCommand toggleToolbarCommand;
        private DelegateCommand toggleStatusbarCommand;
        private DelegateCommand newCommand;
        private DelegateCommand openCommand;
        private DelegateCommand openTemplateCommand;
        private DelegateCommand saveCommand;
        private DelegateCommand saveAsCommand;
        private DelegateCommand exitCommand;
        private DelegateCommand editCaseSettingsCommand;
        /// <summary>
        /// Backs SeparatePaymentsIschecked.
        /// </summary>
        private bool separatePaymentsIsChecked;
        /// <summary>
        /// Static, so every ShellViewModel shares it; cleared after a reset, a successful load and
        /// a successful save, and read by ChangesSavedOrNoChanges to decide whether to prompt.
        /// </summary>
        public static bool ChangesMadeSinceLastSave = false;
        private DelegateCommand openAboutDialogCommand;
        private DelegateCommand openHelpCommand;
        private DelegateCommand openPreferencesDialog;
        private DelegateCommand printCommand;
        private DelegateCommand printPreviewCommand;
        private DelegateCommand increaseFontCommand;
        private DelegateCommand decreaseFontCommand;
        private DelegateCommand resetFontCommand;

        [ImportingConstructor]
        ShellViewModel() {
            // An empty property name tells WPF that every property changed, so any model change
            // refreshes the title, status texts and view toggles together.
            Domain.PropertizerModel.onModelChanged += delegate {
                    OnPropertyChanged(string.Empty);
                };
            // CommandExecuting is reached through the ViewModelBase type, so this handler sees
            // announcements raised through it; UpdateFocusedTextBox ignores every command except
            // Serialize.
            ViewModelBase.CommandExecuting += new CommandExecutingHandler(UpdateFocusedTextBox);
            // What the licence dialogs raised before the shell existed is no change to a case, so the first
            // blank case starts without the save prompt.
            ChangesMadeSinceLastSave = false;
            // With the flag just cleared, NewFile's check returns true without a prompt, so the
            // model is reset and ten blank rows are created; this also creates the item list, so
            // code that uses the propertyItemList field directly finds it set.
            NewFile();
        }

        /// <summary>
        /// Creates a shell on the first read and returns that same object on every later read.
        /// </summary>
        public static ShellViewModel Instance {
            get {
                if (rootShellViewModel == null) {
                    rootShellViewModel = new ShellViewModel();
                }
                return rootShellViewModel;
            }
        }

        /// <summary>
        /// Adds rowCount blank rows and selects the first. When rowCount is zero or less, no rows
        /// are added.
        /// </summary>
        private void initCaseList(int rowCount) {
            for (int i = 1; i <= rowCount; i++) {
                PropertyItemList.AddNewItemCommand.Execute(this);
            }
            PropertyItemList.SelectFirstItem();
        }

        /// <summary>
        /// Makes each row re-read its strikethrough and exclusion state without rebuilding the
        /// list; called when the strikethrough preference changes.
        /// </summary>
        private void UpdateItemViewModels() {
            foreach (ItemViewModel item in propertyItemList.ItemViewModels) {
                item.OnPropertyChanged("UseStrikethrough");
                item.OnPropertyChanged("IsExcludedFromSettlement");
            }
        }

        /// <summary>
        /// Example: a FileName of C:\Cases\case1.pzr gives "case1 - " followed by the product name;
        /// with no path set, the default file-name setting is used instead.
        /// </summary>
        public string Title {
            get {
                return Path.GetFileNameWithoutExtension(FileName) + " - " + ApplicationInfo.ProductName;
            }
        }

        /// <summary>
        /// Falls back to the DefaultFilename setting when the model has no path, so a new case
        /// still shows a name; Save therefore tests the model's FilePath, not this property.
        /// </summary>
        public string FileName {
            get {
                if (PropertizerModel.Instance.FilePath != null) {
                    return PropertizerModel.Instance.FilePath;
                }
                return Settings.Default.DefaultFilename;
            }
            set {
                PropertizerModel.Instance.FilePath = value;
                // Refreshes every binding, including Title.
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Built on first read; each property change of the list is re-raised here under the same
        /// name, so shell bindings using those names refresh too.
        /// </summary>
        public ItemListViewModel PropertyItemList {
            get
            {
                if (propertyItemList == null) {
                    propertyItemList = new ItemListViewModel();
                    propertyItemList.PropertyChanged += delegate(object o, PropertyChangedEventArgs ev) {
                                                            OnPropertyChanged(ev.PropertyName);
                                                        };
                }
                return propertyItemList;
            }
        }

        public string LeftText {
            get {
                var global = PropertizerApp.Global;
                Attorney attorney = global.LicensedAttorney;
                // FullName joins first name and surname with a space, so two empty or null names
                // give " ", which the trim turns into empty and the text stays blank.
                if (!string.IsNullOrEmpty(attorney.FullName.Trim())) {
                    return attorney.FullName + " / " + attorney.Agency;
                }
                return "";
            }
        }

        public string CenterText {
            get {
                var global = PropertizerApp.Global;
                // Order decides the text: expired beats bypass, bypass beats licensed, licensed
                // beats evaluating, and anything else shows Locked. Dates use month/day/year
                // without leading zeros.
                if (global.Expired) {
                    return "Expired";
                }
                if (global.LicenseBypassed) {
                    return "Bypass: Expires " + global.ExpiryDate.ToString("M/d/yyyy");
                }
                if (global.Licensed) {
                    return "Expires " + global.ExpiryDate.ToString("M/d/yyyy");
                }
                if (global.Evaluating) {
                    return string.Format("Evaluating ({0} more days)", global.DaysTilEvalExpiration);
                }
                return "Locked";
            }
        }

        public string RightText {
            get { return PropertizerApp.Global.VersionString; }
        }

        /// <summary>
        /// Auto-property with no notification of its own, so the toggle raises the change; it
        /// starts as Visible, the enum's default value.
        /// </summary>
        public Visibility ToolBarVisibility {
            get;
            set;
        }

        public ICommand ToggleToolbarCommand {
            get {
                if (toggleToolbarCommand == null) {
                    toggleToolbarCommand = new DelegateCommand(ToggleToolbarVisibility);
                }
                return toggleToolbarCommand;
            }
        }

        public void ToggleToolbarVisibility() {
            OnCommandExecuting(this, "ToggleToolbarVisibility");
            // Any value other than Visible, including Hidden, becomes Visible.
            if (ToolBarVisibility == Visibility.Visible) {
                ToolBarVisibility = Visibility.Collapsed;
            }
            else {
                ToolBarVisibility = Visibility.Visible;
            }
            // Needed because the auto-property raises nothing when set.
            base.OnPropertyChanged("ToolBarVisibility");
        }

        public Visibility StatusBarVisibility {
            get;
            set;
        }

        public ICommand ToggleStatusBarCommand {
            get {
                if (toggleStatusbarCommand == null) {
                    toggleStatusbarCommand = new DelegateCommand(ToggleStatusbarVisibility);
                }
                return toggleStatusbarCommand;
            }
        }

        public void ToggleStatusbarVisibility() {
            OnCommandExecuting(this, "ToggleStatusbarVisibility");
            // Same flip as the toolbar: anything other than Visible becomes Visible, and the
            // change is raised afterwards.
            if (StatusBarVisibility == Visibility.Visible) {
                StatusBarVisibility = Visibility.Collapsed;
            }
            else {
                StatusBarVisibility = Visibility.Visible;
            }
            base.OnPropertyChanged("StatusBarVisibility");
        }

        public ICommand NewCommand {
            get {
                if (newCommand == null) {
                    newCommand = new DelegateCommand(NewFile);
                }
                return newCommand;
            }
        }

        public void NewFile() {
            OnCommandExecuting(this, "NewFile");
            // A Cancel at the save prompt, or a save that did not complete, leaves the current
            // case untouched.
            if (!ChangesSavedOrNoChanges())
                return;
            // Each old row is detached from the list's change handler and disposed before the
            // model reset, so the handler is no longer attached to rows being thrown away.
            foreach (ItemViewModel item in PropertyItemList.ItemViewModels) {
                item.PropertyChanged -= new PropertyChangedEventHandler(PropertyItemList.ItemChanged);
                item.Dispose();
            }
            PropertizerModel.Reset();
            // Adds ten blank rows and selects the first.
            initCaseList(10);
            // Cleared after the rows are added, so the new blank case does not count as changed.
            ChangesMadeSinceLastSave = false;
        }

        public ICommand OpenCommand {
            get {
                if (openCommand == null) {
                    openCommand = new DelegateCommand(OpenFile);
                }
                return openCommand;
            }
        }

        /// <summary>
        /// Returns true when the current case may be discarded: nothing changed, the user chose No,
        /// or the user chose Yes and the save cleared the flag. Returns false on Cancel, which the
        /// dialog's close button also returns.
        /// </summary>
        public bool ChangesSavedOrNoChanges() {
            if (ChangesMadeSinceLastSave) {
                MessageBoxResult result = MessageBox.Show("Save Changes to " + FileName + "?", "Propertizer", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes) {
                    Save();
                    // Save can end in a cancelled Save As dialog or a caught error; re-reading the
                    // flag turns that into false, so the caller keeps the current case.
                    return !ChangesMadeSinceLastSave;
                }
                if (result == MessageBoxResult.Cancel) {
                    return false;
                }
            }
            return true;
        }

        public void OpenFile() {
            OnCommandExecuting(this, "OpenFile");
            // Starts in the default directory with the default file name.
            var dlg = new OpenFileDialog
                          {
                              InitialDirectory = Settings.Default.DefaultDirectory,
                              FileName = Settings.Default.DefaultFilename,
                              DefaultExt = Settings.Default.FileExtension,
                              Filter = FileFilter
                          };
            bool? result = dlg.ShowDialog();
            // Only a confirmed selection is loaded.
            if (result.Value) {
                OpenFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Asks about unsaved changes, then loads the file; on success the path becomes FileName,
        /// the first row is selected, rows are sorted by number and the flag is cleared.
        /// </summary>
        public void OpenFile(string path) {
            if (!ChangesSavedOrNoChanges())
                return;
            try {
                PropertizerModel.OpenFile(path);
                FileName = path;
                PropertyItemList.SelectFirstItem();
                PropertyItemList.SortyByNumber();
                ChangesMadeSinceLastSave = false;
            }
            catch (FileNotFoundException) {
                MessageBox.Show("File not found, please select again.", "File Not Found", MessageBoxButton.OK, MessageBoxImage.Hand);
                OpenFile();
            }
            catch (IOException ex) {
                MessageBox.Show(ex.Message, "Error Opening File", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch (Exception e) {
                MessageBox.Show(e.Message, "Unknown Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public ICommand OpenTemplateCommand {
            get {
                if (openTemplateCommand == null) {
                    openTemplateCommand = new DelegateCommand(OpenTemplateFile);
                }
                return openTemplateCommand;
            }
        }

        /// <summary>
        /// A template loads through the same OpenFile path as a case; the loaded case then drops
        /// the template's path, so Save asks for a name instead of overwriting the template.
        /// </summary>
        void OpenTemplateFile() {
            OnCommandExecuting(this, "OpenTemplateFile");
            var fileDialog = new OpenFileDialog { DefaultExt = ".pzr", Filter = FileFilter, InitialDirectory = Settings.Default.DefaultTemplateDirectory };
            if (fileDialog.ShowDialog().Value) {
                OpenFile(fileDialog.FileName);
                // The paths match only when the load succeeded, so a cancelled or failed load
                // keeps whatever path the case already had.
                if (PropertizerModel.Instance.FilePath == fileDialog.FileName)
                    FileName = null;
            }
        }

        public ICommand SaveCommand {
            get {
                if (saveCommand == null) {
                    saveCommand = new DelegateCommand(Save);
                }
                return saveCommand;
            }
        }

        private string projectDirecotry {
            get { return Settings.Default.DefaultDirectory; }
        }

        private void serializeDataModel(string path) {
            // Announced before writing so UpdateFocusedTextBox pushes the focused TextBox's text
            // into its source first; otherwise the last typed value could be missing from the
            // file.
            OnCommandExecuting(this, "Serialize");
            try {
                PropertizerModel.Instance.SaveToFile(path);
                FileName = path;
                OnPropertyChanged(string.Empty);
                ChangesMadeSinceLastSave = false;
            }
            catch (DirectoryNotFoundException) {
                MessageBox.Show("Unable to open " + path, "Directory Not Found", MessageBoxButton.OK, MessageBoxImage.Hand);
                SaveAs();
            }
        }

        public void Save() {
            OnCommandExecuting(this, "Save");
            // Tests the model's path rather than FileName, because FileName falls back to the
            // default name and would look like a real path.
            if (String.IsNullOrEmpty(PropertizerModel.Instance.FilePath)) {
                SaveAs();
            }
            else {
                // FileName equals the model's path here, since that path is non-empty.
                serializeDataModel(FileName);
            }
        }

        /// <summary>
        /// A TextBox bound with the default LostFocus trigger writes back only when focus leaves,
        /// so forcing UpdateSource makes its pending text part of the save.
        /// </summary>
        public void UpdateFocusedTextBox(object sender, string command) {
            if (command != "Serialize") return;
            // Only a focused TextBox in the main window counts; other controls, and a TextBox with
            // no binding on Text, are ignored.
            var f = FocusManager.GetFocusedElement(Application.Current.MainWindow) as TextBox;
            if (f != null) {
                BindingExpression be = f.GetBindingExpression(TextBox.TextProperty);
                if (be != null) {
                    be.UpdateSource();
                }
            }
        }

        public ICommand SaveAsCommand {
            get {
                if (saveAsCommand == null) {
                    saveAsCommand = new DelegateCommand(SaveAs);
                }
                return saveAsCommand;
            }
        }

        /// <summary>
        /// Offers the current FileName, the default name for a new case; a cancelled dialog writes
        /// nothing and leaves the flag as it was, which ChangesSavedOrNoChanges relies on.
        /// </summary>
        public void SaveAs() {
            var fileDialog = new SaveFileDialog
                                 {
                                     InitialDirectory = Settings.Default.DefaultDirectory,
                                     FileName = FileName,
                                     DefaultExt = Settings.Default.FileExtension,
                                     Filter = FileFilter
                                 };
            bool? result = fileDialog.ShowDialog();
            if (result.Value) {
                serializeDataModel(fileDialog.FileName);
            }
        }

        public ICommand ExitCommand {
            get {
                if (exitCommand == null) {
                    exitCommand = new DelegateCommand(() => ApplicationController.Shutdown(null, null));
                }
                return exitCommand;
            }
        }

        public ICommand EditCaseSettingsCommand {
            get {
                if (editCaseSettingsCommand == null) {
                    editCaseSettingsCommand = new DelegateCommand(EditCaseSettings);
                }
                return editCaseSettingsCommand;
            }
        }

        public void EditCaseSettings() {
            OnCommandExecuting(this, "EditCaseSettings");
            var win = new CaseSettingsWindow();
            // The dialog's view model is built on the clone rather than the shared model; only the
            // attorney, case info and party info are copied back on Apply or OK.
            var tempModel = PropertizerModel.Instance.Clone();
            var vm = new CaseViewModel(tempModel);
            win.DataContext = vm;
            // Apply keeps the window open, optionally stores the attorney as default, copies the
            // three parts across, then refreshes the shell and each row.
            vm.ApplyButtonClicked += delegate {
                                     if (vm.Attorney.SaveAsDefaultIsChecked)
                                         vm.Attorney.SaveAttorneyAsDefault();
                                     PropertizerModel.Instance.attorney = tempModel.attorney;
                                     PropertizerModel.Instance.caseInfo = tempModel.caseInfo;
                                     PropertizerModel.Instance.partyInfo = tempModel.partyInfo;
                                     OnPropertyChanged(string.Empty);
                                     foreach (ItemViewModel item in propertyItemList.ItemViewModels) {
                                         item.OnPropertyChanged(string.Empty);
                                     }
                                 };
            // OK does the same copy, closes the window, then refreshes the item list and each row.
            vm.OKButtonClicked += delegate {
                                  if (vm.Attorney.SaveAsDefaultIsChecked)
                                      vm.Attorney.SaveAttorneyAsDefault();
                                  PropertizerModel.Instance.attorney = tempModel.attorney;
                                  PropertizerModel.Instance.caseInfo = tempModel.caseInfo;
                                  PropertizerModel.Instance.partyInfo = tempModel.partyInfo;
                                  win.Close();
                                  propertyItemList.OnPropertyChanged(string.Empty);
                                  foreach (ItemViewModel item in propertyItemList.ItemViewModels) {
                                      item.OnPropertyChanged(string.Empty);
                                  }
                              };
            // Cancel only closes the window; the shared model is left as it was.
            vm.CancelButtonClicked += delegate {
                                      win.Close();
                                  };
            // Modal: returns only after the window closes.
            win.ShowDialog();
        }

        public string TogglePercentViewToolTip {
            get {
                // Both texts name the view a click switches to, not the current one.
                if (PropertizerModel.Instance.InPercentView) {
                    return "Cick to view in dollars";
                }
                else {
                    return "Click to view as percentage";
                }
            }
        }

        public string PercentDollarViewMenuItem {
            get {
                if (PropertizerModel.Instance.InPercentView) {
                    return "View in Dollars";
                }
                else {
                    // The underscore marks e as the menu access key.
                    return @"View as Percentag_e";
                }
            }
        }


        public bool IsInPercentView {
            get { return PropertizerModel.Instance.InPercentView; }
            set {
                // Unchanged values are ignored; on a change each row is refreshed first, then the
                // shell, so amounts and the two label texts switch together.
                if (value != PropertizerModel.Instance.InPercentView) {
                    PropertizerModel.Instance.InPercentView = value;
                    foreach (ItemViewModel item in propertyItemList.ItemViewModels) {
                        item.OnPropertyChanged(string.Empty);
                    }
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        public ICommand TogglePercentViewCommand {
            get {
                // A new command object is returned on every read, unlike the cached commands
                // above.
                return new DelegateCommand(() => {
                    OnCommandExecuting(this, "TogglePercentViewCommand");
                    IsInPercentView = !IsInPercentView;
                });
            }
        }

        public DelegateCommand OpenFL142Command {
            get {
                // Each run creates a new FL142, calls Populate and then Open on it.
                return new DelegateCommand(() => {
                    OnCommandExecuting(this, "OpenFL142Command");
                    var fl142 = new FL142();
                    fl142.Populate();
                    fl142.Open();
                });
            }
        }

        public DelegateCommand OpenFL160Command {
            get {
                // Same sequence for FL160: a new object, Populate, then Open.
                return new DelegateCommand(() => {
                    OnCommandExecuting(this, "OpenFL160Command");
                    var fl160 = new FL160();
                    fl160.Populate();
                    fl160.Open();
                });
            }
        }

        public bool SeparatePaymentsIschecked {
            get { return separatePaymentsIsChecked; }
            set {
                separatePaymentsIsChecked = value;
                // Shows or hides the separate-payment area of the item list; this property raises
                // no change notification of its own.
                propertyItemList.SeparatePaymentsVisility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool SeparatePaymentsAreNonZero {
            // Reads PropertyItemList first, so the list exists before the field is read; true when
            // either party's separate payment is non-zero.
            get { return PropertyItemList.PartyOneSeparatePayment != 0 || propertyItemList.PartyTwoSeparatePayment != 0; }
        }

        public ICommand OpenAboutDialogCommand {
            get {
                if (openAboutDialogCommand == null) {
                    openAboutDialogCommand = new DelegateCommand(() => {
                        // The about window binds to the global application object.
                        var win = new AboutWindow { DataContext = PropertizerApp.Global };
                        win.ShowDialog();
                    });
                }
                return openAboutDialogCommand;
            }
        }

        public ICommand OpenHelpCommand {
            get {
                if (openHelpCommand == null) {
                    openHelpCommand = new DelegateCommand(() => {
                        try {
                            String helpFile = @"Propertizer.chm";
                            // Looks for the help file beside the executing assembly; only a
                            // Win32Exception from starting it is caught and shown.
                            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            string file = Path.Combine(path, helpFile);
                            System.Diagnostics.Process.Start(file);
                        }
                        catch (System.ComponentModel.Win32Exception e) {
                            MessageBox.Show(e.Message, "Unable to launch help file", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    });
                }
                return openHelpCommand;
            }
        }

        public ICommand OpenPreferencesDialog {
            get {
                if (openPreferencesDialog == null) {
                    openPreferencesDialog = new DelegateCommand(() => {
                        // The callback handed to PreferencesViewModel refreshes the rows only when
                        // IsUsingStrikeThrough changes.
                        new PreferencesViewModel((sender, e) => {
                            if (e.PropertyName == "IsUsingStrikeThrough")
                                UpdateItemViewModels();
                        });
                    });
                }
                return openPreferencesDialog;
            }
        }

        public DelegateCommand PrintCommand {
            get {
                if (printCommand == null) {
                    printCommand = new DelegateCommand(() => {
                        OnCommandExecuting(this, "PrintCommand");
                        var reportSelection = new ReportSelectionWindow();
                        bool? result = reportSelection.ShowDialog();
                        // Only an explicit true result prints; false or null does nothing.
                        if (result.HasValue && result.Value) {
                            // Queued at Loaded priority rather than run inline, so printing starts
                            // after higher-priority work already queued, such as rendering.
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                                                                              new Action(PrintController.PrintReport));
                        }

                    });
                }
                return printCommand;
            }
        }

        public DelegateCommand PrintPreviewCommand {
            get {
                if (printPreviewCommand == null) {
                    printPreviewCommand = new DelegateCommand(() => {
                        OnCommandExecuting(this, "PrintPreviewCommand");
                        PrintController.PrintPreview();
                    });
                }
                return printPreviewCommand;
            }
        }

        public DelegateCommand IncreaseFontCommand {
            get {
                if (increaseFontCommand == null) {
                    increaseFontCommand = new DelegateCommand(() => {
                        Window mainWin = Application.Current.MainWindow;
                        double size = mainWin.FontSize;
                        // Each step scales the current size, so steps compound: 11 gives 12.1,
                        // then 13.31; one decrease from there gives 11.979, not 12.1.
                        mainWin.FontSize = size * 1.1;
                    });
                }
                return increaseFontCommand;
            }
        }

        public DelegateCommand DecreaseFontCommand {
            get {
                if (decreaseFontCommand == null) {
                    decreaseFontCommand = new DelegateCommand(() => {
                        Window mainWin = Application.Current.MainWindow;
                        double size = mainWin.FontSize;
                        mainWin.FontSize = size * 0.9;
                    });
                }
                return decreaseFontCommand;
            }
        }

        public DelegateCommand ResetFontCommand {
            get {
                if (resetFontCommand == null) {
                    resetFontCommand = new DelegateCommand(() => {
                        Window mainWin = Application.Current.MainWindow;
                        // Sets a fixed 11, whatever size the window started with.
                        mainWin.FontSize = 11;
                    });
                }
                return resetFontCommand;
            }
        }
    }
}
