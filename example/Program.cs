// Example host: does the host program's part for the Attach File tab, on the stand-in in stubs/.
// Sheet names come from the command line; ATTACH_APP, ATTACH_UNIT and ATTACH_DISTILLERY set the plugin.
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.Tab;

namespace Mirilix.Example
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			string[] oSheetNames = (args.Length > 0) ? args : new string[] { "Sheet1", "Sheet2" };
			ANativeDoc oDoc = new ANativeDoc(oSheetNames);
			APlugin oPlugin = new APlugin(oDoc, Environment.GetEnvironmentVariable("ATTACH_APP") ?? "Word.plugin", Environment.GetEnvironmentVariable("ATTACH_UNIT") ?? "in");

			while (ShowTab(oPlugin, oSheetNames) == DialogResult.OK)
			{
			}
		}

		/// <summary>
		/// Shows the tab loaded from the document; OK saves it and writes the "PDF".
		/// </summary>
		static DialogResult ShowTab(APlugin pPlugin, string[] pSheetNames)
		{
			FileAttachTab oTab = new FileAttachTab();
			oTab.Initialize(pPlugin, new Units());
			oTab.LoadSettings();
			Console.WriteLine("Preview bitmap: " + oTab.PreviewBitmap.Size + ", help topic " + oTab.HelpContextID);

			Form oWindow = new Form();
			oWindow.Text = "Attach File";
			oWindow.ClientSize = new Size(oTab.Width, oTab.Height + 36);
			Button buttonOK = new Button();
			buttonOK.Text = "OK";
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Location = new Point(oTab.Width - 166, oTab.Height + 4);
			buttonOK.Click += new EventHandler(oTab.OnOk);
			Button buttonCancel = new Button();
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(oTab.Width - 83, oTab.Height + 4);
			oWindow.Controls.AddRange(new Control[] { oTab, buttonOK, buttonCancel });

			DialogResult eResult = oWindow.ShowDialog();
			if (eResult == DialogResult.OK)
			{
				PubDoc oPubDoc = new PubDoc();
				oPubDoc.HasDistilleryDoc = Environment.GetEnvironmentVariable("ATTACH_DISTILLERY") != null;
				Console.WriteLine("Attachs: " + String.Join(" | ", pPlugin.GetActiveDoc().GetNativeData("Attachs")));
				foreach (string sSheetName in pSheetNames)
				{
					int nFirst = oPubDoc.Attachments.Count;
					oTab.OnAddPage(oPubDoc, sSheetName, false);
					for (int index = nFirst; index < oPubDoc.Attachments.Count; index++)
						Console.WriteLine("PDF attachment on " + sSheetName + ": " + String.Join(", ", (object[])oPubDoc.Attachments[index]));
				}
			}
			oWindow.Dispose();
			return eResult;
		}
	}
}
