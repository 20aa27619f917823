// Stand-in for the host program's SDK: the plugin's settings and its active document.
using System.Globalization;

namespace Mirilix.SDK
{
	public class ConversionSettings
	{
		public string AppName { get; set; }
	}

	public class APlugin
	{
		private string m_sUnit;
		private ANativeDoc m_oActiveDoc;

		public APlugin(ANativeDoc pActiveDoc, string pAppName, string pUnit)
		{
			m_oActiveDoc = pActiveDoc;
			m_sUnit = pUnit;
			GlobalConversionSettings = new ConversionSettings();
			GlobalConversionSettings.AppName = pAppName;
			PageDescriptor = "Sheet";
			EnableGetPoint = true;
			VisibleGetPoint = true;
		}

		public bool EnableGetPoint { get; set; }
		public bool VisibleGetPoint { get; set; }
		public string PageDescriptor { get; set; }
		public ConversionSettings GlobalConversionSettings { get; private set; }

		public string DefaultUnit()
		{
			return m_sUnit;
		}

		public ANativeDoc GetActiveDoc()
		{
			return m_oActiveDoc;
		}

		/// <summary>
		/// Reads the number at the start of the text box, keeps it in Data and writes it back with
		/// the default unit. A text with no number is left empty.
		/// </summary>
		public void OnTextFormat(object pTextBox)
		{
			PushbuttonTextBox oTextBox = (PushbuttonTextBox)pTextBox;
			string sText = oTextBox.Text.Trim();
			double dValue = 0;
			int nLength = sText.Length;
			while (nLength > 0 && !double.TryParse(sText.Substring(0, nLength), NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
				nLength--;

			if (nLength == 0)
			{
				oTextBox.Text = "";
				return;
			}
			oTextBox.Data = dValue;
			oTextBox.Text = dValue + DefaultUnit();
		}
	}
}
