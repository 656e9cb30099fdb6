/*
 * Closes the singleton main window, then calls Application.Exit to end the program.
 */
using MidaTor.AddinInterface;
using System.Windows.Forms;

namespace MidaTor.Commands
{
	public class ExitCommand : ICommand
	{
		#region ICommand Members

		public void Run()
		{
			frmMain.GetInstance().Close();
			Application.Exit();
		}

		#endregion
	}
}
