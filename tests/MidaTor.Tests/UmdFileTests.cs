/*
 * Round-trips books through UMDFileManager, writing them with WriteFile to temp files and reading
 * them back with Read. TempFile and Book are shared with the job tests, which use them to build
 * books and paths. These tests run directly in the test host. They cover metadata, cover and
 * chapter text, text spanning several blocks, skipping extra chunks, refusing books without title
 * or author, text export and rejecting bad files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using MidaTor.Core.FileFormat.UMD;
using Xunit;

namespace MidaTor.Tests
{
    public class UmdFileTests
    {
        /// <summary>
        /// A new GUID name in the temp folder for each call; files are not deleted afterwards.
        /// </summary>
        internal static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);

        /// <summary>
        /// Arguments alternate title and text, one pair per chapter; an odd count throws on the
        /// missing text. Every book gets the same title and author.
        /// </summary>
        internal static UMDFileManager Book(params string[] titlesAndTexts)
        {
            var book = new UMDFileManager { Title = "斗破苍穹", Author = "天蚕土豆" };
            for (int i = 0; i < titlesAndTexts.Length; i += 2)
                book.Chapters.Add(new Chapter(titlesAndTexts[i], titlesAndTexts[i + 1]));
            return book;
        }

        [Fact]
        public void BookWrittenAndReadBackIsEqual()
        {
            // Includes an empty chapter and a blank line, both of which must survive the round
            // trip.
            var book = Book("第一章 陨落的天才", "“斗之力，三段！”\r\n望着测验魔石碑上面闪亮得甚至有些刺眼的五个大字。", "第二章", "", "第三章 客人", "萧炎\r\n\r\n萧薰儿");
            book.Publisher = "起点中文网";
            book.Gender = "玄幻小说";
            book.PublishDate = new DateTime(2009, 4, 14);
            // Left half red and right half untouched, so the read-back image can be checked for
            // where the red lies.
            var cover = new Bitmap(176, 208);
            using (var g = Graphics.FromImage(cover))
                g.FillRectangle(Brushes.Red, 0, 0, 88, 208);
            book.Cover = cover;
            string path = TempFile(".umd");
            book.WriteFile(path);

            var read = new UMDFileManager();
            read.Read(path);
            Assert.Equal(("斗破苍穹", "天蚕土豆", "起点中文网", "玄幻小说"), (read.Title, read.Author, read.Publisher, read.Gender));
            Assert.Equal(new DateTime(2009, 4, 14), read.PublishDate);
            Assert.Equal(cover.Size, read.Cover.Size);
            // Pixel (10,100) must still be red and (160,100) must not be; the loose thresholds
            // allow for a lossy image format.
            Assert.True(((Bitmap)read.Cover).GetPixel(10, 100).R > 200 && ((Bitmap)read.Cover).GetPixel(160, 100).R < 60);
            Assert.Equal(3, read.Chapters.Count);
            for (int i = 0; i < 3; i++)
                Assert.Equal((book.Chapters[i].Title, book.Chapters[i].Content), (read.Chapters[i].Title, read.Chapters[i].Content));
        }

        [Fact]
        public void TextOfSeveralBlocksIsReadBackWhole()
        {
            var sb = new StringBuilder();
            // Builds at least 50000 characters and splits them at 20001, so the chapter border
            // falls at an uneven offset inside the text.
            for (int i = 0; sb.Length < 50000; i++)
                sb.Append("第" + i + "段：天下武功，唯快不破。\r\n");
            string first = sb.ToString(0, 20001), second = sb.ToString(20001, sb.Length - 20001);
            string path = TempFile(".umd");
            Book("上", first, "下", second).WriteFile(path);

            var read = new UMDFileManager();
            read.Read(path);
            Assert.Equal(first, read.Chapters[0].Content);
            Assert.Equal(second, read.Chapters[1].Content);
            // A file smaller than the character count shows the text was stored compressed.
            Assert.True(new FileInfo(path).Length < 50000, "the text is compressed");
        }

        [Fact]
        public void PageOffsetChunkAndItsBlockAreSkipped()
        {
            string path = TempFile(".umd");
            var book = Book("第一章", "甲\r\n乙", "第二章", "丙");
            book.Cover = new Bitmap(176, 208);
            book.WriteFile(path);
            byte[] bytes = File.ReadAllBytes(path);
            var paged = new MemoryStream();
            // Copies all but the last 9 bytes, then splices in an extra '#' chunk and '$' block
            // with 16 data bytes.
            paged.Write(bytes, 0, bytes.Length - 9);
            paged.Write(new byte[] { (byte)'#', 0x87, 0, 1, 11, 0x10, 0xB0, 1, 0x30, 0, 0 }, 0, 11);
            paged.Write(new byte[] { (byte)'$', 1, 0x30, 0, 0, 25, 0, 0, 0 }, 0, 9);
            paged.Write(new byte[16] { 0, 0, 0, 0, 8, 0, 0, 0, 16, 0, 0, 0, 24, 0, 0, 0 }, 0, 16);
            // Five of the last 9 bytes are copied back, and the final four are replaced by the new
            // total length; paged.Length + 4 counts those four bytes themselves.
            paged.Write(bytes, bytes.Length - 9, 5);
            paged.Write(BitConverter.GetBytes((uint)paged.Length + 4), 0, 4);
            File.WriteAllBytes(path, paged.ToArray());

            var read = new UMDFileManager();
            read.Read(path);
            // Read has to step over the spliced chunk and block and still find the metadata, the
            // cover and both chapters.
            Assert.Equal(("斗破苍穹", "天蚕土豆", 2), (read.Title, read.Author, read.Chapters.Count));
            Assert.Equal(book.Cover.Size, read.Cover.Size);
            Assert.Equal(("第一章", "甲\r\n乙", "丙"), (read.Chapters[0].Title, read.Chapters[0].Content, read.Chapters[1].Content));
        }

        [Fact]
        public void BookWithoutTitleOrAuthorIsRefusedAndNoFileIsLeft()
        {
            string path = TempFile(".umd");
            var noTitle = Book("一", "正文");
            noTitle.Title = "";
            // A missing title or author raises NoPropertyElementException before anything is
            // written, so the path is never created.
            Assert.Throws<NoPropertyElementException>(() => noTitle.WriteFile(path));
            var noAuthor = Book("一", "正文");
            noAuthor.Author = "";
            Assert.Throws<NoPropertyElementException>(() => noAuthor.WriteFile(path));
            Assert.False(File.Exists(path));
        }

        /// <summary>
        /// Runs for UTF-8 and for big-endian UTF-16.
        /// </summary>
        [Theory]
        [InlineData("utf-8")]
        [InlineData("utf-16BE")]
        public void TextExportWritesEveryChapterInTheEncoding(string name)
        {
            Encoding encoding = Encoding.GetEncoding(name);
            string path = TempFile(".txt");
            Book("第一章", "甲\r\n乙", "第二章", "丙").SaveAsTxtFile(path, encoding);
            string nl = Environment.NewLine;
            // Each chapter is written as its title line, then its content, then
            // Environment.NewLine; line breaks inside the content are kept as they are.
            Assert.Equal("第一章" + nl + "甲\r\n乙" + nl + "第二章" + nl + "丙" + nl, File.ReadAllText(path, encoding));
        }

        [Fact]
        public void FileThatIsNotAWholeUmdIsRefusedWithAMessage()
        {
            string text = TempFile(".umd");
            File.WriteAllText(text, "这不是电子书");
            // A plain text file and a file cut short are refused with different messages.
            var ex = Assert.ThrowsAny<Exception>(() => new UMDFileManager().Read(text));
            Assert.Contains("不是UMD文件", ex.Message);

            string whole = TempFile(".umd"), cut = TempFile(".umd");
            Book("一", "正文").WriteFile(whole);
            byte[] bytes = File.ReadAllBytes(whole);
            // Dropping the last 3 bytes leaves a file that starts like a book but is incomplete.
            File.WriteAllBytes(cut, bytes.Take(bytes.Length - 3).ToArray());
            ex = Assert.ThrowsAny<Exception>(() => new UMDFileManager().Read(cut));
            Assert.Contains("不是完整的UMD文件", ex.Message);
        }
    }
}
