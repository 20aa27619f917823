using System;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.SDK;
using Mirilix.Tab;

namespace Mirilix.Tab.Tests
{
	/// <summary>
	/// Plays the host as the example does: a document with two sheets, the plugin, and the tab shown in a window.
	/// </summary>
	class Host : IDisposable
	{
		public readonly ANativeDoc Doc = new ANativeDoc(new string[] { "Sheet1", "Sheet2" });
		public readonly APlugin Plugin;
		public readonly FileAttachTab Tab = new FileAttachTab();
		public readonly Form Window = new Form();
		static Timer s_oTimer;

		public Host(string pUnit, params string[] pAttachs)
		{
			Plugin = new APlugin(Doc, "Word.plugin", pUnit);
			if (pAttachs.Length > 0)
				Doc.SetNativeData("Attachs", pAttachs);
			Tab.Initialize(Plugin, new Units());
			Window.Controls.Add(Tab);
			Window.Show();
			Tab.LoadSettings();
		}

		public ListView List
		{
			get { return Get<ListView>(Tab, "listView"); }
		}

		public void Press(string pButton)
		{
			Get<Button>(Tab, pButton).PerformClick();
		}

		public void Select(int pIndex)
		{
			List.Items[pIndex].Selected = true;
		}

		/// <summary>
		/// The cells of a row: file name, path, X, Y, sheet.
		/// </summary>
		public string Row(int pIndex)
		{
			ListViewItem oItem = List.Items[pIndex];
			return String.Join("|", oItem.SubItems[0].Text, oItem.SubItems[1].Text, oItem.SubItems[2].Text, oItem.SubItems[3].Text, oItem.SubItems[4].Text);
		}

		public static T Get<T>(Control pParent, string pName) where T : Control
		{
			return (T)pParent.Controls.Find(pName, true)[0];
		}

		public static void Press(Form pForm, string pButton)
		{
			Get<Button>(pForm, pButton).PerformClick();
		}

		public static void Raise(Control pControl, string pMethod, EventArgs e)
		{
			typeof(Control).GetMethod(pMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pControl, new object[] { e });
		}

		/// <summary>
		/// Runs each step on the next modal form that comes up (dialog, message box, page or file dialog), in
		/// order. Call it before the action that opens the first one. A form that no step expects, or that a
		/// step leaves open for five seconds, is closed, so a broken job fails instead of hanging.
		/// </summary>
		public static void Drive(params Action<Form>[] pSteps)
		{
			if (s_oTimer != null)
				s_oTimer.Dispose();
			s_oTimer = new Timer();
			s_oTimer.Interval = 50;
			int nStep = 0;
			int nTicks = 0;
			Form oHostWindow = Application.OpenForms[Application.OpenForms.Count - 1];
			Form oLast = oHostWindow;
			Form oSeen = oHostWindow;
			s_oTimer.Tick += delegate
			{
				Form oTop = oHostWindow;
				foreach (Form oForm in Application.OpenForms)
					if (oForm.Visible)
						oTop = oForm;
				if (oTop == oHostWindow)
					return;
				if (oTop != oLast && nStep < pSteps.Length)
				{
					if (oTop != oSeen)
					{
						oSeen = oTop;
						return;
					}
					nTicks = 0;
					oLast = oTop;
					oTop.BeginInvoke(pSteps[nStep++], oTop);
				}
				else if (oTop != oLast || ++nTicks > 100)
					oTop.Close();
			};
			s_oTimer.Start();
		}

		public void Dispose()
		{
			Window.Dispose();
		}
	}
}
