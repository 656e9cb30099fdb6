/*
 * Lets the user pick a UMD or text file from the current folder. Text files open in a modal edit
 * dialog, and other files load into a new document in the main window.
 */
using MidaTor.AddinInterface;
using System.Windows.Forms;
using Core=MidaTor.Core;

namespace MidaTor.Commands
{
	public class OpenFileEXCommand : ICommand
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
				dlg.Filter="UMD文件|*.umd|文本文件|*.txt";
				if(dlg.ShowDialog()!=DialogResult.Cancel)
				{
					string filename=dlg.FileName;
					// Checks only the last three characters, case-insensitively, so "a.TXT" counts
					// as text and every other choice goes to DocContent.
					if(filename.Substring(filename.Length-3,3).ToLower()=="txt")
					{
						frmEditFile frm=new frmEditFile();
						frm.LoadTxtFile(filename);
						frm.ShowDialog();
					}
					else
					{
						DocContent content=new DocContent(dlg.FileName);
						frmMain.GetInstance().ShowContent(content);	
					}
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
