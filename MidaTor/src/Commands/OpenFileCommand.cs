/*
 * Asks for one .umd file, starting in the main window's current folder, and opens it as a new
 * document in the dock panel.
 */
using System;
using MidaTor.AddinInterface;
using System.Windows.Forms;
using Core=MidaTor.Core;

namespace MidaTor.Commands
{
	public class OpenFileCommand : ICommand
	{
		#region ICommand Members
		public void Run()
		{
			try
			{
				Toolkit.SetCusorWait(true);
				OpenFileDialog dlg=new OpenFileDialog();
				dlg.CheckFileExists=true;
				dlg.InitialDirectory=frmMain.GetInstance().CurFolder;
				dlg.Filter="UMD文件|*.umd";
				// Any result other than Cancel is taken as a chosen file.
				if(dlg.ShowDialog()!=DialogResult.Cancel)
				{
					DocContent content=new DocContent(dlg.FileName);
					frmMain.GetInstance().ShowContent(content);	
				}
				Toolkit.SetCusorWait(false);
			}
			catch(System.Exception ex)
			{
				// The cursor reset inside the try block is skipped when loading throws, so it is
				// repeated here.
				Toolkit.SetCusorWait(false);
				Toolkit.ShowError(ex);
			}
		}
		#endregion
	}
}
