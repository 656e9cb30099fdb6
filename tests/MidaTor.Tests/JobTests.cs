/*
 * Drives each job through the real main window inside a program process of its own. Each test
 * first calls Ui.RanInProgram and returns in the test host, which only starts the process and
 * waits for it. Inside the program, Ui.Answer queues handlers for the modal dialogs a command will
 * open before the command runs, because Run returns only after those dialogs close. The queued
 * answers are used in the order the dialogs appear. Books come from UmdFileTests.Book, with its
 * fixed title and author, and files go to unique temp paths from UmdFileTests.TempFile. Only the
 * help-file check runs directly in the host.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MidaTor.Commands;
using MidaTor.Core.FileFormat.UMD;
using Xunit;

namespace MidaTor.Tests
{
    /// <summary>
    /// Each job as a user does it in the running program: the command or button, its dialogs
    /// answered, and what the book or file holds afterwards.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The document that has focus in the main window, which commands act on.
        /// </summary>
        private static DocContent Active => Ui.Window.ActiveContent;

        private static DocContent Show(UMDFileManager book)
        {
            var content = new DocContent(book);
            Ui.Window.ShowContent(content);
            return content;
        }

        /// <summary>
        /// Chapter contents in book order, read straight from the book's model instead of from the
        /// editor.
        /// </summary>
        private static string[] Lines(DocContent content) =>
            Enumerable.Range(0, content.UMDFile.Chapters.Count).Select(i => content.UMDFile.Chapters[i].Content).ToArray();

        /// <summary>
        /// Each chapter as "title:content", so that order, titles and text are compared in one
        /// array.
        /// </summary>
        private static string[] Listed(Chapters chapters) =>
            Enumerable.Range(0, chapters.Count).Select(i => chapters[i].Title + ":" + chapters[i].Content).ToArray();

        [Fact]
        public void NewBookGetsThePlaceholderCoverWithItsTitleDrawnOn()
        {
            if (Ui.RanInProgram(this))
                return;
            // The property command is run before any book is open and raises a message box, which
            // this OK answer closes.
            Ui.Answer(box => Ui.Click(box, "OK"));
            new PropertyCommand().Run();
            Ui.Answer(form =>
            {
                Ui.All<TextBox>(form).First(t => t.Name == "txtTitle").Text = "新书";
                Ui.All<TextBox>(form).First(t => t.Name == "txtAuthor").Text = "无名";
                Ui.Click(form, "确定");
            });
            // New-file shows the property form; the title and author typed into it become the new
            // book's.
            new NewFileCommand().Run();

            Assert.Equal(("新书", "无名"), (Active.UMDFile.Title, Active.UMDFile.Author));
            // Counts pixels in the top 80 rows whose blue channel exceeds 200, as a sign that
            // title text was drawn there.
            int White()
            {
                var cover = (Bitmap)Active.UMDFile.Cover;
                Assert.Equal(new Size(176, 208), cover.Size);
                int white = 0;
                for (int x = 0; x < 176; x++)
                    for (int y = 0; y < 80; y++)
                        if (cover.GetPixel(x, y).B > 200)
                            white++;
                return white;
            }
            // More than 20 bright pixels are taken as the drawn title.
            Assert.True(White() > 20, "the title is drawn on the cover");

            string gif = UmdFileTests.TempFile(".gif");
            using (var red = new Bitmap(176, 208))
            {
                using (var g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                red.Save(gif, System.Drawing.Imaging.ImageFormat.Gif);
            }
            // The file dialog's answer is queued from inside the form's answer, so it catches the
            // dialog that the cover button opens while the form is up.
            Ui.Answer(form =>
            {
                Ui.Answer(files =>
                {
                    Ui.All<ComboBox>(files).First(c => c.Text == "").Text = gif;
                    Ui.Click(files, "Open");
                });
                Ui.Click(form, "选择封面");
                Ui.All<TextBox>(form).First(t => t.Name == "txtTitle").Text = "另一本书";
                // Unchecking the form's first check box stops the title from being drawn on the
                // chosen cover.
                Ui.All<CheckBox>(form).First().Checked = false;
                Ui.Click(form, "确定");
            });
            new PropertyCommand().Run();
            Assert.Equal("另一本书", Active.UMDFile.Title);
            // Every pixel of the red cover has blue 0, so a count of 0 means nothing was drawn
            // over the chosen image.
            Assert.Equal(0, White());
        }

        [Fact]
        public void ImportMakesOneChapterPerTextFileInChapterNumberOrder()
        {
            if (Ui.RanInProgram(this))
                return;
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Files are written out of order, and by name alone 第十章 would not come last, so the
            // expected order can only come from the chapter numbers.
            foreach (var (name, text) in new[] { ("第二章", "乙"), ("第十章", "癸"), ("第一章", "甲") })
                File.WriteAllText(Path.Combine(folder, name + ".txt"), text, Encoding.Default);
            Ui.Window.CurFolder = folder;
            // Two answers: the property form opens first, then the file dialog that picks the text
            // files.
            Ui.Answer(form =>
            {
                Ui.All<TextBox>(form).First(t => t.Name == "txtTitle").Text = "合集";
                Ui.All<TextBox>(form).First(t => t.Name == "txtAuthor").Text = "某人";
                Ui.Click(form, "确定");
            }, files =>
            {
                // Several files are picked by typing their names, each in quotes, into the
                // dialog's file-name box.
                Ui.All<ComboBox>(files).First(c => c.Text == "").Text = "\"第二章.txt\" \"第十章.txt\" \"第一章.txt\"";
                Ui.Click(files, "Open");
            });
            new ImportMultTxtFileCommand().Run();

            // The document's caption takes the title typed into the property form.
            Assert.Equal("合集", Active.Text);
            Assert.Equal(new[] { "第一章:甲", "第二章:乙", "第十章:癸" }, Listed(Active.UMDFile.Chapters));
        }

        [Fact]
        public void ChapterBarAddsInsertsRenamesAndDeletesInStepWithTheBook()
        {
            if (Ui.RanInProgram(this))
                return;
            var content = Show(UmdFileTests.Book());
            ToolBar bar = Ui.All<ToolBar>(content).First();
            ListBox list = Ui.All<ListBox>(content).First();
            // Presses one chapter-bar button by its Tag. For every button but Del it first queues
            // an answer to the title prompt; a null title types filler text and cancels.
            void Press(string tag, string title)
            {
                if (tag != "Del")
                    Ui.Answer(form =>
                    {
                        Ui.All<TextBox>(form).First().Text = title ?? "不要";
                        Ui.Click(form, title == null ? "取消" : "确定");
                    });
                ToolBarButton button = bar.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == tag);
                Ui.Raise(bar, "OnButtonClick", new ToolBarButtonClickEventArgs(button));
            }

            // Trace: Insert 一 gives [一]; Add 三 gives [一,三]; Insert 二 lands before the selected 三,
            // giving [一,二,三]. Each text typed goes to the chapter just made.
            Press("Insert", "一");
            content.ContentTextBox.Text = "甲";
            Press("Add", "三");
            content.ContentTextBox.Text = "丙";
            Press("Insert", "二");
            content.ContentTextBox.Text = "乙";
            // Renames the selected 二; the cancelled Add then changes nothing, and Del removes 一 at
            // index 0 without any dialog.
            Press("Modify", "第二章");
            Press("Add", null);
            list.SelectedIndex = 0;
            Press("Del", null);

            Assert.Equal(new[] { "第二章", "三" }, list.Items.Cast<Chapter>().Select(c => c.Title));
            // After the delete, the selection falls on 第二章 and the editor shows its text.
            Assert.Equal("乙", content.ContentTextBox.Text);
            list.SelectedIndex = 1;
            Assert.Equal("丙", content.ContentTextBox.Text);
            string path = UmdFileTests.TempFile(".umd");
            content.FileName = path;
            // Saving and reading back checks that the editor's edits reached the book's chapters.
            content.SaveFile();
            var read = new UMDFileManager();
            read.Read(path);
            Assert.Equal(new[] { "第二章:乙", "三:丙" }, Listed(read.Chapters));

            // Titles already in use are accepted. The new 第二章 takes 丁 and is renamed 四, and the
            // second 三 is added and then deleted, leaving three chapters.
            Press("Add", "第二章");
            content.ContentTextBox.Text = "丁";
            Press("Modify", "四");
            Press("Add", "三");
            Press("Del", null);
            Assert.Equal(new[] { "第二章:乙", "三:丙", "四:丁" }, Listed(content.UMDFile.Chapters));
        }

        [Fact]
        public void SaveOfABookWithoutAuthorAsksForItThenTheBookReopens()
        {
            if (Ui.RanInProgram(this))
                return;
            var book = UmdFileTests.Book("第一章", "第一行\r\n第二行");
            book.Author = "";
            var content = Show(book);
            string path = UmdFileTests.TempFile(".umd");
            // The target file exists beforehand, so the save goes to FileName without a save
            // dialog.
            File.WriteAllText(path, "");
            content.FileName = path;
            // The save finds no author and opens the property form; the author typed there is
            // written with the book.
            Ui.Answer(form =>
            {
                Ui.All<TextBox>(form).First(t => t.Name == "txtAuthor").Text = "补上的作者";
                Ui.Click(form, "确定");
            });
            new SaveFileCommand().Run();

            Ui.Window.OpenFiles(new[] { path });
            Application.DoEvents();
            // Opening the saved path makes a new document, not the one that was saved.
            Assert.NotSame(content, Active);
            Assert.Equal(("斗破苍穹", "补上的作者"), (Active.UMDFile.Title, Active.UMDFile.Author));
            // Line breaks are normalized to \r\n on the editor's side, so the check holds whether
            // the text box keeps \n or \r\n.
            Assert.Equal("第一行\r\n第二行", Active.ContentTextBox.Text.Replace("\r\n", "\n").Replace("\n", "\r\n"));
        }

        [Fact]
        public void SaveAsWritesTheBookUnderTheChosenName()
        {
            if (Ui.RanInProgram(this))
                return;
            var content = Show(UmdFileTests.Book("第一章", "正文"));
            string path = UmdFileTests.TempFile(".umd");
            Ui.Answer(files =>
            {
                Ui.All<ComboBox>(files).First(c => c.Text == "").Text = path;
                Ui.Click(files, "Save");
            });
            new SaveAsFileCommand().Run();

            // The document takes the chosen path as its file name.
            Assert.Equal(path, content.FileName);
            var read = new UMDFileManager();
            read.Read(path);
            Assert.Equal("第一章:正文", read.Chapters[0].Title + ":" + read.Chapters[0].Content);
        }

        [Fact]
        public void OpenCommandsOpenABookAndATextFileFromTheFileDialog()
        {
            if (Ui.RanInProgram(this))
                return;
            string book = UmdFileTests.TempFile(".umd"), text = UmdFileTests.TempFile(".txt");
            UmdFileTests.Book("第一章", "正文").WriteFile(book);
            File.WriteAllText(text, "便条", Encoding.Default);
            void Choose(Form files, string path)
            {
                Ui.All<ComboBox>(files).First(c => c.Text == "").Text = path;
                Ui.Click(files, "Open");
            }
            Ui.Answer(files => Choose(files, book));
            new OpenFileCommand().Run();
            Assert.Equal("第一章", Active.UMDFile.Chapters[0].Title);

            string shown = null;
            // The text file opens in an editor dialog; its text is read before it is closed.
            Ui.Answer(files => Choose(files, text), editor =>
            {
                shown = Ui.All<TextBox>(editor).First().Text;
                Ui.Click(editor, "关闭");
            });
            new OpenFileEXCommand().Run();
            Assert.Equal("便条", shown);

            // The file has no extension, while its folder name carries a dot.
            string bare = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".d", "书");
            Directory.CreateDirectory(Path.GetDirectoryName(bare));
            UmdFileTests.Book("第一章", "正文").WriteFile(bare);
            // Opening it raises a message that is closed with OK, and the book still opens with
            // the file name as its caption.
            Ui.Answer(error => Ui.Click(error, "OK"));
            Ui.Window.OpenFiles(new[] { bare });
            Application.DoEvents();
            Assert.Equal("书", Active.Text);
        }

        [Fact]
        public void ExitClosesTheMainWindow()
        {
            if (Ui.RanInProgram(this))
                return;
            new ExitCommand().Run();
            // Exit disposes the main window rather than only hiding it.
            Assert.True(Ui.Window.IsDisposed);
        }

        [Fact]
        public void ExportWritesTheChosenEncodingAndCancelWritesNothing()
        {
            if (Ui.RanInProgram(this))
                return;
            // The editor is changed without saving, so the export must take the editor's current
            // text.
            Show(UmdFileTests.Book("第一章", "正文")).ContentTextBox.Text = "改过的正文";
            // Exports once and returns the path. It checks that the dialog starts on Unicode,
            // picks the encoding by combo index (the index equals the EncodingType value) and
            // answers No to the message box that follows.
            string Export(int encoding)
            {
                string path = UmdFileTests.TempFile(".txt");
                Ui.Answer(form =>
                {
                    var dialog = (SaveFileDialogWithEncoding)form;
                    Assert.Equal(EncodingType.Unicode, dialog.EncodingType);
                    dialog.FileName = path;
                    Ui.All<ComboBox>(form).First().SelectedIndex = encoding;
                    Ui.Click(form, "保存");
                }, box => Ui.Click(box, "No"));
                new SaveAsTXTFileCommand().Run();
                return path;
            }
            // UTF-8 output starts with a byte-order mark and puts the title and the text each on a
            // line of their own.
            Assert.Equal(Encoding.UTF8.GetBytes("\uFEFF第一章" + Environment.NewLine + "改过的正文" + Environment.NewLine), File.ReadAllBytes(Export((int)EncodingType.UTF8)));
            // The Ansi file is read back with the system default code page.
            Assert.Contains("第一章" + Environment.NewLine + "改过的正文", File.ReadAllText(Export((int)EncodingType.Ansi), Encoding.Default));

            string cancelled = UmdFileTests.TempFile(".txt");
            Ui.Answer(form =>
            {
                ((SaveFileDialogWithEncoding)form).FileName = cancelled;
                Ui.Click(form, "取消");
            });
            new SaveAsTXTFileCommand().Run();
            // Cancelling the dialog writes no file, even with a file name already set in it.
            Assert.False(File.Exists(cancelled));
        }

        [Fact]
        public void AutoFormatIndentsAndTrimsEveryChapterAsChecked()
        {
            if (Ui.RanInProgram(this))
                return;
            var content = Show(UmdFileTests.Book("一", "  第一段 \r\n\t第二段\t\r\n\r\n第三段", "二", "\u3000第四段\u3000"));
            // The editor's text replaces the first chapter's stored content, so its third
            // paragraph and blank line are gone before the format runs.
            content.ContentTextBox.Text = "    第一段  \r\n第二段 ";
            Ui.Answer(form =>
            {
                // With the trimming box unchecked, only leading whitespace is changed.
                Ui.All<CheckBox>(form).First(c => c.Text.StartsWith("去掉")).Checked = false;
                Ui.Click(form, "确定");
            });
            new AutoFormatCommant().Run();
            Assert.Equal(new[] { "\u3000\u3000第一段  \r\n\u3000\u3000第二段 ", "\u3000\u3000第四段\u3000" }, Lines(content));

            Ui.Answer(form => Ui.Click(form, "确定"));
            new AutoFormatCommant().Run();
            // With the defaults, trailing whitespace is trimmed too, and the editor shows the
            // reformatted first chapter.
            Assert.Equal(new[] { "\u3000\u3000第一段\r\n\u3000\u3000第二段", "\u3000\u3000第四段" }, Lines(content));
            Assert.Equal(Lines(content)[0], content.ContentTextBox.Text.Replace("\r\n", "\n").Replace("\n", "\r\n"));

            Ui.Answer(form => Ui.Click(form, "取消"));
            new AutoFormatCommant().Run();
            // Cancel leaves every chapter as it was.
            Assert.Equal("\u3000\u3000第四段", Lines(content)[1]);
        }

        [Fact]
        public void DelBlankLineCollapsesBlankLinesOfEveryChapter()
        {
            if (Ui.RanInProgram(this))
                return;
            var content = Show(UmdFileTests.Book("一", "甲\r\n\r\n \r\n乙", "二", "丙\r\n\t\r\n丁"));
            new DelBlankLineCommand().Run();
            // Lines of spaces or tabs count as blank and go as well, in every chapter and not only
            // the open one.
            Assert.Equal(new[] { "甲\r\n乙", "丙\r\n丁" }, Lines(content));
        }

        [Fact]
        public void TextBoxPopMenuRunsTheEditCommands()
        {
            if (Ui.RanInProgram(this))
                return;
            var content = Show(UmdFileTests.Book("一", "Kung fu"));
            Menu.MenuItemCollection items = content.ContentTextBox.ContextMenu.MenuItems;
            void Choose(string title) => items.Cast<MenuItem>().First(m => m.Text.StartsWith(title)).PerformClick();
            Choose("全选");
            // "Kung fu" has 7 characters, all selected.
            Assert.Equal(7, content.ContentTextBox.SelectionLength);
            Choose("剪切");
            Assert.Equal("", content.ContentTextBox.Text);
            Choose("粘贴");
            Choose("粘贴");
            // Two pastes of the cut text give it twice; StartsWith allows for anything the box
            // keeps after it.
            Assert.StartsWith("Kung fuKung fu", content.ContentTextBox.Text);
        }

        [Fact]
        public void DroppedTextFileOpensInTheEditorAndSaves()
        {
            if (Ui.RanInProgram(this))
                return;
            // About 7000 lines, so the editor has to show and save a large file whole.
            string path = UmdFileTests.TempFile(".txt"), text = string.Concat(Enumerable.Repeat("原来的文字\r\n", 7000));
            File.WriteAllText(path, text, Encoding.Default);
            string shown = null;
            Ui.Answer(form =>
            {
                TextBox box = Ui.All<TextBox>(form).First();
                shown = box.Text;
                box.SelectionStart = box.TextLength;
                // Typed as key presses, so the editor sees a user's change and not just a set
                // Text.
                Ui.TypeText(box, "TAIL");
                Ui.Click(form, "保存");
                Ui.Click(form, "关闭");
            });
            var data = new DataObject(DataFormats.FileDrop, new[] { path });
            // The drop handler is called directly with a file-drop payload holding one path.
            Ui.Window.frmMain_DragDrop(Ui.Window, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
            Assert.Equal(text, shown);
            // The saved file is the original text with the typed tail, in the same default
            // encoding.
            Assert.Equal(text + "TAIL", File.ReadAllText(path, Encoding.Default));
        }

        [Fact]
        public void WorkFolderListsBooksAndTextsAndOpensOnDoubleClick()
        {
            if (Ui.RanInProgram(this))
                return;
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            UmdFileTests.Book("一", "正文").WriteFile(Path.Combine(folder, "a.umd"));
            File.WriteAllText(Path.Combine(folder, "b.txt"), "");
            File.WriteAllText(Path.Combine(folder, "c.doc"), "");
            Ui.Window.CurFolder = folder;
            var pane = Ui.Window.DockContainer.Contents.OfType<frmWorkFolder>().Single();
            // The pane's first button opens a dialog, which is closed with OK; the list then shows
            // the current folder.
            Ui.Answer(form => Ui.Click(form, "OK"));
            Ui.All<Button>(pane).First().PerformClick();
            ListBox list = Ui.All<ListBox>(pane).First();
            // .umd and .txt files are listed and other files are not; the order is sorted here
            // because the list's own order is not checked.
            Assert.Equal(new[] { "a.umd", "b.txt" }, list.Items.Cast<string>().OrderBy(s => s));

            list.SelectedItem = "a.umd";
            Ui.Raise(list, "OnDoubleClick", EventArgs.Empty);
            // Double-clicking opens the book, with its file name minus extension as the caption.
            Assert.Equal("a", Active.Text);
            Assert.Equal("斗破苍穹", Active.UMDFile.Title);
        }

        [Fact]
        public void AboutShowsNameAndVersion()
        {
            if (Ui.RanInProgram(this))
                return;
            string text = null;
            Ui.Answer(form =>
            {
                text = string.Join(" ", Ui.All<Label>(form).Select(l => l.Text));
                Ui.Click(form, "确定");
            });
            new AboutCommand().Run();
            Assert.Equal("MidaTor 版本 1.0.0.0", text);
        }

        [Fact]
        public void HelpFileShipsBesideTheProgram()
        {
            string chm = Path.Combine(Path.GetDirectoryName(typeof(frmMain).Assembly.Location), "MidaTor.chm");
            // Runs in the test host: the shipped help file must start with the four signature
            // bytes of a compiled help file.
            Assert.Equal("ITSF", Encoding.ASCII.GetString(File.ReadAllBytes(chm), 0, 4));
        }
    }
}
