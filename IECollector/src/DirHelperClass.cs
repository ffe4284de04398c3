using System;
using System.IO;

namespace IECollector
{
	/// <summary>
	/// Makes the folders of an archive's folder nodes. New names have 13 characters, the length
	/// that ArchiveRepairer looks for when it detects folders on disk.
	/// </summary>
	class DirHelperClass
	{
		private const string NameChars = "abcdefghijklmnopqrstuvwxyz0123456789";
		private static Random s_Random = new Random();

		private static string NewName()
		{
			char[] name = new char[13];
			for (int i = 0; i < name.Length; i++)
			{
				name[i] = NameChars[s_Random.Next(NameChars.Length)];
			}
			return new string(name);
		}

		public static string GetAndCreateNewDirectory(string path)
		{
			string name;
			do
			{
				name = NewName();
			} while (Directory.Exists(Path.Combine(path, name)));
			Directory.CreateDirectory(Path.Combine(path, name));
			return name;
		}

		/// <summary>
		/// Makes path + name, or a new name where that is taken, and returns the name used. created
		/// is false where no folder could be made.
		/// </summary>
		public static string GetAndCreateNewDirectory(string path, string name, out bool created)
		{
			try
			{
				if (Directory.Exists(path + name))
				{
					name = GetAndCreateNewDirectory(path);
				}
				else
				{
					Directory.CreateDirectory(path + name);
				}
				created = true;
			}
			catch (Exception)
			{
				created = false;
			}
			return name;
		}
	}
}
