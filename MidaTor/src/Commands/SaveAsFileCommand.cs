/*
 * Saves the active document as a .umd file at a path the user picks, starting in the main window's
 * current folder.
 */
using MidaTor.AddinInterface;
using System.Windows.Forms;
using Core=MidaTor.Core;
using System;


namespace MidaTor.Commands
{
	public class SaveAsFileCommand : ICommand
	{
		#region ICommand Members
		public void Run()
		{
			try
			{
				Toolkit.SetCusorWait(true);
				SaveFileDialog dlg=new SaveFileDialog();
			    // AddExtension appends .umd when the typed name has no extension, and
			    // CheckFileExists is off so a file that does not exist yet can be chosen.
			    dlg.AddExtension=true;
			    dlg.CheckFileExists=false;
			    dlg.InitialDirectory=frmMain.GetInstance().CurFolder;
			    dlg.Filter="UMD文件(*.UMD)|*.umd";
				if(dlg.ShowDialog()!=DialogResult.Cancel)
				{
					// Sets the file name before saving, so later plain saves write to the new
					// path.
					frmMain.GetInstance().ActiveContent.FileName=dlg.FileName;
					frmMain.GetInstance().ActiveContent.SaveFile();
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
