/*
 * Lets the user pick one text file from the current folder and opens it in a modal edit dialog;
 * the wait cursor is cleared afterwards or when an error is shown.
 */
using MidaTor.AddinInterface;
using System.Windows.Forms;
using Core=MidaTor.Core;

namespace MidaTor.Commands
{
	public class OpenTxtFileCommand : ICommand
	{
		#region ICommand Members

		public void Run()
		{
			try
			{
				Toolkit.SetCusorWait(true);
			    OpenFileDialog dlg = new OpenFileDialog();
			    dlg.CheckFileExists = true;
			    dlg.InitialDirectory = frmMain.GetInstance().CurFolder;
			    dlg.Filter = "文本文件|*.txt";
			    if (dlg.ShowDialog() != DialogResult.Cancel)
			    {
			        string filename = dlg.FileName;
			        frmEditFile frm = new frmEditFile();
			        frm.LoadTxtFile(filename);
			        // Blocks until the edit dialog closes.
			        frm.ShowDialog();
			    }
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
