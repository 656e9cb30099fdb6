/*
 * Dockable panel listing the .umd and .txt files in the main form's current folder.
 * Double-clicking a file opens it through the main form, and the folder button changes the shared
 * current folder and refills the list.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MidaTor
{
	/// <summary>
	/// 工作目录：列出当前工作目录中的UMD和文本文件，双击打开
	/// </summary>
	public class frmWorkFolder : DockContent
	{
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.Button btnFolder;

		public frmWorkFolder()
		{
			InitializeComponent();
			// The list is filled in the constructor, so the main form must already have a valid
			// current folder when this panel is created.
			LoadFiles();
		}

		/// <summary>
		/// 列出工作目录中的文件
		/// </summary>
		private void LoadFiles()
		{
			string folder=frmMain.GetInstance().CurFolder;
			lblFolder.Text=folder;
			listBox1.Items.Clear();
			foreach(string file in Directory.GetFiles(folder))
			{
				// Upper-casing makes the match case-insensitive, so .Umd and .TXT both match.
				// Subfolders are not searched.
				string ext=Path.GetExtension(file).ToUpper();
				// Only bare file names are listed, so opening rebuilds the full path from
				// CurFolder. The two stay in step because choosing a new folder refills the list
				// at once.
				if(ext==".UMD"||ext==".TXT")
					listBox1.Items.Add(Path.GetFileName(file));
			}
		}

		private void listBox1_DoubleClick(object sender, System.EventArgs e)
		{
			if(listBox1.SelectedIndex>=0)
				frmMain.GetInstance().OpenFiles(new string[]{Path.Combine(frmMain.GetInstance().CurFolder,(string)listBox1.SelectedItem)});
		}

		private void btnFolder_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg=new FolderBrowserDialog();
			dlg.SelectedPath=frmMain.GetInstance().CurFolder;
			if(dlg.ShowDialog()==DialogResult.OK)
			{
				frmMain.GetInstance().CurFolder=dlg.SelectedPath;
				LoadFiles();
			}
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			listBox1 = new ListBox();
			panel1 = new Panel();
			lblFolder = new Label();
			btnFolder = new Button();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// listBox1
			// 
			listBox1.Dock = DockStyle.Fill;
			listBox1.MultiColumn = true;
			listBox1.ColumnWidth = 200;
			listBox1.DoubleClick += new EventHandler(listBox1_DoubleClick);
			// 
			// panel1
			// 
			panel1.Controls.Add(lblFolder);
			panel1.Controls.Add(btnFolder);
			panel1.Dock = DockStyle.Top;
			panel1.Height = 28;
			// 
			// lblFolder
			// 
			lblFolder.Dock = DockStyle.Fill;
			lblFolder.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// btnFolder
			// 
			btnFolder.Dock = DockStyle.Right;
			btnFolder.Width = 100;
			btnFolder.Text = "选择目录(&D)...";
			btnFolder.Click += new EventHandler(btnFolder_Click);
			// 
			// frmWorkFolder
			// 
			ClientSize = new Size(600, 160);
			Controls.Add(listBox1);
			Controls.Add(panel1);
			Text = "工作目录";
			panel1.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion
	}
}
