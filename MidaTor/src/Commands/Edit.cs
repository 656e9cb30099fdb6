/*
 * Menu command classes for the editor. Each Run either calls one RichTextBox edit method on the
 * text box of the main form's active document, or opens a modal dialog. DelBlankLineCommand
 * instead rewrites every chapter of the active book. It first flushes the text box into the
 * current chapter and reloads it afterwards, so the visible text stays in step with the edited
 * chapters.
 */
using System;
using MidaTor.AddinInterface;
using System.Text.RegularExpressions;

namespace MidaTor.Commands
{
    /// <summary>
    /// 撤销
    /// </summary>
    public class UndoCommand : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            frmMain.GetInstance().ActiveContent.ContentTextBox.Undo();
        }

        #endregion

    }
    /// <summary>
    /// 重做
    /// </summary>
    public class RedoCommand : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            frmMain.GetInstance().ActiveContent.ContentTextBox.Redo();
        }

        #endregion

    }
    /// <summary>
    /// 复制
    /// </summary>
    public class CopyCommand : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            frmMain.GetInstance().ActiveContent.ContentTextBox.Copy();
        }

        #endregion

    }
    /// <summary>
    /// 剪切
    /// </summary>
    public class CutCommand : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            frmMain.GetInstance().ActiveContent.ContentTextBox.Cut();
        }

        #endregion

    }
    /// <summary>
    /// 粘贴
    /// </summary>
    public class PasteCommand : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            frmMain.GetInstance().ActiveContent.ContentTextBox.Paste();
        }

        #endregion

    }
    /// <summary>
    /// 全选
    /// </summary>
    public class SelectAllCommand : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            frmMain.GetInstance().ActiveContent.ContentTextBox.SelectAll();
        }

        #endregion

    }
    /// <summary>
    /// 自动格式化
    /// </summary>
    public class AutoFormatCommant : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            frmFormat frm = new frmFormat();
            frm.ShowDialog();
        }
        #endregion
    }
    /// <summary>
    /// 删除多余空行
    /// </summary>
    public class DelBlankLineCommand : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            // Without this flush, edits not yet written back to the current chapter would miss the
            // cleanup, and the reload below would then replace them.
            frmMain.GetInstance().ActiveContent.SaveTextBoxToChapter();
            for (int i = 0; i < frmMain.GetInstance().ActiveContent.UMDFile.Chapters.Count; i++)
            {
                string s = frmMain.GetInstance().ActiveContent.UMDFile.Chapters[i].Content;
                // Any run of line breaks that holds only further breaks, tabs or spaces becomes
                // one "\r\n". Example: "a\r\n \r\n\r\nb" gives "a\r\nb", and "a\n\nb" also gives
                // "a\r\nb".
                s = Regex.Replace(s, @"(\r\n[\r\n\t ]*\r\n)|(\n[\r\n\t ]*\n)", "\r\n");
                frmMain.GetInstance().ActiveContent.UMDFile.Chapters[i].Content = s;
            }
            // Only the current chapter is reloaded; the other chapters are read from Chapters when
            // they are next selected.
            frmMain.GetInstance().ActiveContent.LoadChapterToTextBox();
        }

        #endregion

    }
    /// <summary>
    /// 关于
    /// </summary>
    public class AboutCommand : ICommand
    {

        #region ICommand Members

        public void Run()
        {
            frmAbout about=new frmAbout();
            about.ShowDialog();
        }

        #endregion

    }
}
