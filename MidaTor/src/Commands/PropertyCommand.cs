/*
 * Shows the property view of the active document; with no document open, ActiveContent throws and
 * that error is shown instead.
 */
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
			try
			{
				frmMain.GetInstance().ActiveContent.ShowProperty();
			}
			catch(System.Exception ex)
			{
				Toolkit.ShowError(ex);
			}
		}
		#endregion
	}
}
