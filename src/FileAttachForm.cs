/*
 * A modal dialog that edits one file attachment: its file path, its X and Y position, and the
 * layout tab it belongs to. The constructor fills the layout list with localized names, shows or
 * hides the unit labels depending on the host application, and loads the attachment's current
 * values into the boxes. OK checks that no input is empty and writes the values back into the same
 * attachment object that was passed in. The Get Point button closes the dialog with Retry after
 * saving the current inputs the same way. The caller reads the result through File.
 */
using System.Collections;
using System.IO;
using System;
using System.Windows.Forms;
using System.Resources;
using Mirilix.SDK;
using Mirilix.Utilities;

namespace Mirilix.Tab
{
	public class FileAttachForm : System.Windows.Forms.Form
	{
		private GroupBox groupBoxSelectFile;
		private GroupBox groupBoxFileLocation;
		private Button buttonOK;
		private Button buttonCancel;
		private Button buttonHelp;
		private Label labelFileName;
		private TextBox textBoxFileName;
		private Button buttonBrowse;
		private Label labelY;
		private Label labelX;
		private Button buttonGetPoint;
		private Label labelLayoutTab;
		private ComboBox comboBoxLayoutTab;
		private FileAttachment attach;
		private OpenFileDialog openFileDialog;
		private Units m_oUnits;
		private APlugin m_oPlugin;
		private Label labelInchY;
		private Label labelInchX;
		private PushbuttonTextBox textBoxY;
		private PushbuttonTextBox textBoxX;
		private System.ComponentModel.Container components;

