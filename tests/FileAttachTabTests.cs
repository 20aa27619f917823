/*
 * Tests of the Attach File tab, run through the Host helper, which loads the tab from a document's
 * stored list in the chosen default unit. Each test that opens a modal form first queues its steps
 * with Host.Drive and then presses the tab button that opens the dialog, because Drive acts on
 * each form as it comes up. The first region works the tab as a user would; the second checks unit
 * conversion, culture, validation, selection state and the host-dependent layout.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mirilix.SDK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mirilix.Tab.Tests
{
	public class FileAttachTabTests
	{
		/// <summary>
		/// The stored list is flat, five strings per attachment: name, path, X, Y, sheet. The
		/// stored name "old.txt" is there to show that the list's first column is expected to come
		/// from the path's file name, not from the stored name.
		/// </summary>
		static readonly string[] TwoAttachs = { "old.txt", "/tmp/a.txt", "1.5", "2", "Sheet1", "b.pdf", "/tmp/b.pdf", "3", "4.25", "Sheet2" };

		#region What the user does

		[Fact]
		public void LoadSettingsShowsStoredAttachments()
		{
			using (Host oHost = new Host("in", TwoAttachs))
			{
				Assert.Equal(2, oHost.List.Items.Count);
				Assert.Equal("a.txt|/tmp/a.txt|1.5|2|Sheet1", oHost.Row(0));
				Assert.Equal("b.pdf|/tmp/b.pdf|3|4.25|Sheet2", oHost.Row(1));
			}
		}

		[Fact]
		public void AddAppendsANewAttachmentOnTheCurrentSheet()
		{
			using (Host oHost = new Host("in", TwoAttachs))
			{
				oHost.Doc.CurrentSheetName = "Sheet2";
				string sFile = Path.GetTempFileName();
				// Steps in order: the dialog presses Browse, the file dialog gets the temp path
				// and is accepted, and the dialog comes back and is confirmed with OK.
				Host.Drive(
					pDialog => Host.Press(pDialog, "buttonBrowse"),
					delegate(Form pOpen)
					{
						foreach (Control oControl in pOpen.Controls)
							if (oControl is ComboBox)
								oControl.Text = sFile;
						((Button)pOpen.AcceptButton).PerformClick();
					},
					pDialog => Host.Press(pDialog, "buttonOK"));
				oHost.Press("buttonAdd");

				Assert.Equal(3, oHost.List.Items.Count);
				// A new attachment is expected at 0,0 on the document's current sheet, here
				// Sheet2.
				Assert.Equal(Path.GetFileName(sFile) + "|" + sFile + "|0|0|Sheet2", oHost.Row(2));
				// The new row must carry a cell for every column, not only the ones that were
				// filled.
				Assert.Equal(oHost.List.Columns.Count, oHost.List.Items[2].SubItems.Count);
				File.Delete(sFile);
			}
		}

		[Fact]
		public void ModifyReplacesTheRowOnOkAndLeavesItOnCancel()
		{
			using (Host oHost = new Host("in", TwoAttachs))
			{
				oHost.Select(0);
				// Even after the file name is edited and a point is picked, Cancel on the reopened
				// dialog must leave the row as it was.
				Host.Drive(
					delegate(Form pDialog)
					{
						Host.Get<TextBox>(pDialog, "textBoxFileName").Text = "/tmp/cancelled.txt";
						Host.Press(pDialog, "buttonGetPoint");
					},
					pPage => Host.Raise(pPage, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)),
					pDialog => Host.Press(pDialog, "buttonCancel"));
				// A double-click opens the same dialog as Modify, for the selected row.
				Host.Raise(oHost.List, "OnDoubleClick", EventArgs.Empty);
				Assert.Equal("a.txt|/tmp/a.txt|1.5|2|Sheet1", oHost.Row(0));

				oHost.Select(0);
				Host.Drive(delegate(Form pDialog)
				{
					Host.Get<TextBox>(pDialog, "textBoxFileName").Text = "/tmp/c.txt";
					Host.Get<ComboBox>(pDialog, "comboBoxLayoutTab").Text = "Sheet2";
					Host.Press(pDialog, "buttonOK");
				});
				oHost.Press("buttonModify");

				Assert.Equal(2, oHost.List.Items.Count);
				// X and Y keep their old 1.5 and 2 because this dialog never picks a point.
				Assert.Equal("c.txt|/tmp/c.txt|1.5|2|Sheet2", oHost.Row(0));
				Assert.Equal("b.pdf|/tmp/b.pdf|3|4.25|Sheet2", oHost.Row(1));
			}
		}

		[Fact]
		public void DeleteRemovesTheSelectedRow()
		{
			using (Host oHost = new Host("in", TwoAttachs))
			{
				oHost.Select(0);
				oHost.Press("buttonDelete");

				Assert.Single(oHost.List.Items);
				Assert.Equal("b.pdf|/tmp/b.pdf|3|4.25|Sheet2", oHost.Row(0));
			}
		}

		[Fact]
		public void GetPointTakesTheClickedPointAndReopensTheDialog()
		{
			using (Host oHost = new Host("in"))
			{
				string sPageTitle = null;
				string sReopenedX = null;
				// The first click at 144,72 reopens the dialog with the point filled in; the
				// second pick at 200,100 replaces it before OK.
				Host.Drive(
					delegate(Form pDialog)
					{
						Host.Get<TextBox>(pDialog, "textBoxFileName").Text = "/tmp/p.txt";
						Host.Press(pDialog, "buttonGetPoint");
					},
					delegate(Form pPage)
					{
						sPageTitle = pPage.Text;
						Host.Raise(pPage, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 144, 72, 0));
					},
					delegate(Form pDialog)
					{
						sReopenedX = Host.Get<TextBox>(pDialog, "textBoxX").Text;
						Host.Press(pDialog, "buttonGetPoint");
					},
					pPage => Host.Raise(pPage, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 200, 100, 0)),
					pDialog => Host.Press(pDialog, "buttonOK"));
				oHost.Press("buttonAdd");

				Assert.Equal("Sheet1", sPageTitle);
				// With unit "in" the clicked value is shown as it is, 144 becoming "144in".
				Assert.Equal("144in", sReopenedX);
				Assert.Equal("p.txt|/tmp/p.txt|200|100|Sheet1", oHost.Row(0));
			}
		}

		[Fact]
		public void OkSavesTheListToTheDocument()
		{
			using (Host oHost = new Host("in", TwoAttachs))
			{
				// OnOk does not use its sender, so null is enough.
				oHost.Tab.OnOk(null, EventArgs.Empty);

				Assert.Equal(new string[] { "a.txt", "/tmp/a.txt", "1.5", "2", "Sheet1", "b.pdf", "/tmp/b.pdf", "3", "4.25", "Sheet2" }, oHost.Doc.GetNativeData("Attachs"));
			}
		}

		[Fact]
		public void OnAddPageEmbedsTheAttachmentsOfThatSheet()
		{
			using (Host oHost = new Host("in", TwoAttachs))
			{
				PubDoc oPubDoc = new PubDoc();
				oHost.Tab.OnAddPage(oPubDoc, "Sheet2", false);

				Assert.Single(oPubDoc.Attachments);
				// Only Sheet2's attachment goes into the PDF; with no distillery document it is
				// placed on page 0 and, in inches, at 3.0, 4.25 unchanged.
				Assert.Equal(new object[] { 0, 3.0, 4.25, "/tmp/b.pdf" }, (object[])oPubDoc.Attachments[0]);
			}
		}

		[Fact]
		public void ValueFieldsAreFormattedOnLeaveAndOnEnter()
		{
			using (Host oHost = new Host("in"))
			{
				string sX = null;
				string sY = null;
				bool bStillOpen = false;
				Host.Drive(delegate(Form pDialog)
				{
					TextBox oTextBoxX = Host.Get<TextBox>(pDialog, "textBoxX");
					TextBox oTextBoxY = Host.Get<TextBox>(pDialog, "textBoxY");
					Host.Get<TextBox>(pDialog, "textBoxFileName").Text = "/tmp/v.txt";
					oTextBoxX.Focus();
					// Moving focus to Y makes X leave, so "2.5 cm" is reduced to its number, 2.5,
					// and written back with the default unit.
					oTextBoxX.Text = "2.5 cm";
					oTextBoxY.Focus();
					sX = oTextBoxX.Text;
					oTextBoxY.Text = "7";
					// Enter goes the way the message loop sends a key: the dialog's key handling first.
					Message oEnter = Message.Create(oTextBoxY.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
					if (oTextBoxY.PreProcessControlMessage(ref oEnter) != PreProcessControlState.MessageProcessed)
						Host.Raise(oTextBoxY, "OnKeyPress", new KeyPressEventArgs('\r'));
					sY = oTextBoxY.Text;
					// Enter is expected to format Y without closing the dialog.
					bStillOpen = pDialog.DialogResult == DialogResult.None;
					Host.Press(pDialog, "buttonCancel");
				});
				oHost.Press("buttonAdd");

				Assert.Equal("2.5in", sX);
				Assert.Equal("7in", sY);
				Assert.True(bStillOpen);
			}
		}

		[Fact]
		public void HelpOpensTopic48()
		{
			using (Host oHost = new Host("in"))
			{
				TextWriter oOut = Console.Out;
				StringWriter oHelp = new StringWriter();
				// The help stub writes its topic to the console, so output is captured here and
				// restored in finally even if a step fails.
				Console.SetOut(oHelp);
				try
				{
					Host.Drive(delegate(Form pDialog)
					{
						Host.Press(pDialog, "buttonHelp");
						Host.Press(pDialog, "buttonCancel");
					});
					oHost.Press("buttonAdd");
				}
				finally
				{
					Console.SetOut(oOut);
				}

				Assert.Equal("Help topic 48", oHelp.ToString().Trim());
				Assert.Equal(48, oHost.Tab.HelpContextID);
			}
		}

		[Fact]
		public void PreviewBitmapIsTheEmbeddedPicture()
		{
			using (Host oHost = new Host("in"))
			{
				Assert.NotNull(oHost.Tab.PreviewBitmap);
			}
		}

		#endregion

		#region The rules behind it

		[Fact]
		public void OnGetPointConvertsPointsToMetresAndAppendsOrReplaces()
		{
			using (Host oHost = new Host("m"))
			{
				// The first Add is cancelled, so the later OnGetPoint call reopens the dialog as
				// an Add.
				Host.Drive(pDialog => Host.Press(pDialog, "buttonCancel"));
				oHost.Press("buttonAdd");
				Host.Drive(delegate(Form pDialog)
				{
					Host.Get<TextBox>(pDialog, "textBoxFileName").Text = "/tmp/m.txt";
					Host.Press(pDialog, "buttonOK");
				});
				// In metres the values are points: 2834.6 / 72 = 39.37 in, which is 1.0 m, and
				// 1417.3 gives 0.5 m.
				oHost.Tab.OnGetPoint(2834.6, 1417.3);

				Assert.Single(oHost.List.Items);
				FileAttachment oAttach = (FileAttachment)oHost.List.Items[0];
				Assert.Equal(1.0, oAttach.X, 3);
				Assert.Equal(0.5, oAttach.Y, 3);
			}
			using (Host oHost = new Host("in", TwoAttachs))
			{
				oHost.Select(1);
				Host.Drive(pDialog => Host.Press(pDialog, "buttonCancel"));
				oHost.Press("buttonModify");
				// After a cancelled Modify of row 1, OnGetPoint is expected to reopen the dialog
				// for that row and, on OK, replace it rather than append a new one.
				Host.Drive(pDialog => Host.Press(pDialog, "buttonOK"));
				oHost.Tab.OnGetPoint(72, 144);

				Assert.Equal(2, oHost.List.Items.Count);
				Assert.Equal("b.pdf|/tmp/b.pdf|72|144|Sheet2", oHost.Row(1));
			}
		}

		[Fact]
		public void OnAddPageConvertsForDesktopAndDistilleryPdf()
		{
			double dInchesPerMetre = 39.370079;
			foreach (bool bDistillery in new bool[] { false, true })
			{
				foreach (string sUnit in new string[] { "in", "m" })
				{
					using (Host oHost = new Host(sUnit, TwoAttachs))
					{
						PubDoc oPubDoc = new PubDoc();
						oPubDoc.HasDistilleryDoc = bDistillery;
						oHost.Tab.OnAddPage(oPubDoc, "Sheet1", false);

						object[] oAttach = (object[])oPubDoc.Attachments[0];
						// Points per unit: for inches 1 on the desktop path and 72 for distillery;
						// for metres both paths come to 72 × 39.370079 ≈ 2834.6, so X = 1.5 m
						// gives about 4251.97.
						double dScale = (bDistillery ? 72 : 1) * (sUnit == "m" ? (bDistillery ? dInchesPerMetre : 72 * dInchesPerMetre) : 1);
						// A distillery PDF places the attachment by sheet name, the desktop path
						// by page 0.
						Assert.Equal(bDistillery ? (object)"Sheet1" : 0, oAttach[0]);
						Assert.Equal(1.5 * dScale, (double)oAttach[1], 6);
						Assert.Equal(2 * dScale, (double)oAttach[2], 6);
					}
				}
			}
		}

		[Fact]
		public void SaveThenLoadKeepsValuesWithADecimalComma()
		{
			CultureInfo oCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				using (Host oHost = new Host("in", TwoAttachs))
				{
					oHost.Tab.OnOk(null, EventArgs.Empty);
					// Under de-DE the saved strings keep the invariant decimal point, so "1.5"
					// stays "1.5".
					Assert.Equal(new string[] { "a.txt", "/tmp/a.txt", "1.5", "2", "Sheet1" }, oHost.Doc.GetNativeData("Attachs").Take(5));
					oHost.Tab.LoadSettings();
					// After reloading, the list shows the same value in the current culture, as
					// "1,5".
					Assert.Equal("a.txt|/tmp/a.txt|1,5|2|Sheet1", oHost.Row(0));
				}
			}
			finally
			{
				// The culture is put back in finally so later tests parse numbers as before.
				Thread.CurrentThread.CurrentCulture = oCulture;
			}
		}

		[Fact]
		public void OkWithMissingInputsKeepsTheDialogOpen()
		{
			using (Host oHost = new Host("in", TwoAttachs))
			{
				int nMessages = 0;
				Action<Form> oCloseMessage = delegate(Form pMessage)
				{
					// Only forms other than the dialog are counted, which are the message boxes.
					if (!(pMessage is FileAttachForm))
						nMessages++;
					pMessage.Close();
				};
				Host.Drive(
					pDialog => Host.Press(pDialog, "buttonOK"),
					oCloseMessage,
					delegate(Form pDialog)
					{
						Host.Get<TextBox>(pDialog, "textBoxFileName").Text = "/tmp/x.txt";
						TextBox oTextBoxY = Host.Get<TextBox>(pDialog, "textBoxY");
						oTextBoxY.Text = "none";
						// Enter formats "none" to an empty text, so the second OK fails on Y,
						// after the first failed on the empty file name.
						Host.Raise(oTextBoxY, "OnKeyPress", new KeyPressEventArgs('\r'));
						Host.Press(pDialog, "buttonOK");
					},
					oCloseMessage,
					pDialog => Host.Press(pDialog, "buttonCancel"));
				oHost.Press("buttonAdd");

				// Two messages, one for each bad OK, and no new row, because the last step
				// cancels.
				Assert.Equal(2, nMessages);
				Assert.Equal(2, oHost.List.Items.Count);
			}
		}

		[Fact]
		public void ModifyAndDeleteFollowTheSelectionAndTheDeleteKeyRemovesIt()
		{
			using (Host oHost = new Host("in", TwoAttachs))
			{
				Button oModify = Host.Get<Button>(oHost.Tab, "buttonModify");
				Button oDelete = Host.Get<Button>(oHost.Tab, "buttonDelete");
				// With no row selected, Modify and Delete start disabled.
				Assert.False(oModify.Enabled || oDelete.Enabled);
				oHost.Select(1);
				Assert.True(oModify.Enabled && oDelete.Enabled);

				// The Delete key removes the selected row and, with nothing left selected,
				// disables both buttons again.
				Host.Raise(oHost.List, "OnKeyDown", new KeyEventArgs(Keys.Delete));
				Assert.Single(oHost.List.Items);
				Assert.Equal("a.txt|/tmp/a.txt|1.5|2|Sheet1", oHost.Row(0));
				Assert.False(oModify.Enabled || oDelete.Enabled);
			}
		}

		[Fact]
		public void DialogFollowsTheHostApplicationAndGetPointSettings()
		{
			foreach (string sAppName in new string[] { "Excel.plugin", "Visio.plugin" })
			{
				ANativeDoc oDoc = new ANativeDoc(new string[] { "Sheet1" });
				APlugin oPlugin = new APlugin(oDoc, sAppName, "in");
				// Each run turns the get-point flags on only for Excel.plugin, so the two runs
				// test the app name and the flags together.
				oPlugin.EnableGetPoint = sAppName == "Excel.plugin";
				oPlugin.VisibleGetPoint = sAppName == "Excel.plugin";
				using (FileAttachForm oForm = new FileAttachForm(new FileAttachment("Sheet1"), oPlugin, new System.Collections.ArrayList { "Sheet1" }, new Units()))
				{
					// The form is shown without a dialog, so its layout is set up without a Drive
					// step.
					oForm.Show();
					bool bOffice = sAppName == "Excel.plugin";
					Assert.Equal(bOffice, Host.Get<Label>(oForm, "labelInchX").Visible);
					Assert.Equal(bOffice, Host.Get<Label>(oForm, "labelInchY").Visible);
					// Without the inch labels, the X box is expected to widen from 72 to 104.
					Assert.Equal(bOffice ? 72 : 104, Host.Get<TextBox>(oForm, "textBoxX").Width);
					Assert.Equal(bOffice, Host.Get<Button>(oForm, "buttonGetPoint").Enabled);
					Assert.Equal(bOffice, Host.Get<Button>(oForm, "buttonGetPoint").Visible);
				}
			}
		}

		#endregion
	}
}
