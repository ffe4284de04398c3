/*
 * The caller must call Init with the three counts before showing the form, as its rows and OK
 * button are added only there.
 */
namespace IECollector
{
	/// <summary>
	/// Shows what a repair did.
	/// </summary>
	class ArchiveRepairResultForm : SimpleForm
	{
		public ArchiveRepairResultForm() : base("Repair Archive - Result")
		{
		}

		public void Init(int deleted, int newFolders, int newPages)
		{
			AddText("Deleted nodes:", deleted.ToString());
			AddText("New folders:", newFolders.ToString());
			AddText("New pages:", newPages.ToString());
			AddButtons(false);
		}
	}
}
