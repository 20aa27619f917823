/*
 * A settings tab that keeps a list of file attachments in a ListView. It loads and saves them in
 * the active document's native data under "Attachs". When a sheet is added to the PDF, it attaches
 * every file whose layout matches that sheet. Add and Modify open FileAttachForm through
 * ShowFileAttachForm, which stores the dialog's attachment in attach. A Retry result starts point
 * picking through GetPoint. OnGetPoint later receives the coordinates, reopens the dialog and
 * finishes the add or modify, as m_bIsModify and m_itemToModify decide. ProcessSettings enables
 * Modify and Delete only while a row is selected.
 */
using System.Collections;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.IO;
using Mirilix.SDK;
using Mirilix.Utilities;

namespace Mirilix.Tab
{
	public class FileAttachTab : Mirilix.SDK.ATabin
	{
		private ListView listView;
		private GroupBox groupBoxFileAttach;
		private Button buttonDelete;
		private Button buttonModify;
		private Button buttonAdd;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The attachment last returned by the dialog. ShowFileAttachForm and OnGetPoint share it,
		/// and it stays null until a dialog has been shown.
		/// </summary>
		private FileAttachment attach;
		/// <summary>
		/// Tells OnGetPoint whether to replace row m_itemToModify or append a new row.
		/// </summary>
		private bool m_bIsModify;
		private System.Windows.Forms.ImageList imageList1;
		private ColumnHeader columnHeaderTitle;
		private ColumnHeader columnHeaderPath;
		private ColumnHeader columnHeaderX;
		private ColumnHeader columnHeaderY;
		private ColumnHeader columnHeaderTab;
		/// <summary>
		/// Row index recorded when a modify starts. It is still needed after point picking, once
		/// ModifyFile has returned.
		/// </summary>
		private int m_itemToModify;
		public FileAttachTab()
		{
			InitializeComponent();
			this.HelpContextID = 48;
			attach = null;
			m_bIsModify = false;
		}

		public override string LayoutName
		{
			get
			{
				// Before any dialog has run there is no current layout, so this returns null.
				if (attach == null)
					return null;
				return attach.Layout;
			}
		}

		#region OnGetPoint

		/// <summary>
		/// Get a point in the PDF, display a dialog, add to list.
		/// </summary>
		public override void OnGetPoint(double x, double y)
		{
			if (attach == null)
				return;

			try
			{
				// In metres the incoming point values are divided by 72 × 39.370079, which is
				// about 2834.65 points per metre. For example, x = 2834.65 becomes about 1.0. In
				// any other unit they are stored unchanged.
				if(m_oPlugin.DefaultUnit() == "m")
				{
					attach.X = x / (72 * 39.370079);  
					attach.Y = y / (72 * 39.370079);
				}
				else
				{
					attach.X = x;  
					attach.Y = y;
				}

				// Reopens the dialog with the picked point. OK completes the pending add or
				// modify, Retry picks again, and any other result drops the edit.
				switch(ShowFileAttachForm(attach))
				{
					case DialogResult.OK:
						if(m_bIsModify)
						{
							ModifyFileAttach(attach);
						}
						else
						{
							listView.Items.Add(attach);
						}
						ProcessSettings();
						break;
					case DialogResult.Retry:
						GetPoint();
						break;
					default:
						break;
				}
                
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.FileAttachTab.OnGetPoint()",null,ex);
			}
		}

		#endregion

		#region OnOk

		/// <summary>
		/// Dialog is closed
		/// </summary>
		public override void OnOk(object sender, EventArgs e)
		{
			SaveSettings();
		}

		#endregion

		#region LoadSettings

