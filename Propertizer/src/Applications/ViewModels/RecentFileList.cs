using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace Propertizer.Applications.ViewModels
{
	/// <summary>
	/// Helper class creates a list of MenuItems, ordered by most recent, to be
	/// assigned into the File > Open Recent menu.
	/// </summary>
	[Serializable()]
	public class RecentFileList : ObservableCollection<MenuItem>
	{
		/// <summary>
		/// Public and static, so a change applies to every list.
		/// </summary>
		public static int MAX_RECENT_FILES = 10;

		private ShellViewModel Shell;

		public RecentFileList(ShellViewModel shellvm, StringCollection recentPaths = null)
		{
			Shell = shellvm;
			if (recentPaths != null && recentPaths.Count > 0)
			{
				foreach (string path in recentPaths)
				{
					this.Add(path);
				}
			}
		}

		public void Add(MenuItem item)
		{
			// Duplicates are matched by header, which is only the file name. A second file with
			// the same name from another folder is ignored.
			var duplicates = from p in this
						  where p.Header.ToString() == item.Header.ToString()
						  select p;
			if(duplicates.Any()) return;
			
			// Maintain the list at or below 10 elements
			if (this.Count >= MAX_RECENT_FILES)
			{
				this.RemoveAt(this.Count - 1);
			}

			this.Insert(0, item); 
		}

		/// <summary>
		/// Return the RecentFileList as a string to be serialized.
		/// </summary>
		/// <returns></returns>
		public StringCollection AsStringCollection()
		{
			StringCollection paths = new StringCollection();
			foreach (MenuItem c in this)
			{
				// The command parameter holds the full path; the header is only the file name.
				paths.Add((c.CommandParameter ?? c.Header).ToString());
			}
			return paths;
		}

		/// <summary>
		/// Convenience method creates a MenuItem ready to be added to
		/// File > Open Recent menu.
		/// </summary>
		/// <param name="path"></param>
		public void Add(string path)
		{
			// The header shows the file name while the command keeps the full path it was given.
			Add(new MenuItem()
			{
				Header = Path.GetFileName(path),
				Command = new System.Waf.Applications.DelegateCommand(() =>
				{
					Shell.OpenFile(path);
				}),
				CommandParameter = path,
			});
		}
	}
}
