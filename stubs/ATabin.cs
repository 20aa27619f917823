// Stand-in for the host program's SDK: the base class of a tab, with the members that the tab calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.SDK
{
	/// <summary>
	/// A tab of the host's conversion settings. The host hands it the plugin and units, then calls it.
	/// </summary>
	public abstract class ATabin : UserControl
	{
		protected APlugin m_oPlugin;
		protected Units m_oUnits;

		public int HelpContextID { get; set; }

		/// <summary>
		/// Called by the host before LoadSettings.
		/// </summary>
		public void Initialize(APlugin pPlugin, Units pUnits)
		{
			m_oPlugin = pPlugin;
			m_oUnits = pUnits;
		}

		public abstract string LayoutName { get; }
		public abstract Bitmap PreviewBitmap { get; }
		public abstract void OnGetPoint(double x, double y);
		public abstract void OnOk(object sender, EventArgs e);
		public abstract void LoadSettings();
		public abstract void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent);

		protected Bitmap LoadBitmapFromResource(string pName)
		{
			return new Bitmap(GetType().Assembly.GetManifestResourceStream(pName));
		}

		/// <summary>
		/// Shows a blank page of sheet LayoutName and hands the clicked point to OnGetPoint.
		/// </summary>
		protected void GetPoint()
		{
			Point oPoint = Point.Empty;
			Form oPage = new Form();
			oPage.Text = LayoutName;
			oPage.BackColor = Color.White;
			oPage.ClientSize = new Size(612, 792);
			oPage.MouseClick += delegate(object sender, MouseEventArgs e)
			{
				oPoint = e.Location;
				oPage.DialogResult = DialogResult.OK;
			};
			if (oPage.ShowDialog(this) == DialogResult.OK)
				OnGetPoint(oPoint.X, oPoint.Y);
		}
	}
}
