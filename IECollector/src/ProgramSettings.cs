using System.Configuration;

namespace IECollector
{
	/// <summary>
	/// Per-user settings of the CHM export and of the archive repair.
	/// </summary>
	class ProgramSettings : ApplicationSettingsBase
	{
		/// <summary>
		/// The HTML Help Workshop folder, where hhc.exe is.
		/// </summary>
		[UserScopedSetting]
		[DefaultSettingValue(@"C:\Program Files\HTML Help Workshop")]
		public string PathExportCHM
		{
			get { return (string)this["PathExportCHM"]; }
			set { this["PathExportCHM"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool Repair_DeleteUnavailableNodes
		{
			get { return (bool)this["Repair_DeleteUnavailableNodes"]; }
			set { this["Repair_DeleteUnavailableNodes"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool Repair_DetectNewPages
		{
			get { return (bool)this["Repair_DetectNewPages"]; }
			set { this["Repair_DetectNewPages"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("True")]
		public bool Repair_DetectNewFolders
		{
			get { return (bool)this["Repair_DetectNewFolders"]; }
			set { this["Repair_DetectNewFolders"] = value; }
		}
	}
}
