/*
 * A docked document window for one UMD book, with a chapter list and toolbar on the left and a
 * rich text box showing one chapter's text. The text box holds only the chapter at index
 * curChapter. Its text is copied back into the book when the selection changes, on save, and when
 * SaveTextBoxToChapter is called, so outside code that reads the chapters must call that method
 * first. The toolbar handlers keep listBox1.Items and umdFile.Chapters in the same order, index
 * for index, because both are addressed through curChapter. A window is built for a new book, an
 * already loaded book, or a file path.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.IO;
using System.Text;
using MidaTor.Core.FileFormat.UMD;
using MidaTor.Core.Addin;
using MidaTor.Resources;
using MidaTor.AddinInterface;

namespace MidaTor
{
    /// <summary>
    /// 主文本框类
    /// </summary>
    public class DocContent : DockContent
    {
        /// <summary>
        /// Shared by all windows and used to number the titles of new books, so the first is "新文件1"
        /// and the next "新文件2".
        /// </summary>
        private static int index = 1;
        private string curFileName;
        private UMDFileManager umdFile;
        private Panel panel1;
        private Splitter splitter1;
        private RichTextBox textBox1;
        private ListBox listBox1;
        private ToolBar bar;
        /// <summary>
        /// Index of the chapter whose text is in the text box, or -1 once no chapter is shown. It
        /// starts at 0 even for an empty book, which is why SaveTextBoxToChapter and
        /// LoadChapterToTextBox also check the chapter count.
        /// </summary>
        private int curChapter = 0;
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get
            {
                return curFileName;
            }
            set
            {
                curFileName = value;
                // Setting the path also retitles the tab with the bare file name.
                this.Text = GetFileName(curFileName);
            }
            
        }
        /// <summary>
        /// 文本框
        /// </summary>
        public RichTextBox ContentTextBox
        {
            get {return textBox1; }
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void Initialize()
        {
            listBox1=new ListBox();
            panel1= new Panel();
            splitter1 = new Splitter();
            textBox1=new RichTextBox();
            bar = new ToolBar();
            // Layout is suspended while the controls are built and docked, then resumed once at
            // the end.
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // listBox1
            // 
            
            listBox1.Dock = DockStyle.Fill;
            //
            //bar
            //
            bar.ImageList = ImageListManager.GetInstance().BarImageList;
            // Each button's Tag is the key that bar_ButtonClick switches on, so a tag changed here
            // must be changed there as well.
            ToolBarButton add = new ToolBarButton();
            add.ImageIndex = ImageListManager.GetInstance().GetImageIndex("AddIcon");
            add.Tag = "Add";
            bar.Buttons.Add(add);
            add.ToolTipText = "添加章节";
            ToolBarButton del = new ToolBarButton();
            del.ImageIndex = ImageListManager.GetInstance().GetImageIndex("DelIcon");
            del.Tag = "Del";
            bar.Buttons.Add(del);
            del.ToolTipText = "删除章节";
            ToolBarButton mod = new ToolBarButton();
            mod.ImageIndex = ImageListManager.GetInstance().GetImageIndex("ModifyIcon");
            mod.Tag = "Modify";
            bar.Buttons.Add(mod);
            mod.ToolTipText = "修改章节名称";
            bar.Dock = DockStyle.Top;

            ToolBarButton insert = new ToolBarButton();
            insert.ImageIndex = ImageListManager.GetInstance().GetImageIndex("InsertIcon");
            insert.Tag = "Insert";
            bar.Buttons.Add(insert);
            insert.ToolTipText = "插入章节";
            bar.Dock = DockStyle.Top;
            bar.ButtonClick += new ToolBarButtonClickEventHandler(bar_ButtonClick);

            //
            // panel1
            //
            panel1.Controls.Add(bar);
            panel1.Controls.Add(listBox1);
            panel1.Dock = DockStyle.Left;
            // 
            // textBox1
            // 
            
            textBox1.Dock = DockStyle.Fill;
            textBox1.AllowDrop = true;
            textBox1.ScrollBars = RichTextBoxScrollBars.Both;
            // Stays disabled until a chapter is selected, since until then there is no chapter to
            // hold typed text.
            textBox1.Enabled = false;
            // Drops on the text box go to the main form's handlers, so dropping a file here acts
            // like dropping it on the main window.
            textBox1.DragDrop += new DragEventHandler(textBox1_DragDrop);
            textBox1.DragEnter += new DragEventHandler(textBox1_DragEnter);
            SetContextMenu(textBox1);

            // 
            // DocContent
            // 
            Controls.Add(textBox1);
            // Inside the panel, the toolbar sent to the back is docked first along the top, and
            // the list box brought to the front fills what remains below it.
            bar.SendToBack();
            listBox1.BringToFront();
            Controls.Add(splitter1);
            Controls.Add(panel1);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void textBox1_DragEnter(object sender, DragEventArgs e)
        {
            frmMain.GetInstance().frmMain_DragEnter(sender, e);
        }

        private void textBox1_DragDrop(object sender, DragEventArgs e)
        {
            frmMain.GetInstance().frmMain_DragDrop(sender, e);
        }
        /// <summary>
        /// 生成文本框的右键菜单
        /// </summary>
        /// <param name="c"></param>
        private void SetContextMenu(Control c)
        {
            // Each entry is expected to be an array of MenuCommandInfo; other entries and empty
            // arrays are skipped. All items are added to one flat menu in the order received.
            ArrayList items = AddinManager.GetInstance().GetMenus("ContentPopMenu");
            ContextMenu menu = new ContextMenu();
            for (int i = 0; i < items.Count; i++)
            {
                MenuCommandInfo[] info = items[i] as MenuCommandInfo[];
                if ((info == null) || (info.Length < 1))
                    continue;
                for (int j = 0; j < info.Length; j++)
                {
                    menu.MenuItems.Add(frmMain.GetInstance().BuildMenu(info[j]));
                }
            }
            c.ContextMenu = menu;
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        public void SaveFile()
        {
            // An empty book is refused with an exception instead of being written.
            if (umdFile.Chapters.Count < 1)
                throw new Exception("书籍没有任何内容！");
            // The text box is copied into the current chapter first, so unsaved edits reach the
            // file.
            umdFile.Chapters[curChapter].Content = textBox1.Text;
            umdFile.WriteFile(curFileName);
        }
        /// <summary>
        /// 输出文件
        /// </summary>
        /// <param name="txtFileName"></param>
        /// <param name="encode"></param>
        public void SaveAsFile(string txtFileName,Encoding encode)
        {
            // Flushes the text box first, so the exported text includes edits not yet written to
            // the current chapter.
            SaveTextBoxToChapter();
            umdFile.SaveAsTxtFile(txtFileName,encode);
        }
        /// <summary>
        /// 读取文件
        /// </summary>
        /// <returns></returns>
        private bool OpenFile()
        {
            //实例化umd文件管理器
            umdFile=new UMDFileManager();
            //调用文件管理器的打开文件方法
            if(File.Exists(curFileName))
                umdFile.Read(curFileName);
            return true;
        }

        public UMDFileManager UMDFile
        {
            get {return umdFile;}
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        public DocContent()
        {
            //初始化控件
            Initialize();
            // New books get a numbered placeholder title, and the shared counter moves on for the
            // next window.
            this.Text = "新文件" + index.ToString();
            index++;
            // Starts with an empty book; curChapter stays 0 although no chapter exists yet.
            umdFile=new UMDFileManager();
            listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);
        }
        /// <summary>
        /// Copies the text box into the current chapter. It does nothing for an empty book or when
        /// no chapter is shown. Code that reads or rewrites Chapters from outside calls it first.
        /// </summary>
        public void SaveTextBoxToChapter()
        {
            if ((curChapter >= 0)&&(umdFile.Chapters.Count>0))
                umdFile.Chapters[curChapter].Content = textBox1.Text;
        }
        /// <summary>
        /// The reverse of SaveTextBoxToChapter, used after chapter content has been changed outside
        /// the text box.
        /// </summary>
        public void LoadChapterToTextBox()
        {
            if ((curChapter >= 0) && (umdFile.Chapters.Count > 0))
            textBox1.Text = umdFile.Chapters[curChapter].Content;
        }
        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DocContent
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(659, 459);
            this.Name = "DocContent";
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// 获取不含路径和扩展名的文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string GetFileName(string fileName)
        {
            // Example: "C:\books\a.umd" gives "a". A name with no dot after the last separator is
            // kept whole.
            int pos1 = fileName.LastIndexOf(Path.DirectorySeparatorChar);
            // Example: "a.umd" with no directory gives pos1 = -1 and pos2 = 1, so "a". For
            // "C:\b.v2\a", the only dot lies before the last separator, so pos2 becomes the length
            // and "a" is returned.
            int pos2 = fileName.LastIndexOf(".");
            if (pos2 <= pos1) pos2 = fileName.Length;
            return fileName.Substring(pos1 + 1, pos2 - pos1 - 1);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="umd"></param>
        public DocContent(UMDFileManager umd)
        {
            //初始化控件
            Initialize();
            // The tab title comes from the book; curFileName is not set on this path.
            this.Text=umd.Title;
            umdFile = umd;
            for(int i=0;i<umdFile.Chapters.Count;i++)
            {
                // The Chapter objects themselves are the list items, so the list and the book
                // share each object and the list shows each item's ToString text.
                listBox1.Items.Add(umdFile.Chapters[i]);
            }
            if (umdFile.Chapters.Count > 0)
            {
                // Setting SelectedIndex here does not reach listBox1_SelectedIndexChanged, which
                // is registered only afterwards.
                listBox1.SelectedIndex = 0;
                textBox1.Enabled = true;
                curChapter = 0;
                textBox1.Text = umdFile.Chapters[listBox1.SelectedIndex].Content;
            }
            // Registering last matters. If the handler ran for the first selection, it would copy
            // the still empty text box into chapter 0, since curChapter starts at 0, and wipe that
            // chapter before loading it.
            listBox1.SelectedIndexChanged+=new EventHandler(listBox1_SelectedIndexChanged);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filename"></param>
        public DocContent(string filename)
        {
            // Set before Initialize and OpenFile, because OpenFile reads the path from this field.
            curFileName =filename;
            //初始化控件
            Initialize();
            this.Text=GetFileName(filename);

            if(!OpenFile())
            {
                
                MessageBox.Show("此文件可能是未授权的文件，目前已经修改为授权，保存后可以用手机正常阅读。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            //循环添加章节到列表
            for(int i=0;i<umdFile.Chapters.Count;i++)
            {
                listBox1.Items.Add(umdFile.Chapters[i]);
            }
            // As in the other constructor, the first chapter is shown before the handler is
            // registered, so the empty text box does not overwrite its text.
            if (umdFile.Chapters.Count > 0)
            {
                //选择第一章节
                listBox1.SelectedIndex = 0;
                textBox1.Enabled = true;
                curChapter = 0;
                //显示第一章节的内容
                textBox1.Text = umdFile.Chapters[listBox1.SelectedIndex].Content;
            }
            //注册章节选择改变事件
            listBox1.SelectedIndexChanged+=new EventHandler(listBox1_SelectedIndexChanged);
        }
        /// <summary>
        /// 处理章节选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            textBox1.Enabled = (listBox1.SelectedIndex >= 0);//没有选择章节时文本框不可用
            Cursor ce = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // At this point the text box still holds the previously shown chapter, and curChapter
            // still points at it, so that chapter is saved before the new one is loaded. Example:
            // with chapter 2 shown and chapter 5 picked, the text goes into chapter 2, chapter 5
            // is loaded, and curChapter becomes 5.
            if (curChapter >= 0)
                umdFile.Chapters[curChapter].Content = textBox1.Text;
            if (listBox1.SelectedIndex >= 0)
            {
                //改变文本框的内容
                textBox1.Text = umdFile.Chapters[listBox1.SelectedIndex].Content;
                //如果选择了章节，设置文本框是可用
                textBox1.Enabled = true;
            }
            else
            {
                textBox1.Enabled = false;
            }
            // Updated last, because the save above needs the old index. A cleared selection gives
            // -1, so the next selection skips the save.
            curChapter = listBox1.SelectedIndex;
            Cursor.Current = ce;
        }
        /// <summary>
        /// 显示属性对话框
        /// </summary>
        public void ShowProperty()
        {
            // The dialog receives this window's book and writes any accepted changes into it
            // directly.
            frmProperty frm=new frmProperty(umdFile);
            frm.ShowDialog();
        }

        private void bar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            switch (e.Button.Tag.ToString())
            {
                case "Add":
                    {
                        frmChapter frm = new frmChapter();
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            // The new chapter starts with empty text and is appended to the book
                            // and to the list at the same index.
                            Chapter ch = new Chapter(frm.ChapterTitle, "");
                            umdFile.Chapters.Add(ch);
                            listBox1.Items.Add(ch);
                            // Selecting fires the handler, which saves the text box into the
                            // previously shown chapter and loads the new, empty one. The chapter
                            // must already be in umdFile.Chapters for that lookup to succeed.
                            listBox1.SelectedIndex = listBox1.Items.Count-1;
                            curChapter = listBox1.Items.Count-1;
                            textBox1.Text = "";
                            textBox1.Focus();
                            textBox1.Enabled = true;
                        }
                    }
                    break;
                case "Del":
                    {
                        if (listBox1.SelectedItems.Count < 1)
                            return;
                        // Removes the item at curChapter from the list box, and the chapter at the
                        // same index from the book. Afterwards the chapter before the deleted
                        // one is shown. If the first chapter was deleted, the new first chapter is
                        // shown. If none remain, the text box is cleared and disabled.
                        int index = -1;
                        for (int i = 0; i < listBox1.SelectedItems.Count; i++)
                        {
                            Chapter ch = listBox1.SelectedItems[i] as Chapter;
                            if (ch == null)
                                return;
                            // Each pass removes the entry at curChapter from both collections so
                            // they stay aligned, and index records the removed position.
                            index = curChapter;
                            listBox1.Items.RemoveAt(curChapter);
                            umdFile.Chapters.RemoveAt(index);
                        }
                        // Steps back to the chapter before the deleted one. Example: with chapters
                        // A, B and C, deleting B at 1 gives index 0, so A is shown. Deleting A at
                        // 0 gives index -1, so the new first chapter, B, is shown at 0.
                        index--;
                        if (index < 0)
                        {
                            if (umdFile.Chapters.Count > 0)
                            {
                                // curChapter and the text are set before SelectedIndex. The
                                // handler fired by the selection then saves this chapter's own
                                // text back into it, instead of putting the deleted chapter's text
                                // into a neighbour.
                                curChapter = index+1;
                                textBox1.Text = umdFile.Chapters[index+1].Content;
                                listBox1.SelectedIndex = index+1;
                                textBox1.Enabled = true;
                                textBox1.Focus();
                            }
                            else
                            {
                                // -1 marks that no chapter is shown, and both the selection
                                // handler and SaveTextBoxToChapter check for it.
                                curChapter = -1;
                                textBox1.Text = "";
                                listBox1.SelectedIndex = -1;
                                textBox1.Enabled = false;
                            }
                        }
                        else
                        {
                            curChapter = index;
                            textBox1.Text = umdFile.Chapters[index].Content;
                            listBox1.SelectedIndex = index;
                            textBox1.Enabled = true;
                            textBox1.Focus();
                        }
                    }
                    break;
                case "Insert":
                    {
                        // A book with no chapters has none to insert before, so the chapter is added.
                        if (umdFile.Chapters.Count < 1) goto case "Add";
                        frmChapter frm = new frmChapter();
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            Chapter ch = new Chapter(frm.ChapterTitle, "");
                            // The new chapter goes before the current one in both collections,
                            // which moves the current chapter one place down; curChapter follows
                            // it. Example: with A, B and B current at 1, inserting N gives A, N,
                            // B, and curChapter becomes 2.
                            umdFile.Chapters.Insert(curChapter, ch);
                            listBox1.Items.Insert(curChapter, ch);
                            curChapter += 1;
                            // Mono's list box keeps the selected index on insert instead of following the
                            // old chapter; selecting it again makes the handler save the text box there.
                            listBox1.SelectedIndex = curChapter;
                            // Selecting the new chapter saves the text box into the old chapter
                            // once more and loads the empty new one. curChapter ends at the new
                            // chapter's index, which is 1 in the example.
                            listBox1.SelectedIndex = curChapter-1;
                            textBox1.Text = "";
                            textBox1.Focus();
                            textBox1.Enabled = true;
                        }
                    }
                    break;
                case "Modify":
                    {
                        // Kept before the dialog as the index at which the renamed chapter is
                        // removed and put back.
                        int tmpindex = curChapter;
                        if (listBox1.SelectedItems.Count < 1)
                            return;
                        Chapter ch = listBox1.SelectedItems[0] as Chapter;
                        frmChapter frm = new frmChapter();
                        frm.ChapterTitle = ch.Title;
                        if (frm.ShowDialog() == DialogResult.OK)
                        {                           
                            // The item is removed and reinserted so the list box redraws it with
                            // the new title. The chapter is removed from the book at the same index.
                            listBox1.Items.RemoveAt(tmpindex);
                            umdFile.Chapters.RemoveAt(tmpindex);
                            // The same Chapter object is renamed in place and reinserted, so its
                            // content is kept.
                            ch.Title = frm.ChapterTitle;
                            listBox1.Items.Insert(tmpindex, ch);
                            umdFile.Chapters.Insert(tmpindex, ch);
                            curChapter = tmpindex;
                            // curChapter equals tmpindex here, so the handler fired by this
                            // selection saves the text box back into the renamed chapter itself.
                            listBox1.SelectedIndex = tmpindex;
                            textBox1.Enabled = true;
                        }
                    }
                    break;
            }
        }
    }
}