		/// <summary>
		/// Called to allow the tab to load its values from the DOC
		/// </summary>
		public override void LoadSettings()
		{
			// Clearing first keeps a reload from duplicating rows.
			listView.Items.Clear();
			ANativeDoc oActiveDoc;
			try
			{
				oActiveDoc = m_oPlugin.GetActiveDoc();
				String[] oStrs = (oActiveDoc != null) ? oActiveDoc.GetNativeData("Attachs") : null;

				if (oStrs != null)
				{						
					// Each attachment takes five strings: file name, path, X, Y and layout, in the
					// order SaveSettings writes them. The name slot is skipped and rebuilt from
					// the path. For example, ten strings give two attachments, starting at 0 and
					// 5. An incomplete last group throws, and the catch logs it while keeping the
					// rows already added.
					for(int index = 0; index < oStrs.Length; index += 5)
					{
						// Items.Add returns the added item. Setting its properties afterwards
						// updates its cells in place.
						FileAttachment oFileAttach = (FileAttachment)listView.Items.Add( new FileAttachment());
						oFileAttach.Path = oStrs[index + 1];
						oFileAttach.FileName = Path.GetFileName(oFileAttach.Path); 
						oFileAttach.X = double.Parse(oStrs[index + 2], PushbuttonPub.NFI);
						oFileAttach.Y = double.Parse(oStrs[index + 3], PushbuttonPub.NFI);
						oFileAttach.Layout = oStrs[index + 4];
					}
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.FileAttachTab.LoadSettings()", null, ex);
			}
			// Runs even after a failure, so the buttons still match the list.
			ProcessSettings();
		}

		public void SaveSettings()
		{
			ArrayList oArray = new ArrayList();
			try
			{					
				// Numbers are written with PushbuttonPub.NFI, the same format LoadSettings parses.
				// With no rows, an empty array is stored.
				foreach(FileAttachment oFileAttach in listView.Items)
				{
					oArray.Add(oFileAttach.FileName);
					oArray.Add(oFileAttach.Path);
					oArray.Add(oFileAttach.X.ToString(PushbuttonPub.NFI));
					oArray.Add(oFileAttach.Y.ToString(PushbuttonPub.NFI));
					oArray.Add(oFileAttach.Layout);
				}

				m_oPlugin.GetActiveDoc().SetNativeData("Attachs", (String[])oArray.ToArray(typeof(String)));
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.FileAttachTab.SaveSettings()", null, ex);
			}
		}

		#endregion

		#region OnAddPage

		private void AddPageInDesktopPDF(PubDoc pPubDoc, FileAttachment attach)
		{
			double spx;
			double spy;

			double x = attach.X;
			double y = attach.Y;

			// Values in metres are converted to points, for example 0.1 m gives about 283.46. In
			// any other unit the values are used as they stand. The active document then
			// translates them, and the file is attached with 0 as the first argument.
			if(m_oPlugin.DefaultUnit() == "m")
			{
				x *= 72 * 39.370079;
				y *= 72 * 39.370079;
			}

			m_oPlugin.GetActiveDoc().TranslateCoordinates(x, y, out spx, out spy);
			pPubDoc.AddFileAttach(0, spx, spy, attach.Path, false);
		}

		private void AddPageInDistilleryPDF(PubDoc pPubDoc, FileAttachment attach)
		{
			// Here the values are always multiplied by 72, and by a further 39.370079 in metres.
			// For example, X = 2 gives 144, and 0.1 m gives about 283.46. The layout is passed in
			// place of 0.
			double x = attach.X * 72;
			double y = attach.Y * 72;

			if(m_oPlugin.DefaultUnit() == "m")
			{
				x *= 39.370079;
				y *= 39.370079;
			}

			pPubDoc.AddFileAttach(attach.Layout, x, y, attach.Path, false);
		}


		/// <summary>
		/// Called when a sheet is being added to the PDF
		/// </summary>
		public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent)
		{
			try
			{
				// Only rows whose unlocalized Layout equals the sheet name are attached. The try
				// wraps the whole loop, so one failure skips every row after it.
				foreach( FileAttachment oFileAttach in listView.Items)
				{
					if (oFileAttach.Layout == pSheetName)
					{
						if (!pPubDoc.HasDistilleryDoc)
							AddPageInDesktopPDF(pPubDoc, oFileAttach);
						else
							AddPageInDistilleryPDF(pPubDoc, oFileAttach);
					}
				}
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.FileAttachTab.OnAddPage()", null, ex);
			}
		}

