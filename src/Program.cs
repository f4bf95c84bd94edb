using System;
using System.Windows.Forms;

namespace CANculator
{
	/// <summary>
	/// Entry point: opens the main window.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
