/*
 * A modal form that pairs a file name box with an encoding list. Its Browse button opens a
 * standard SaveFileDialog seeded from DefaultExt, Filter, the main form's current folder and the
 * typed name, then writes the chosen path back into the box. Callers read FileName and
 * EncodingType after the form closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MidaTor
{
	/// <summary>
	/// 可以选择编码的保存文件对话框（SaveFileDialog是密封类，不能继承，所以用它选文件名）
	/// </summary>
	public class SaveFileDialogWithEncoding : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtFileName;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbEncoding;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private string _defaultExt="";
		private string _filter="";

		public SaveFileDialogWithEncoding()
		{
			InitializeComponent();
			// The list entries follow the EncodingType order, so index and enum value convert
			// directly. Unicode is preselected.
			cmbEncoding.SelectedIndex=(int)EncodingType.Unicode;
		}

		/// <summary>
		/// 默认扩展名
		/// </summary>
		public string DefaultExt
		{
			get{return _defaultExt;}
			set{_defaultExt=value;}
		}

		/// <summary>
		/// 文件类型过滤器
		/// </summary>
		public string Filter
		{
			get{return _filter;}
			set{_filter=value;}
		}

		/// <summary>
		/// 文件名
		/// </summary>
		public string FileName
		{
			get{return txtFileName.Text;}
			set{txtFileName.Text=value;}
		}

		/// <summary>
		/// 编码，显示前设置的是默认选择，关闭后是用户的选择
		/// </summary>
		public EncodingType EncodingType
		{
			// Reordering either the combo items or the enum members silently changes what a
			// selection means.
			get{return (EncodingType)cmbEncoding.SelectedIndex;}
			set{cmbEncoding.SelectedIndex=(int)value;}
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dlg=new SaveFileDialog();
			dlg.AddExtension=true;
			dlg.DefaultExt=_defaultExt;
			dlg.Filter=_filter;
			dlg.InitialDirectory=frmMain.GetInstance().CurFolder;
			dlg.FileName=txtFileName.Text;
			// Cancelling the browse dialog leaves the typed name unchanged.
			if(dlg.ShowDialog()==DialogResult.OK)
				txtFileName.Text=dlg.FileName;
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			label1 = new Label();
			txtFileName = new TextBox();
			btnBrowse = new Button();
			label2 = new Label();
			cmbEncoding = new ComboBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			// 
			// label1
			// 
			label1.Location = new Point(12, 15);
			label1.Size = new Size(60, 20);
			label1.Text = "文件名";
			// 
			// txtFileName
			// 
			txtFileName.Location = new Point(78, 12);
			txtFileName.Size = new Size(250, 20);
			txtFileName.TabIndex = 0;
			// 
			// btnBrowse
			// 
			btnBrowse.Location = new Point(334, 10);
			btnBrowse.Size = new Size(70, 24);
			btnBrowse.TabIndex = 1;
			btnBrowse.Text = "浏览(&B)...";
			btnBrowse.Click += new EventHandler(btnBrowse_Click);
			// 
			// label2
			// 
			label2.Location = new Point(12, 47);
			label2.Size = new Size(60, 20);
			label2.Text = "编码";
			// 
			// cmbEncoding
			// 
			cmbEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbEncoding.Items.AddRange(new object[] {
			"ANSI",
			"Unicode",
			"Unicode big endian",
			"UTF-8"});
			cmbEncoding.Location = new Point(78, 44);
			cmbEncoding.Size = new Size(250, 21);
			cmbEncoding.TabIndex = 2;
			// 
			// btnOK
			// 
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(238, 80);
			btnOK.Size = new Size(80, 26);
			btnOK.TabIndex = 3;
			btnOK.Text = "保存(&S)";
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(324, 80);
			btnCancel.Size = new Size(80, 26);
			btnCancel.TabIndex = 4;
			btnCancel.Text = "取消(&C)";
			// 
			// SaveFileDialogWithEncoding
			// 
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(416, 118);
			Controls.Add(label1);
			Controls.Add(txtFileName);
			Controls.Add(btnBrowse);
			Controls.Add(label2);
			Controls.Add(cmbEncoding);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "导出为文本文件";
			ResumeLayout(false);
		}
		#endregion
	}
}
