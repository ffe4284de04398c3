namespace IECollector
{
	/// <summary>
	/// The names used in an archive's contents file and tree: element and attribute names, the
	/// contents file's name and the default folder title.
	/// </summary>
	static class StrConst
	{
		public static string folder() { return "folder"; }
		public static string page() { return "page"; }
		public static string root() { return "root"; }
		public static string title() { return "title"; }
		public static string exp() { return "exp"; }
		public static string yes() { return "yes"; }
		public static string fname() { return "fname"; }
		public static string href() { return "href"; }
		public static string new_folder() { return "New Folder"; }
		// Appended to the archive's folder path, so it starts with a separator.
		public static string contens_file() { return @"\contents.xml"; }
		public static string unreg() { return "unreg"; }
	}
}
