/*
 * Creates an empty document and asks for its book properties, showing it in the main window only
 * if that dialog returns OK; the wait cursor is cleared on every path.
 */
using MidaTor.AddinInterface;
using System.Windows.Forms;

namespace MidaTor.Commands
{
	public class NewFileCommand : ICommand
	{
		public NewFileCommand()
		{
		}
		
		#region ICommand Members

		public void Run()
		{
			try
			{
				Toolkit.SetCusorWait(true);
				DocContent newForm = new DocContent();
				frmProperty frm=new frmProperty(newForm.UMDFile);
				if(frm.ShowDialog()==DialogResult.OK)
					frmMain.GetInstance().ShowContent(newForm);
				Toolkit.SetCusorWait(false);
			}
			catch(System.Exception ex)
			{
				Toolkit.SetCusorWait(false);
				Toolkit.ShowError(ex);
			}
		}
		#endregion
	}
}
