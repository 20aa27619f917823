// Stand-in for the host program's SDK: its messages, help, log, number format and controls.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Mirilix.SDK
{
	public class Units
	{
	}

	public class PushbuttonTextBox : TextBox
	{
		public object Attachment { get; set; }
		public object Buffer { get; set; }
		public object Data { get; set; }
		public short Precision { get; set; }
	}

	public class Log
	{
		public void Err(string pWhere, object pObject, Exception pException)
		{
			Console.Error.WriteLine(pWhere + ": " + pException);
		}
	}

	public static class PushbuttonPub
	{
		public static readonly NumberFormatInfo NFI = NumberFormatInfo.InvariantInfo;
		public static readonly Log log = new Log();

		/// <summary>
		/// The host's message table is not here: the message id is shown.
		/// </summary>
		public static void MsgBox(IntPtr pOwner, string pMessageId)
		{
			MessageBox.Show(Control.FromHandle(pOwner), pMessageId);
		}

		public static void ShowHelp(IWin32Window pOwner, int pTopic)
		{
			Console.WriteLine("Help topic " + pTopic);
		}
	}
}