		#endregion

		public override System.Drawing.Bitmap PreviewBitmap
		{
			get
			{
				return base.LoadBitmapFromResource(@"Mirilix.Tab.FileAttach.bmp");
			}
		}

		#region private functions

		public void ProcessSettings()
		{
			// MultiSelect is off, so at most one row can be selected.
			if (listView.Items.Count == 0 ||
				listView.SelectedItems.Count == 0)
			{
				buttonModify.Enabled = false;
				buttonDelete.Enabled = false;
			}
			else
			{
				buttonModify.Enabled = true;
				buttonDelete.Enabled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileAttachTab));
			this.groupBoxFileAttach = new System.Windows.Forms.GroupBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonModify = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderX = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderY = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTab = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.groupBoxFileAttach.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxFileAttach
			// 
			this.groupBoxFileAttach.AccessibleDescription = null;
			this.groupBoxFileAttach.AccessibleName = null;
			resources.ApplyResources(this.groupBoxFileAttach, "groupBoxFileAttach");
			this.groupBoxFileAttach.BackgroundImage = null;
			this.groupBoxFileAttach.Controls.Add(this.buttonDelete);
			this.groupBoxFileAttach.Controls.Add(this.buttonModify);
			this.groupBoxFileAttach.Controls.Add(this.buttonAdd);
			this.groupBoxFileAttach.Controls.Add(this.listView);
			this.groupBoxFileAttach.Font = null;
			this.groupBoxFileAttach.Name = "groupBoxFileAttach";
			this.groupBoxFileAttach.TabStop = false;
			// 
			// buttonDelete
			// 
			this.buttonDelete.AccessibleDescription = null;
			this.buttonDelete.AccessibleName = null;
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.BackgroundImage = null;
			this.buttonDelete.Font = null;
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonModify
			// 
			this.buttonModify.AccessibleDescription = null;
			this.buttonModify.AccessibleName = null;
			resources.ApplyResources(this.buttonModify, "buttonModify");
			this.buttonModify.BackgroundImage = null;
			this.buttonModify.Font = null;
			this.buttonModify.Name = "buttonModify";
			this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.AccessibleDescription = null;
			this.buttonAdd.AccessibleName = null;
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.BackgroundImage = null;
			this.buttonAdd.Font = null;
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// listView
			// 
			this.listView.AccessibleDescription = null;
			this.listView.AccessibleName = null;
			resources.ApplyResources(this.listView, "listView");
			this.listView.BackgroundImage = null;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderTitle,
            this.columnHeaderPath,
            this.columnHeaderX,
            this.columnHeaderY,
            this.columnHeaderTab});
			this.listView.Font = null;
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.StateImageList = this.imageList1;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.DoubleClick += new System.EventHandler(this.ListViewDoubleClick);
			this.listView.SelectedIndexChanged += new System.EventHandler(this.ListViewSelectedIndexChanged);
			this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListViewKeyDown);
			// 
			// columnHeaderTitle
			// 
			resources.ApplyResources(this.columnHeaderTitle, "columnHeaderTitle");
			// 
			// columnHeaderPath
			// 
			resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
			// 
			// columnHeaderX
			// 
			resources.ApplyResources(this.columnHeaderX, "columnHeaderX");
			// 
			// columnHeaderY
			// 
			resources.ApplyResources(this.columnHeaderY, "columnHeaderY");
			// 
			// columnHeaderTab
			// 
			resources.ApplyResources(this.columnHeaderTab, "columnHeaderTab");
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			// 
			// FileAttachTab
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.groupBoxFileAttach);
			this.Name = "FileAttachTab";
			this.Load += new System.EventHandler(this.fileAttachedTab1_Load);
			this.groupBoxFileAttach.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			AddFile();
		}
		
		/// <summary>
		/// Added a file
		/// </summary>
		private void AddFile()
		{
			// Clearing the flag makes a later OnGetPoint append a new row. A new attachment starts
			// on the active document's current sheet.
			m_bIsModify = false;

			switch(ShowFileAttachForm(new FileAttachment(m_oPlugin.GetActiveDoc().CurrentSheetName)))
			{
				case DialogResult.OK:
					listView.Items.Add(attach);
					ProcessSettings();
					break;
				case DialogResult.Retry:
					GetPoint();
					break;
				default:
					break;
			}
		}

		private void buttonModify_Click(object sender, System.EventArgs e)
		{
			ModifyFile();
		}

		private void ModifyFileAttach(FileAttachment pFileAttach)
		{
			// Removing and reinserting at the same index puts the edited copy in place of the
			// original row.
			if(pFileAttach == null)
				return;

			listView.Items.RemoveAt(m_itemToModify);
			listView.Items.Insert(m_itemToModify, pFileAttach);
		}

		/// <summary>
		/// Modify a file
		/// </summary>
		private void ModifyFile()
		{
			if(listView.SelectedIndices.Count == 0)
				return;

			// The index and flag are saved before the dialog opens, because OnGetPoint may finish
			// the edit later.
			m_itemToModify = listView.SelectedIndices[0];
			m_bIsModify = true;

			// Editing a copy leaves the row unchanged when the dialog is cancelled.
			FileAttachment oModifiedFile = ((FileAttachment)listView.SelectedItems[0]).copy();

			switch(ShowFileAttachForm(oModifiedFile))
			{
				case DialogResult.OK:
					ModifyFileAttach(attach);
					break;
				case DialogResult.Retry:
					GetPoint();
					break;
				default:
					break;
			}
		}

		private DialogResult ShowFileAttachForm(FileAttachment pFileAttach)
		{
			// Every sheet name of the active document becomes a choice in the layout list. attach
			// is replaced with the dialog's attachment whatever the result. After an exception
			// this returns None, which callers treat like a cancel.
			ArrayList oSheetNameArray = new ArrayList();
			DialogResult eResult = DialogResult.None;
			try
			{
				ANativeDoc oActiveDoc = m_oPlugin.GetActiveDoc();

				for (int index = 0, count = oActiveDoc.SheetCount; index < count; index ++)
				{
					oSheetNameArray.Add(oActiveDoc.GetSheetName(index));
				}
				FileAttachForm oForm = new FileAttachForm(pFileAttach, m_oPlugin, oSheetNameArray, m_oUnits);
				eResult = oForm.ShowDialog(this);
				attach = oForm.File;
				oForm.Dispose();
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err("Tab.FileAttachTab.ShowFileAttachForm()", null, ex);
			}

			return eResult;
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			DeleteFile();
		}


		/// <summary>
		/// Delete a file
		/// </summary>
		private void DeleteFile()
		{
			if(listView.SelectedIndices.Count == 0)
				return;

			// The removed row was the only selection, so ProcessSettings then disables Modify and
			// Delete.
			listView.Items.RemoveAt(listView.SelectedIndices[0]);
			ProcessSettings();
		}
		#endregion

		private void ListViewDoubleClick(object sender, System.EventArgs e)
		{
			ModifyFile();
		}

		private void ListViewSelectedIndexChanged(object sender, System.EventArgs e)
		{
			ProcessSettings();
		}

		private void fileAttachedTab1_Load(object sender, System.EventArgs e)
		{
		}

		private void ListViewKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The Delete key does the same as the Delete button.
			if (e.KeyCode == Keys.Delete)
				this.DeleteFile();
		}
	}
}
