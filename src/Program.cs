using System;
using System.Windows.Forms;

namespace ProjectNameSpace
{
	/// <summary>
	/// Class with program entry point.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Program entry point.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Run returns when MainForm closes, which ends the program.
			Application.Run(new MainForm());
		}
		
	}
}