		public FileAttachForm(FileAttachment pFileAttach, APlugin pPlugin, ArrayList pLayouts, Units pUnits)
		{
			InitializeComponent();
			m_oPlugin = pPlugin;
			m_oUnits = pUnits;

			foreach (String oLayout in pLayouts)
			{
				comboBoxLayoutTab.Items.Add(LocalizationUtil.GetLocalizedKeyword(oLayout));
			}

			buttonGetPoint.Enabled = m_oPlugin.EnableGetPoint;
			buttonGetPoint.Visible = m_oPlugin.VisibleGetPoint;

			// The three office host names show the unit labels and narrow both boxes to 72, which
			// leaves room for the labels. Any other host hides the labels and widens the boxes to
			// 104.
			switch(m_oPlugin.GlobalConversionSettings.AppName)
			{
				case "Word.plugin":
				case "Excel.plugin":
				case "PowerPoint.plugin":
					labelInchX.Visible = true;
					labelInchY.Visible = true;
					textBoxX.Width = 72;
					textBoxY.Width = 72;
					break;
				default:
					labelInchX.Visible = false;
					labelInchY.Visible = false;
					textBoxX.Width = 104;
					textBoxY.Width = 104;
					break;
			}

			labelLayoutTab.Text = LocalizationUtil.GetDescriptorWithTabLabel(m_oPlugin.PageDescriptor);
			
			textBoxX.Attachment = m_oUnits;
			textBoxY.Attachment = m_oUnits;

			attach = pFileAttach;
			textBoxFileName.Text = attach.Path;
			// Each value is written as the number followed by the plugin's default unit string,
			// for example X 1.5 with unit "m" gives "1.5m", and is then passed to the plugin's
			// formatter below.
			textBoxX.Text = attach.X + m_oPlugin.DefaultUnit();
			textBoxY.Text = attach.Y + m_oPlugin.DefaultUnit();
			comboBoxLayoutTab.Text = LocalizationUtil.GetLocalizedKeyword(attach.Layout);

			pPlugin.OnTextFormat(textBoxX);
			pPlugin.OnTextFormat(textBoxY);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns the object given to the constructor. OK and Get Point edit that object in place,
		/// and Cancel leaves it untouched.
		/// </summary>
		public FileAttachment File
		{
			get
			{
				return attach;
			}
		}
		
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileAttachForm));
			this.groupBoxSelectFile = new System.Windows.Forms.GroupBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxFileName = new System.Windows.Forms.TextBox();
			this.labelFileName = new System.Windows.Forms.Label();
			this.groupBoxFileLocation = new System.Windows.Forms.GroupBox();
			this.textBoxY = new Mirilix.SDK.PushbuttonTextBox();
			this.textBoxX = new Mirilix.SDK.PushbuttonTextBox();
			this.labelInchX = new System.Windows.Forms.Label();
			this.labelInchY = new System.Windows.Forms.Label();
			this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
			this.labelLayoutTab = new System.Windows.Forms.Label();
			this.buttonGetPoint = new System.Windows.Forms.Button();
			this.labelY = new System.Windows.Forms.Label();
			this.labelX = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxSelectFile.SuspendLayout();
			this.groupBoxFileLocation.SuspendLayout();
			this.SuspendLayout();
            // 
            // groupBoxSelectFile
            // 
            this.groupBoxSelectFile.Controls.Add(this.buttonBrowse);
            this.groupBoxSelectFile.Controls.Add(this.textBoxFileName);
            this.groupBoxSelectFile.Controls.Add(this.labelFileName);
            resources.ApplyResources(this.groupBoxSelectFile, "groupBoxSelectFile");
            this.groupBoxSelectFile.Name = "groupBoxSelectFile";
            this.groupBoxSelectFile.TabStop = false;
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.Name = "textBoxFileName";
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // groupBoxFileLocation
            // 
            this.groupBoxFileLocation.Controls.Add(this.textBoxY);
            this.groupBoxFileLocation.Controls.Add(this.textBoxX);
            this.groupBoxFileLocation.Controls.Add(this.labelInchX);
            this.groupBoxFileLocation.Controls.Add(this.labelInchY);
            this.groupBoxFileLocation.Controls.Add(this.comboBoxLayoutTab);
            this.groupBoxFileLocation.Controls.Add(this.labelLayoutTab);
            this.groupBoxFileLocation.Controls.Add(this.buttonGetPoint);
            this.groupBoxFileLocation.Controls.Add(this.labelY);
            this.groupBoxFileLocation.Controls.Add(this.labelX);
            resources.ApplyResources(this.groupBoxFileLocation, "groupBoxFileLocation");
            this.groupBoxFileLocation.Name = "groupBoxFileLocation";
            this.groupBoxFileLocation.TabStop = false;
            // 
            // textBoxY
            // 
            this.textBoxY.Attachment = null;
            this.textBoxY.Buffer = null;
            this.textBoxY.Data = null;
            resources.ApplyResources(this.textBoxY, "textBoxY");
            this.textBoxY.Name = "textBoxY";
            this.textBoxY.Precision = ((short)(0));
            this.textBoxY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.textBoxY.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
            this.textBoxY.Leave += new System.EventHandler(this.OnTextFormat);
            // 
            // textBoxX
            // 
            this.textBoxX.Attachment = null;
            this.textBoxX.Buffer = null;
            this.textBoxX.Data = null;
            resources.ApplyResources(this.textBoxX, "textBoxX");
            this.textBoxX.Name = "textBoxX";
            this.textBoxX.Precision = ((short)(0));
            this.textBoxX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.textBoxX.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBox_PreviewKeyDown);
            this.textBoxX.Leave += new System.EventHandler(this.OnTextFormat);
            // 
            // labelInchX
            // 
            resources.ApplyResources(this.labelInchX, "labelInchX");
            this.labelInchX.Name = "labelInchX";
            // 
            // labelInchY
            // 
            resources.ApplyResources(this.labelInchY, "labelInchY");
            this.labelInchY.Name = "labelInchY";
            // 
            // comboBoxLayoutTab
            // 
            this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxLayoutTab, "comboBoxLayoutTab");
            this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
            // 
            // labelLayoutTab
            // 
            resources.ApplyResources(this.labelLayoutTab, "labelLayoutTab");
            this.labelLayoutTab.Name = "labelLayoutTab";
            // 
            // buttonGetPoint
            // 
            this.buttonGetPoint.DialogResult = System.Windows.Forms.DialogResult.Retry;
            resources.ApplyResources(this.buttonGetPoint, "buttonGetPoint");
            this.buttonGetPoint.Name = "buttonGetPoint";
            this.buttonGetPoint.Click += new System.EventHandler(this.OnGetPointPress);
            // 
            // labelY
            // 
            resources.ApplyResources(this.labelY, "labelY");
            this.labelY.Name = "labelY";
            // 
            // labelX
            // 
            resources.ApplyResources(this.labelX, "labelX");
            this.labelX.Name = "labelX";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // FileAttachForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxFileLocation);
            this.Controls.Add(this.groupBoxSelectFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileAttachForm";
            this.ShowInTaskbar = false;
            this.groupBoxSelectFile.ResumeLayout(false);
            this.groupBoxSelectFile.PerformLayout();
            this.groupBoxFileLocation.ResumeLayout(false);
            this.groupBoxFileLocation.PerformLayout();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// The path box changes only when a file is confirmed; cancelling the file dialog keeps the
		/// old text.
		/// </summary>
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
				textBoxFileName.Text = openFileDialog.FileName;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The path is trimmed before the test, but X and Y are tested as they stand. The
			// stored values come from each box's Data, not from its text.
			if(textBoxFileName.Text.Trim() == "" ||
				textBoxX.Text == "" ||
				textBoxY.Text == "" )
			{
				// The dialog stays open: only valid inputs set DialogResult to OK below.
				this.DialogResult = DialogResult.None;
				PushbuttonPub.MsgBox(this.Handle, "MSG_ERR_ATTACH_INPUTS");
				return;
			}

			attach.FileName = Path.GetFileName(textBoxFileName.Text);
			attach.Path = textBoxFileName.Text;
			attach.X = (double)textBoxX.Data;
			attach.Y = (double)textBoxY.Data;
			// The layout is turned back into its unlocalized keyword, because the tab compares
			// this value with sheet names.
			attach.Layout = LocalizationUtil.GetUnlocalizedKeyword(comboBoxLayoutTab.Text);
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// buttonGetPoint has DialogResult Retry, so the dialog closes after this handler runs.
		/// Copying the inputs here keeps the user's edits, so they come back when the caller
		/// reopens the dialog with the picked point.
		/// </summary>
		private void OnGetPointPress(object sender, System.EventArgs e)
		{
			attach.FileName = Path.GetFileName(textBoxFileName.Text);
			attach.Path = textBoxFileName.Text;
			attach.X = (double)textBoxX.Data;
			attach.Y = (double)textBoxY.Data;
			attach.Layout = LocalizationUtil.GetUnlocalizedKeyword(comboBoxLayoutTab.Text);
		}

		private void textBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Enter is an input key of the value fields, so it reaches textBox_KeyPress and not the
			// accept button, which would close the dialog before the value is formatted.
			e.IsInputKey = e.KeyCode == Keys.Enter;
		}

		private void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// Handled keeps the text box from processing the carriage return itself, and the
				// plugin formats the value instead.
				e.Handled = true;
				m_oPlugin.OnTextFormat(sender);
			}		
		}

		public void OnTextFormat(object sender, EventArgs e)
		{
			// With no plugin set, leaving the box does no formatting.
			if (m_oPlugin == null)
				return;
			m_oPlugin.OnTextFormat(sender);
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// Uses the same help context number 48 that the tab sets as its HelpContextID.
			PushbuttonPub.ShowHelp(this, 48);
		}

	}
}
