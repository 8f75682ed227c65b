/*
 * Enables visual styles and runs the newsfeed service form until it closes.
 */
using System;
using System.Windows.Forms;

namespace Cylerio.NpSvcsConfig
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new FormNewsfeedService());
		}
	}
}
