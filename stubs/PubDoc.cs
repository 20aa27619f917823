// Stand-in for the host program's SDK: the PDF being written keeps what is attached to it.
using System.Collections;

namespace Mirilix.SDK
{
	public class PubDoc
	{
		/// <summary>
		/// Each attachment as { page or layout, x, y, path }.
		/// </summary>
		public readonly ArrayList Attachments = new ArrayList();

		public bool HasDistilleryDoc { get; set; }

		public void AddFileAttach(int pPage, double x, double y, string pPath, bool pFlag)
		{
			Attachments.Add(new object[] { pPage, x, y, pPath });
		}

		public void AddFileAttach(string pLayout, double x, double y, string pPath, bool pFlag)
		{
			Attachments.Add(new object[] { pLayout, x, y, pPath });
		}
	}
}
