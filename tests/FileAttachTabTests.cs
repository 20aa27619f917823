using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mirilix.SDK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mirilix.Tab.Tests
{
	public class FileAttachTabTests
	{
		static readonly string[] TwoAttachs = { "old.txt", "/tmp/a.txt", "1.5", "2", "Sheet1", "b.pdf", "/tmp/b.pdf", "3", "4.25", "Sheet2" };

		#region Jobs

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

		#endregion
	}
}
