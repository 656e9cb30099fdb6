/*
 * Shows the main form's caption as the program name and the executing assembly's version number.
 * OK and Escape both close the form.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MidaTor
{
	/// <summary>
	/// 关于
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Button btnOK;

		public frmAbout()
		{
			InitializeComponent();
			lblName.Text=frmMain.GetInstance().Text;
			lblVersion.Text="版本 "+Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			lblName = new Label();
			lblVersion = new Label();
			btnOK = new Button();
			SuspendLayout();
			// 
			// lblName
			// 
			lblName.Font = new Font(Font.FontFamily, 14F, FontStyle.Bold);
			lblName.Location = new Point(16, 16);
			lblName.Size = new Size(240, 28);
			// 
			// lblVersion
			// 
			lblVersion.Location = new Point(16, 52);
			lblVersion.Size = new Size(240, 20);
			// 
			// btnOK
			// 
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(176, 84);
			btnOK.Size = new Size(80, 26);
			btnOK.TabIndex = 0;
			btnOK.Text = "确定(&O)";
			// 
			// frmAbout
			// 
			AcceptButton = btnOK;
			CancelButton = btnOK;
			ClientSize = new Size(272, 122);
			Controls.Add(lblName);
			Controls.Add(lblVersion);
			Controls.Add(btnOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "关于";
			ResumeLayout(false);
		}
		#endregion
	}
}
