/*
 * Plain text editor window. LoadTxtFile reads a whole file into the box with the system default
 * encoding and remembers its path. Saving writes the box back to that same path with the same
 * encoding, overwriting the file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace MidaTor
{
	/// <summary>
	/// 文本文件编辑器
	/// </summary>
	public class frmEditFile : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnClose;
		private string fileName;

		public frmEditFile()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 用系统默认编码读入文本文件
		/// </summary>
		public void LoadTxtFile(string path)
		{
			StreamReader reader=new StreamReader(path,Encoding.Default);
			textBox1.Text=reader.ReadToEnd();
			reader.Close();
			fileName=path;
			Text=path;
		}

		/// <summary>
		/// 用同样的编码写回原文件
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				// If LoadTxtFile was never called, no path is set, and the resulting error is
				// shown in a message box instead of being thrown.
				StreamWriter writer=new StreamWriter(fileName,false,Encoding.Default);
				writer.Write(textBox1.Text);
				writer.Close();
			}
			catch(Exception ex)
			{
				Toolkit.ShowError(ex);
			}
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			textBox1 = new TextBox();
			panel1 = new Panel();
			btnSave = new Button();
			btnClose = new Button();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// textBox1
			// 
			textBox1.Dock = DockStyle.Fill;
			textBox1.Multiline = true;
			textBox1.MaxLength = 0;
			textBox1.ScrollBars = ScrollBars.Both;
			textBox1.TabIndex = 0;
			// 
			// panel1
			// 
			panel1.Controls.Add(btnSave);
			panel1.Controls.Add(btnClose);
			panel1.Dock = DockStyle.Bottom;
			panel1.Height = 40;
			// 
			// btnSave
			// 
			btnSave.Location = new Point(8, 7);
			btnSave.Size = new Size(80, 26);
			btnSave.TabIndex = 1;
			btnSave.Text = "保存(&S)";
			btnSave.Click += new EventHandler(btnSave_Click);
			// 
			// btnClose
			// 
			btnClose.DialogResult = DialogResult.Cancel;
			btnClose.Location = new Point(96, 7);
			btnClose.Size = new Size(80, 26);
			btnClose.TabIndex = 2;
			btnClose.Text = "关闭(&C)";
			// 
			// frmEditFile
			// 
			CancelButton = btnClose;
			ClientSize = new Size(640, 480);
			Controls.Add(textBox1);
			Controls.Add(panel1);
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			panel1.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion
	}
}
