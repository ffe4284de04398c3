/*
 * Keeps a per-user list of archive folder paths in application settings, and picks a unique folder
 * for a new archive under the user's documents folder. AddPathIfNotPresent rebuilds the stored
 * list on each call, dropping folders that no longer exist on disk. GetPathForNewArchive is static
 * and does not touch the settings.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Runtime;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.IO;
namespace IECollector
{
	class ArchivesPathsManager : ApplicationSettingsBase
	{
		[UserScopedSetting]
		[DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
		public StringCollection ArchivesPaths
		{
			get
			{
				return ((StringCollection)(this["ArchivesPaths"]));
			}
			set
			{
				this["ArchivesPaths"] = value;
			}
		}

		// ArchivesPaths => This contain all paths of the saved archives

		static private string m_def_proj = @"\Web Page Archives";

		/// <summary>
		/// The match test runs against every stored path, including paths dropped because their
		/// folder is gone.
		/// </summary>
		public void AddPathIfNotPresent(string path)
		{
			bool is_absent = true;
			StringCollection new_coll = new StringCollection();
			foreach (string p in ArchivesPaths)
			{
				if (p == path)
				{
					is_absent = false;
				}
				if (Directory.Exists(p))
				{
					new_coll.Add(p);
				}
			}
			// Assigning writes the new collection through the settings indexer, so the following
			// Add changes that stored collection.
			ArchivesPaths = new_coll;
			if (is_absent)
			{
				ArchivesPaths.Add(path);
			}
		}

		static public string GetPathForNewArchive(string archive_name)
		{
			string MyDocsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string new_dir_path = MyDocsPath + m_def_proj;
			return FileDirHelper.GetUniqueDirName(new_dir_path, archive_name);
		}
	}
}
