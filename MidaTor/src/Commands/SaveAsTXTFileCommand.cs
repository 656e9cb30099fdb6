/*
 * Saves the active document as a text file in an encoding the user picks in the save dialog, then
 * offers to open the saved file. Errors, including having no open document, reset the cursor and
 * are shown to the user.
 */
using MidaTor.AddinInterface;
using System.Windows.Forms;
using System.Text;
using UMD=MidaTor.Core.FileFormat.UMD;
using Core=MidaTor.Core;
using System.Diagnostics;
using System;


namespace MidaTor.Commands
{
	public class SaveAsTXTFileCommand : ICommand
	{
		#region ICommand Members
		public void Run()
		{
			try
			{
				Toolkit.SetCusorWait(true);
				SaveFileDialogWithEncoding dlg=new SaveFileDialogWithEncoding();
			    dlg.DefaultExt=".txt";
			    // Unicode is preselected; whatever the user ends on is read back after the dialog.
			    dlg.EncodingType=EncodingType.Unicode;
			    string fn="";
			    dlg.Filter="U文本文件(*.txt)|*.txt";
				if(dlg.ShowDialog()!=DialogResult.Cancel)
				{
					fn=dlg.FileName;
					// Stays the default code page if the chosen type matches none of the four
					// checks below.
					Encoding e=System.Text.Encoding.Default;
					// Ansi is the system default code page, so Chinese text is written as itself.
					if(dlg.EncodingType==EncodingType.Ansi)e=Encoding.Default;
					if(dlg.EncodingType==EncodingType.Unicode)e=System.Text.Encoding.Unicode;
					if(dlg.EncodingType==EncodingType.BigEndianUnicode)e=System.Text.Encoding.BigEndianUnicode;
					if(dlg.EncodingType==EncodingType.UTF8)e=Encoding.UTF8;
					// ActiveContent throws when no document is open, which lands in the catch
					// below.
					frmMain.GetInstance().ActiveContent.SaveAsFile(fn,e);
			        if (MessageBox.Show("文件保存完毕，现在打开吗？","提示",MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			            Process.Start(fn);						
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
