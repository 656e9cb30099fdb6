/*
 * Modal dialog that edits the metadata and cover image of a UMD book. The book constructor copies
 * the book's fields into the controls. OK first redraws the cover preview, then writes each field
 * and the preview image back into the same object; Cancel writes nothing. The cover comes from a
 * file chosen with btnSelect when there is one, otherwise from the book's own cover, otherwise
 * from the built-in resource. While the check box is ticked, the title is drawn on the cover, and
 * the drawing is redone after each change to the title box.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using MidaTor.Core.FileFormat.UMD;
using MidaTor.Resources;
using System.Drawing.Drawing2D;

namespace MidaTor
{
    public class frmProperty : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAuthor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker datePublish;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbGender;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtVendor;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private string imageFileName;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.CheckBox checkBox1;

        /// <summary>
        /// Only the book constructor sets this field; BuildImage and btnOK_Click read it.
        /// </summary>
        private UMDFileManager UMDFile = null;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;

        public frmProperty()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();

            pictureBox1.Image = MidaTor.Resources.MyResourceManager.GetInstance().GetImageResource("Cover");
        }
        public frmProperty(UMDFileManager umdFile)
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
            // Assigned before the title box is filled, because setting that text raises
            // TextChanged, whose BuildImage call reads this field.
            UMDFile = umdFile;
            txtAuthor.Text = UMDFile.Author;
            txtTitle.Text = UMDFile.Title;
            txtVendor.Text = UMDFile.Publisher;
            cmbGender.Text = UMDFile.Gender;
            datePublish.Value = UMDFile.PublishDate;
            if (umdFile.Cover != null)
                pictureBox1.Image = UMDFile.Cover;
            else
                pictureBox1.Image = MidaTor.Resources.MyResourceManager.GetInstance().GetImageResource("Cover");
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            pictureBox1 = new PictureBox();
            groupBox2 = new GroupBox();
            txtVendor = new TextBox();
            label5 = new Label();
            cmbGender = new ComboBox();
            label4 = new Label();
            datePublish = new DateTimePicker();
            label3 = new Label();
            txtAuthor = new TextBox();
            label2 = new Label();
            txtTitle = new TextBox();
            label1 = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            btnSelect = new Button();
            checkBox1 = new CheckBox();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(pictureBox1);
            groupBox1.Location = new Point(7, 30);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(253, 347);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "封面";
            // 
            // pictureBox1
            // 
            pictureBox1.Location = new Point(7, 16);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(240, 320);
            pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(txtVendor);
            groupBox2.Controls.Add(label5);
            groupBox2.Controls.Add(cmbGender);
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(datePublish);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(txtAuthor);
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(txtTitle);
            groupBox2.Controls.Add(label1);
            groupBox2.Location = new Point(279, 33);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(254, 347);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "信息";
            // 
            // txtVendor
            // 
            txtVendor.Location = new Point(101, 163);
            txtVendor.Name = "txtVendor";
            txtVendor.Size = new Size(140, 20);
            txtVendor.TabIndex = 9;
            // 
            // label5
            // 
            label5.Location = new Point(13, 171);
            label5.Name = "label5";
            label5.Size = new Size(82, 22);
            label5.TabIndex = 8;
            label5.Text = "出版发行";
            // 
            // cmbGender
            // 
            cmbGender.Items.AddRange(new object[] {
            "玄幻小说",
            "现代文学",
            "古代文学",
            "外国文学",
            "武侠小说",
            "言情小说",
            "网络文学",
            "管理学",
            "技术书籍",
            "散文随笔",
            "其它"});
            cmbGender.Location = new Point(101, 119);
            cmbGender.Name = "cmbGender";
            cmbGender.Size = new Size(140, 21);
            cmbGender.TabIndex = 7;
            cmbGender.Text = "玄幻小说";
            // 
            // label4
            // 
            label4.Location = new Point(13, 126);
            label4.Name = "label4";
            label4.Size = new Size(82, 23);
            label4.TabIndex = 6;
            label4.Text = "作品类型";
            // 
            // datePublish
            // 
            datePublish.Location = new Point(101, 82);
            datePublish.Name = "datePublish";
            datePublish.Size = new Size(140, 20);
            datePublish.TabIndex = 5;
            // 
            // label3
            // 
            label3.Location = new Point(13, 89);
            label3.Name = "label3";
            label3.Size = new Size(82, 13);
            label3.TabIndex = 4;
            label3.Text = "出版日期";
            // 
            // txtAuthor
            // 
            txtAuthor.Location = new Point(101, 52);
            txtAuthor.Name = "txtAuthor";
            txtAuthor.Size = new Size(140, 20);
            txtAuthor.TabIndex = 3;
            txtAuthor.Text = "佚名";
            // 
            // label2
            // 
            label2.Location = new Point(13, 52);
            label2.Name = "label2";
            label2.Size = new Size(58, 22);
            label2.TabIndex = 2;
            label2.Text = "作者";
            // 
            // txtTitle
            // 
            txtTitle.Location = new Point(101, 22);
            txtTitle.Name = "txtTitle";
            txtTitle.Size = new Size(140, 20);
            txtTitle.TabIndex = 1;
            txtTitle.TextChanged += new EventHandler(txtTitle_TextChanged);
            // 
            // label1
            // 
            label1.Location = new Point(13, 22);
            label1.Name = "label1";
            label1.Size = new Size(65, 30);
            label1.TabIndex = 0;
            label1.Text = "书名";
            // 
            // btnOK
            // 
            btnOK.Location = new Point(312, 386);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(81, 30);
            btnOK.TabIndex = 2;
            btnOK.Text = "确定(&O)";
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(422, 386);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(85, 30);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "取消(&C)";
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnSelect
            // 
            btnSelect.Location = new Point(24, 386);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new Size(73, 30);
            btnSelect.TabIndex = 4;
            btnSelect.Text = "选择封面";
            btnSelect.Click += new EventHandler(btnSelect_Click);
            // 
            // checkBox1
            // 
            checkBox1.Checked = true;
            checkBox1.CheckState = CheckState.Checked;
            checkBox1.Location = new Point(143, 391);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(117, 22);
            checkBox1.TabIndex = 5;
            checkBox1.Text = "封面上叠加书名";
            // 
            // frmProperty
            // 
            AcceptButton = btnOK;
            AutoScaleBaseSize = new Size(5, 13);
            CancelButton = btnCancel;
            ClientSize = new Size(553, 440);
            Controls.Add(checkBox1);
            Controls.Add(btnSelect);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmProperty";
            StartPosition = FormStartPosition.CenterParent;
            Text = "文件属性";
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);

        }
        #endregion

        private void btnSelect_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "图像文件(*.bmp;*.jpg;*.gif)|*.bmp;*.jpg;*.gif";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The image is copied so the file is closed once the using block ends. The preview
                // is then sized 176 by 208, the width BuildImage centres the title against.
                using (Image img = System.Drawing.Image.FromFile(dlg.FileName))
                    pictureBox1.Image = new Bitmap(img);
                // Remembered so that BuildImage reloads the cover from this file instead of using
                // the book's cover.
                imageFileName = dlg.FileName;
                pictureBox1.Width = 176;
                pictureBox1.Height = 208;
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            //重叠图片
            BuildImage();

            // The preview was composed just before, so the cover stored below carries the title
            // when the box is ticked.
            UMDFile.Author = txtAuthor.Text;
            UMDFile.Title = txtTitle.Text;
            UMDFile.Publisher = txtVendor.Text;
            UMDFile.Gender = cmbGender.Text;
            UMDFile.PublishDate = datePublish.Value;
            UMDFile.Cover = pictureBox1.Image;
            Close();
            DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Draws the title onto a fresh copy of the cover on every call, so repeated calls (one per
        /// keystroke in the title box) never stack text. When the check box is cleared, only the
        /// fresh copy is shown.
        /// </summary>
        private void BuildImage()
        {
            // Each call restarts from an unmarked source image, cloned here so drawing never
            // touches the book's cover or the shared resource.
            if (imageFileName==null)
            {
                if (UMDFile.Cover != null)
                    pictureBox1.Image = UMDFile.Cover.Clone() as Image;
                else
                    pictureBox1.Image = MidaTor.Resources.MyResourceManager.GetInstance().GetImageResource("Cover").Clone() as Image;
            }
            else
            {
                // A copy in a drawable pixel format; a GIF file loads indexed. The file is closed.
                using (Image img = System.Drawing.Image.FromFile(imageFileName))
                    pictureBox1.Image = new Bitmap(img);
            }
            if (!checkBox1.Checked)
                return;
            Graphics g = Graphics.FromImage(pictureBox1.Image);
            //将书名分行
            string s="";
            ArrayList line = new ArrayList();
            Font font = new Font("黑体", 16);
            int i;
            // Characters are appended one at a time. When the measured width passes 150 pixels,
            // the text without the last character becomes a line and the next line starts with
            // that character. Example: if "ABCDEFG" first exceeds 150 at G, "ABCDEF" becomes a
            // line and s restarts as "G".
            for (i=0;i<txtTitle.Text.Length;i++)
            {
                s +=txtTitle.Text.Substring(i,1);
                  if ((int)g.MeasureString(s,font).Width > 150)//宽度超过150则换行
                  {
                      line.Add(s.Substring(0,s.Length-1));
                      s = txtTitle.Text.Substring(i,1);
                  }
            }
            // The remainder is always added, so an empty title gives one empty line and draws
            // nothing visible.
            line.Add(s);    //添加剩余部分
            for (i=0;i<line.Count;i++)
            {
                // Each line is centred across a 176-pixel width and placed font.Height + 3 pixels
                // below the one before, starting at y = 30. With a font height of 22, the lines
                // start at 30, 55 and 80.
                g.DrawString((string)line[i],font,Brushes.White,(176-g.MeasureString((string)line[i],font).Width)/2f,30+(font.Height+3)*i);
            }
            g.Dispose();
            font.Dispose();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Redraws the preview on every change to the title box.
        /// </summary>
        private void txtTitle_TextChanged(object sender, System.EventArgs e)
        {
            BuildImage();
        }
    }
}
