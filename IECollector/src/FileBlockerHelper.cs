using System.IO;

namespace IECollector
{
	/// <summary>
	/// Locks an archive for edit by holding a lock file in its folder open with no sharing.
	/// </summary>
	public class FileBlockerHelper
	{
		private const string LockFileName = "archive.lock";
		private FileStream m_LockStream;

		private static string LockPath(string folder)
		{
			return Path.Combine(folder, LockFileName);
		}

		public void BlockArchive(string folder)
		{
			UnBlockArchive();
			m_LockStream = new FileStream(LockPath(folder), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
		}

		public void UnBlockArchive()
		{
			if (m_LockStream == null) return;
			string path = m_LockStream.Name;
			m_LockStream.Close();
			m_LockStream = null;
			File.Delete(path);
		}

		/// <summary>
		/// True while a helper holds the archive's lock file open.
		/// </summary>
		public static bool IsArchiveBlocked(string folder)
		{
			try
			{
				using (new FileStream(LockPath(folder), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
				}
			}
			catch (FileNotFoundException)
			{
				return false;
			}
			catch (DirectoryNotFoundException)
			{
				return false;
			}
			catch (IOException)
			{
				return true;
			}
			return false;
		}
	}
}
