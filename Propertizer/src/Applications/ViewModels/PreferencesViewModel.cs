/*
 * Backs the modal preferences dialog. The constructor builds and shows the dialog, so it returns
 * only after the dialog closes. Setters write straight into the application settings. OK saves
 * them and reports the changed preference name to the caller's handler, while any other button
 * reloads the stored values, discarding the edits.
 */
using System.ComponentModel;
using System.Waf.Applications;
using System.Windows.Input;
using Propertizer.Presentation.Views;
using Propertizer.Properties;


namespace Propertizer.Applications.ViewModels
{
	internal class PreferencesViewModel : ViewModelBase
	{
		public PreferencesViewModel(PropertyChangedEventHandler onPreferenceChanged)
		{
			callBack = onPreferenceChanged;

			// The dialog must be stored before ShowDialog blocks, because OkCancel closes it
			// through this field.
			dlg = new PreferencesDialog {Owner = System.Windows.Application.Current.MainWindow};
         dlg.DataContext = this;
         dlg.ShowDialog();
		}

		public string DefaultDirectory
		{
			get { return Settings.Default.DefaultDirectory; }
			set
			{
				Settings.Default.DefaultDirectory = value;
				base.OnPropertyChanged("DefaultDirectory");
			}
		}

		public bool IsUsingStrikeThrough
		{
			get { return Settings.Default.IsUsingStrikeThrough; }
			set
			{
				Settings.Default.IsUsingStrikeThrough = value;
				base.OnPropertyChanged("IsUsingStrikeThrough");
				// Only this setter records a name, so the callback gets an empty name unless
				// strike-through was toggled.
				changedPreference = "IsUsingStrikeThrough";
			}
		}

		public ICommand LaunchDirectoryPickerCommand
		{
			get
			{
				if(launchDirectoryPickerCommand == null)
				{
					launchDirectoryPickerCommand = new DelegateCommand(() =>
					{
						try
						{
								System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
								fbd.ShowNewFolderButton = true;
								fbd.SelectedPath = DefaultDirectory;
								// The dialog result is ignored. The path is written back
								// regardless, and since it starts at the current directory, a
								// cancel normally leaves it unchanged.
								fbd.ShowDialog();
								DefaultDirectory = fbd.SelectedPath;
						}
						catch (System.IO.IOException)
						{
						}
					});
				}

				return launchDirectoryPickerCommand;
			}
		}

		public ICommand OkCancel
		{
			get
			{
				if (okCancel == null)
				{
					okCancel = new DelegateCommand(
							(object s) => {
							if (s.ToString() == "Ok")
							{
								Settings.Default.Save();
								callBack.Invoke(this, new PropertyChangedEventArgs(changedPreference));
							}
							else
							{
								Settings.Default.Reload();
							}

							dlg.Close();
							});
				}
				return okCancel;
			}
		}

		private PropertyChangedEventHandler callBack;
		private PreferencesDialog dlg;

		private DelegateCommand launchDirectoryPickerCommand;
		private DelegateCommand okCancel;
		private string		   changedPreference = "";
	}
}
