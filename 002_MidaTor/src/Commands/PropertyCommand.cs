using MidaTor.AddinInterface;
using System.Windows.Forms;
using UMD=MidaTor.Core.FileFormat.UMD;
using Core=MidaTor.Core;

namespace MidaTor.Commands
{
	public class PropertyCommand:ICommand
	{
		#region ICommand Members
		public void Run()
		{
			// Throws when no book is open; nothing here catches that.
			frmMain.GetInstance().ActiveContent.ShowProperty();
		}
		#endregion
	}
}
