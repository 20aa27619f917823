// Stand-in for the host program's SDK: the active document, kept in memory.
using System.Collections;

namespace Mirilix.SDK
{
	public class ANativeDoc
	{
		private string[] m_oSheetNames;
		private Hashtable m_oNativeData = new Hashtable();

		public ANativeDoc(string[] pSheetNames)
		{
			m_oSheetNames = pSheetNames;
			CurrentSheetName = pSheetNames[0];
		}

		public string CurrentSheetName { get; set; }

		public int SheetCount
		{
			get { return m_oSheetNames.Length; }
		}

		public string GetSheetName(int pIndex)
		{
			return m_oSheetNames[pIndex];
		}

		public string[] GetNativeData(string pKey)
		{
			return (string[])m_oNativeData[pKey];
		}

		public void SetNativeData(string pKey, string[] pData)
		{
			m_oNativeData[pKey] = pData;
		}

		/// <summary>
		/// The page of this document is the page of the PDF, so the point is handed on unchanged.
		/// </summary>
		public void TranslateCoordinates(double x, double y, out double pX, out double pY)
		{
			pX = x;
			pY = y;
		}
	}
}
