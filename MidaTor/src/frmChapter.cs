/*
 * Modal prompt for a chapter title. Callers set ChapterTitle before showing it and read it back
 * after OK; Enter and Escape map to OK and Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MidaTor
{
	/// <summary>
	/// 输入章节名称的对话框
	/// </summary>
	public class frmChapter : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmChapter()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 章节名称
		/// </summary>
		public string ChapterTitle
		{
			get{return txtTitle.Text;}
			set{txtTitle.Text=value;}
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			label1 = new Label();
			txtTitle = new TextBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			// 
			// label1
			// 
			label1.Location = new Point(12, 15);
			label1.Size = new Size(70, 20);
			label1.Text = "章节名称";
			// 
			// txtTitle
			// 
			txtTitle.Location = new Point(88, 12);
			txtTitle.Size = new Size(220, 20);
			txtTitle.TabIndex = 0;
			// 
			// btnOK
			// 
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(142, 48);
			btnOK.Size = new Size(80, 26);
			btnOK.TabIndex = 1;
			btnOK.Text = "确定(&O)";
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(228, 48);
			btnCancel.Size = new Size(80, 26);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "取消(&C)";
			// 
			// frmChapter
			// 
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(322, 86);
			Controls.Add(label1);
			Controls.Add(txtTitle);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "章节";
			ResumeLayout(false);
		}
		#endregion
	}
}
