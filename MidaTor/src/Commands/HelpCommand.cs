/*
 * Opens MidaTor.chm from the startup folder in a maximized window by starting it as a process,
 * without waiting for it to finish.
 */
using MidaTor.AddinInterface;
using MidaTor.Core;
using System.Windows.Forms;
using System.Diagnostics;
namespace MidaTor.Commands
{
	public class HelpCommand : ICommand
	{
		#region ICommand Members
		public void Run()
		{
			Process p=new Process();
			p.StartInfo.FileName=Application.StartupPath+@"\MidaTor.chm";
			p.StartInfo.WindowStyle= System.Diagnostics.ProcessWindowStyle.Maximized;
			p.Start ();
		}
		#endregion
	}
}
