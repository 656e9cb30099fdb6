/*
 * Saves the active document as UMD, asking for a path first when its file name does not exist on
 * disk. If saving reports missing book properties, the property dialog is shown and the save is
 * retried once after OK.
 */
using MidaTor.AddinInterface;
using System.Windows.Forms;
using System.IO;
using UMD=MidaTor.Core.FileFormat.UMD;
using Core=MidaTor.Core;


namespace MidaTor.Commands
{
	public class SaveFileCommand : ICommand
	{
		#region ICommand Members
		public void Run()
		{
			try
			{
				Toolkit.SetCusorWait(true);
				string filename= frmMain.GetInstance().ActiveContent.FileName;
		        // With no file name yet, the book title becomes the name suggested in the dialog.
		        if (filename == null) filename = frmMain.GetInstance().ActiveContent.UMDFile.Title;
		        if (!File.Exists(filename))
		        {

					SaveFileDialog dlg=new SaveFileDialog();
			        dlg.AddExtension=true;
			        dlg.CheckFileExists=false;
			        dlg.InitialDirectory=frmMain.GetInstance().CurFolder;
			        dlg.FileName=filename;
			        dlg.Filter="UMD文件|*.umd";
					if(dlg.ShowDialog()!=DialogResult.Cancel)
					{
						filename=dlg.FileName;
						frmMain.GetInstance().ActiveContent.FileName=filename;
					}
					else
					{
						// The early return skips the reset below, so the cursor is restored here.
						Toolkit.SetCusorWait(false);
						return;
					}
		        }
		        try
		        {
			        frmMain.GetInstance().ActiveContent.SaveFile();
		        }
		        catch(UMD.NoPropertyElementException)
		        {
			        frmProperty frm=new frmProperty(frmMain.GetInstance().ActiveContent.UMDFile);
			        // Cancelling the properties ends the command without saving.
			        if (frm.ShowDialog() == DialogResult.OK)
				        frmMain.GetInstance().ActiveContent.SaveFile();
		        }
				Toolkit.SetCusorWait(false);
		    }
		    catch (System.Exception ex)
		    {
				Toolkit.SetCusorWait(false);
				Toolkit.ShowError(ex);
		    }
		}
		#endregion
	}
}
