/*
 * Reformats every chapter of the active book. It first copies the editor text into the current
 * chapter, then splits each chapter into lines and optionally trims blanks and indents non-empty
 * lines with two ideographic spaces. It rejoins the lines with CRLF and reloads the editor so it
 * shows the result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MidaTor.Core.FileFormat.UMD;

namespace MidaTor
{
	/// <summary>
	/// 自动格式化当前书籍的所有章节
	/// </summary>
	public class frmFormat : System.Windows.Forms.Form
	{
		private static readonly char[] Blanks=new char[]{' ','\u3000','\t'};	//半角空格、全角空格、制表符
		private System.Windows.Forms.CheckBox chkTrim;
		private System.Windows.Forms.CheckBox chkIndent;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmFormat()
		{
			InitializeComponent();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			DocContent content=frmMain.GetInstance().ActiveContent;
			content.SaveTextBoxToChapter();
			for(int i=0;i<content.UMDFile.Chapters.Count;i++)
			{
				Chapter ch=content.UMDFile.Chapters[i];
				// CRLF is normalized to LF before splitting, so both line endings split the same
				// way, while a lone CR stays inside its line.
				string[] lines=ch.Content.Replace("\r\n","\n").Split('\n');
				for(int j=0;j<lines.Length;j++)
				{
					// With both options on, a line of two spaces, abc and a trailing tab becomes
					// two ideographic spaces plus abc. A blank-only line becomes empty when
					// trimming is on and stays unchanged when it is off.
					if(chkTrim.Checked)
						lines[j]=lines[j].Trim(Blanks);
					//非空行以两个全角空格开头
					if(chkIndent.Checked&&lines[j].Trim(Blanks).Length>0)
						lines[j]="\u3000\u3000"+lines[j].TrimStart(Blanks);
				}
				ch.Content=string.Join("\r\n",lines);
			}
			content.LoadChapterToTextBox();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			chkTrim = new CheckBox();
			chkIndent = new CheckBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			// 
			// chkTrim
			// 
			chkTrim.Checked = true;
			chkTrim.Location = new Point(16, 12);
			chkTrim.Size = new Size(260, 22);
			chkTrim.TabIndex = 0;
			chkTrim.Text = "去掉每行首尾的空格和制表符";
			// 
			// chkIndent
			// 
			chkIndent.Checked = true;
			chkIndent.Location = new Point(16, 40);
			chkIndent.Size = new Size(260, 22);
			chkIndent.TabIndex = 1;
			chkIndent.Text = "每段开头空两个全角空格";
			// 
			// btnOK
			// 
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(110, 76);
			btnOK.Size = new Size(80, 26);
			btnOK.TabIndex = 2;
			btnOK.Text = "确定(&O)";
			btnOK.Click += new EventHandler(btnOK_Click);
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(196, 76);
			btnCancel.Size = new Size(80, 26);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "取消(&C)";
			// 
			// frmFormat
			// 
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(290, 114);
			Controls.Add(chkTrim);
			Controls.Add(chkIndent);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "自动格式化";
			ResumeLayout(false);
		}
		#endregion
	}
}
