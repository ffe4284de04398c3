using System.IO;
using DiffHelperLib;

namespace IECollector
{
	/// <summary>
	/// Saves the page that the browser shows into a folder, through the native helper.
	/// </summary>
	class WebPageDownloaderClass
	{
		/// <summary>
		/// The file is named after the page's title and numbered so that nothing is overwritten.
		/// </summary>
		public void LoadAndSavePage(object browser, string folderPath, out string file_name, out string page_title)
		{
			DiffTaskHelperClass helper = new DiffTaskHelperClass();
			helper.GetTitle(browser, out page_title);
			string name = GetFileNameFrom(page_title);
			name = FileDirHelper.GetPathFileToSaveWithoutReplace(name, ".htm", folderPath);
			Directory.CreateDirectory(folderPath);
			file_name = name + ".htm";
			helper.SaveWebPage(browser, folderPath + file_name);
		}

		/// <summary>
		/// The text with each character that a file name can't hold replaced by '_'.
		/// </summary>
		public static string GetFileNameFrom(string text)
		{
			if (string.IsNullOrEmpty(text)) return "page";
			// Those of this system and those of Windows, where the backslash paths come from.
			foreach (char c in new string(Path.GetInvalidFileNameChars()) + "\\:*?\"<>|")
			{
				text = text.Replace(c, '_');
			}
			return text;
		}
	}
}
