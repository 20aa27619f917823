/*
 * A ListView row that also carries an attachment's file name, path, X, Y and layout. Each setter
 * writes both its field and its display cell, so the data and the row stay in step. The layout is
 * kept unlocalized but shown localized. copy builds a new, unlisted row with the same values.
 */
using System;
using System.Windows.Forms;
using Mirilix.Utilities;

namespace Mirilix.Tab
{
	/// <summary>
	/// ListView Item wich represents a file attachment.
	/// </summary>
	public class FileAttachment : ListViewItem
	{
		private String m_sFileName;
		private String m_opath;
		private double m_ox;
		private double m_oy;
		private String m_oLayout;
		private String m_oLocalizedLayout;

		public FileAttachment():base()
		{
			InitializeMember();			
			m_oLayout = "";
			m_oLocalizedLayout = "";

			// The sub-item count must match the indexes the setters use. InitializeMember fills
			// the first four cells and the constructor adds the fifth, for the layout.
			SubItems.Add(m_oLayout);
		}

		/// <summary>
		/// The layout given here is an unlocalized keyword; its cell shows the localized form.
		/// </summary>
		public FileAttachment(String pLayout):base()
		{
			InitializeMember();	
			m_oLayout = pLayout;
			m_oLocalizedLayout = LocalizationUtil.GetLocalizedKeyword(pLayout);

			SubItems.Add(m_oLocalizedLayout);
		}

		private void InitializeMember()
		{
			m_sFileName = "";
			m_opath = "";
			m_ox = 0;
			m_oy = 0;

			// SubItems[0] is the item's own Text cell, so this cell and the three added after it
			// make the first four.
			Text = m_sFileName;
			SubItems.Add(m_opath);
			SubItems.Add(m_ox.ToString());
			SubItems.Add(m_oy.ToString());
			
			// Picks the first image of the list's StateImageList.
			StateImageIndex = 0;
		}

		public String FileName 
		{
			get
			{
				return m_sFileName;
			}			
			set
			{
				SubItems[0].Text = value;
				m_sFileName = value;
			}
		}

		public String Path
		{
			get
			{
				return m_opath;
			}			
			set
			{
				SubItems[1].Text = value;
				m_opath = value;
			}
		}

		public double X
		{
			get
			{
				return m_ox;
			}			
			set
			{
				// The cell uses the current culture's number format, while saving uses
				// PushbuttonPub.NFI.
				SubItems[2].Text = value.ToString();
				m_ox = value;
			}
		}

		public double Y
		{
			get
			{
				return m_oy;
			}			
			set
			{
				SubItems[3].Text = value.ToString();
				m_oy = value;
			}
		}

		public String Layout
		{
			get
			{
				return m_oLayout;
			}			
			set
			{
				m_oLocalizedLayout = LocalizationUtil.GetLocalizedKeyword(value);
				SubItems[4].Text = m_oLocalizedLayout;
				m_oLayout = value;
			}
		}

		public FileAttachment copy()
		{
			// Building through the constructor and setters fills the new row's cells, and the new
			// row belongs to no list.
			FileAttachment attach = new FileAttachment(m_oLayout);
			attach.FileName = m_sFileName;
			attach.X = m_ox;
			attach.Y = m_oy;
			attach.Path = m_opath;

			return attach;
		}
	}
}
