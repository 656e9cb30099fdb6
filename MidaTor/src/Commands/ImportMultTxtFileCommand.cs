/*
 * Builds one new book from many text files. The property dialog fills in the book's details first.
 * Each chosen .txt file, sorted by CustomComparer, then becomes one chapter titled by its file
 * name and holding its whole text. The finished book is shown as a document in the main window,
 * and any exception resets the cursor and is reported.
 */
using System;
using MidaTor.AddinInterface;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using UMD=MidaTor.Core.FileFormat.UMD;
using Core=MidaTor.Core;

namespace MidaTor.Commands
{
	public class ImportMultTxtFileCommand:ICommand
	{
		#region ICommand Members
		public void Run()
		{
			try
			{
				UMD.UMDFileManager uFile=new UMD.UMDFileManager();
				frmProperty frm=new frmProperty(uFile);
				// Cancelling the properties stops the import before any file is picked.
				if(frm.ShowDialog()==DialogResult.Cancel)return;

				OpenFileDialog dlg=new OpenFileDialog();
				dlg.CheckFileExists=true;
				dlg.Multiselect=true;
				dlg.InitialDirectory=frmMain.GetInstance().CurFolder;
				dlg.Filter="文本文件|*.txt";
				if(dlg.ShowDialog()!=DialogResult.Cancel)
				{
					string[] filenames=dlg.FileNames;
					//排序
					Array.Sort(filenames,new CustomComparer());
					for(int i=0;i<filenames.Length;i++)
					{
						//自动分章
						string fname=filenames[i];
						FileInfo txtFile=new FileInfo(fname);
						// For a name ending in .txt this drops the four-character extension; e.g.
						// "第三章.txt" gives the chapter title "第三章".
						string chapheadstr=txtFile.Name.Substring(0,txtFile.Name.Length-4);
						
						// Decodes with the system's default ANSI code page.
						StreamReader txtReader=new StreamReader(fname,System.Text.Encoding.Default);
						string userorigintxt=txtReader.ReadToEnd();//读取原始信息
						txtReader.Close();

						UMD.Chapter umdTempChap=new UMD.Chapter(chapheadstr,userorigintxt);
						uFile.Chapters.Add(umdTempChap);
					}
				}
				
				// Also runs when the file dialog is cancelled, in which case the book opens with
				// no chapters.
				DocContent content=new DocContent(uFile);
				frmMain.GetInstance().ShowContent(content);	
			}
			catch(System.Exception ex)
			{
				Toolkit.SetCusorWait(false);
				Toolkit.ShowError(ex);
			}
		}
		#endregion
		
		#region 内部类
		/// <summary>
		/// Compares names after mapping the Chinese numerals one to nine to "1"–"9" and ten to "A".
		/// For example, "第九章" becomes "第9章" and "第十章" becomes "第A章", and digits sort before
		/// letters, so chapter nine comes first.
		/// </summary>
		internal class CustomComparer:System.Collections.IComparer 
		{ 
			public int Compare(object x, object y) 
			{ 
				string kx=ConvertNumber((string)x);
				string ky=ConvertNumber((string)y);
				return kx.CompareTo(ky); 
			} 

			private string ConvertNumber(string s)
			{
				s=s.Replace("一","1");
				s=s.Replace("二","2");
				s=s.Replace("三","3");
				s=s.Replace("四","4");
				s=s.Replace("五","5");
				s=s.Replace("六","6");
				s=s.Replace("七","7");
				s=s.Replace("八","8");
				s=s.Replace("九","9");
				s=s.Replace("十","A");
				return s;
			}
		} 
		#endregion
	}
}
