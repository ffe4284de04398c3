using System.IO;

namespace IECollector
{
	/// <summary>
	/// Names that don't overwrite what is on disk, and folder copies.
	/// </summary>
	class FileDirHelper
	{
		/// <summary>
		/// A folder path under dir that is not yet taken: dir\name, else dir\name(1), (2) ...
		/// </summary>
		public static string GetUniqueDirName(string dir, string name)
		{
			string path = Path.Combine(dir, name);
			for (int i = 1; Directory.Exists(path) || File.Exists(path); i++)
			{
				path = Path.Combine(dir, name + "(" + i + ")");
			}
			return path;
		}

		/// <summary>
		/// name, or name(1), (2) ... while folder + name + ext or its "_files" folder exists.
		/// </summary>
		public static string GetPathFileToSaveWithoutReplace(string name, string ext, string folder)
		{
			string newName = name;
			for (int i = 1; File.Exists(folder + newName + ext) || Directory.Exists(folder + newName + "_files"); i++)
			{
				newName = name + "(" + i + ")";
			}
			return newName;
		}

		/// <summary>
		/// A missing src copies nothing: a page found on disk by a repair may have no "_files".
		/// </summary>
		public static void copyDirectory(string src, string dest)
		{
			if (!Directory.Exists(src)) return;
			Directory.CreateDirectory(dest);
			foreach (string file in Directory.GetFiles(src))
			{
				File.Copy(file, Path.Combine(dest, Path.GetFileName(file)));
			}
			foreach (string dir in Directory.GetDirectories(src))
			{
				copyDirectory(dir, Path.Combine(dest, Path.GetFileName(dir)));
			}
		}
	}
}
