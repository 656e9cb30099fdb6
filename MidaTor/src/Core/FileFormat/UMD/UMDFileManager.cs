/*
 * Holds one book's metadata, optional cover and chapters, and converts them to and from the UMD
 * binary layout. Read walks the file as a sequence of '#' property records and '$' data blocks,
 * routing each block by the record that announced its id. It inflates the text blocks, then slices
 * the joined text using the chapter offset table and the length-prefixed title table. WriteFile
 * builds the same tables from the chapters, emits them through WriteChunk, WriteBlock and
 * Compress, and writes the finished buffer at once. Read appends to the existing chapter list, so
 * reading twice into one instance duplicates chapters.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace MidaTor.Core.FileFormat.UMD
{
	/// <summary>
	/// UMD文件管理器：书籍的属性、封面和章节，以及UMD文件的读写
	/// </summary>
	public class UMDFileManager
	{
		#region 声明
		/// <summary>
		/// Must be the first four bytes of the file. Read rejects files whose leading uint differs,
		/// and WriteFile emits it first.
		/// </summary>
		const uint Magic=0xDE9A9B89;
		/// <summary>
		/// A text of 70000 bytes becomes blocks of 32768, 32768 and 4464 bytes, each compressed on
		/// its own.
		/// </summary>
		const int BlockSize=0x8000;	//每个正文块压缩前最多32K
		/// <summary>
		/// WriteFile turns CRLF and lone LF into this character, and Read turns it back into CRLF.
		/// </summary>
		const string LineBreak="\u2029";	//UMD文件中的换行符
		private string _title="";
		private string _author="";
		private string _publisher="";
		private string _gender="";
		/// <summary>
		/// Kept when the file has no year record or a year of 0.
		/// </summary>
		private DateTime _publishDate=DateTime.Today;
		private Image _cover=null;
		private Chapters _chapters=new Chapters();
		#endregion

		#region 属性
		/// <summary>
		/// 书名
		/// </summary>
		public string Title
		{
			get{return _title;}
			set{_title=value;}
		}

		/// <summary>
		/// 作者
		/// </summary>
		public string Author
		{
			get{return _author;}
			set{_author=value;}
		}

		/// <summary>
		/// 出版发行
		/// </summary>
		public string Publisher
		{
			get{return _publisher;}
			set{_publisher=value;}
		}

		/// <summary>
		/// 作品类型
		/// </summary>
		public string Gender
		{
			get{return _gender;}
			set{_gender=value;}
		}

		/// <summary>
		/// 出版日期
		/// </summary>
		public DateTime PublishDate
		{
			get{return _publishDate;}
			set{_publishDate=value;}
		}

		/// <summary>
		/// 封面，没有封面时为null
		/// </summary>
		public Image Cover
		{
			get{return _cover;}
			set{_cover=value;}
		}

		/// <summary>
		/// 章节
		/// </summary>
		public Chapters Chapters
		{
			get{return _chapters;}
		}
		#endregion

		#region 读取文件
		/// <summary>
		/// 读取UMD文件
		/// </summary>
		public void Read(string path)
		{
			byte[] file=File.ReadAllBytes(path);
			// A file shorter than four bytes is rejected here, before BitConverter would throw.
			if(file.Length<4||BitConverter.ToUInt32(file,0)!=Magic)
				throw new Exception(path+" 不是UMD文件！");
			Hashtable announced=new Hashtable();	//数据块编号 -> 预告它的功能块类型
			MemoryStream text=new MemoryStream();
			// Empty by default, so a file without an offset block yields zero chapters even when
			// text was read.
			byte[] offsets=new byte[0];
			byte[] titles=null;
			// Month and day default to 1, so a file with only a year gets January 1 of that year.
			int year=0,month=1,day=1;
			bool ended=false;
			try
			{
				int pos=4;
				while(pos<file.Length&&!ended)
				{
					if(file[pos]==(byte)'#')
					{
						// Record layout: '#', a two-byte type, one flag byte that is not read
						// here, one length byte counting the five header bytes, then the payload.
						// For example, a three-character title has 6 payload bytes and a length of
						// 11.
						int type=BitConverter.ToUInt16(file,pos+1);
						int length=file[pos+4];
						string s=Encoding.Unicode.GetString(file,pos+5,length-5);
						switch(type)
						{
							case 0x02:_title=s;break;
							case 0x03:_author=s;break;
							case 0x04:year=int.Parse(s);break;
							case 0x05:month=int.Parse(s);break;
							case 0x06:day=int.Parse(s);break;
							case 0x07:_gender=s;break;
							case 0x08:_publisher=s;break;
							// Reaching this record is the only way Read finishes without the
							// incomplete-file error.
							case 0x0C:ended=true;break;
							case 0x81:
							case 0x82:
							case 0x83:
							case 0x84:
							// The map key is a boxed uint and must stay uint, because each '$'
							// block looks it up with the uint id it reads.
							case 0x87:announced[BitConverter.ToUInt32(file,pos+length-4)]=type;break;	//预告数据块的功能块以块编号结尾；0x87是页码偏移，读取时跳过
						}
						// The length covers the whole record, so this lands on the next marker
						// byte.
						pos+=length;
					}
					else if(file[pos]==(byte)'$')
					{
						uint id=BitConverter.ToUInt32(file,pos+1);
						// Block layout: '$', a four-byte id, a four-byte total length that
						// includes this nine-byte header, then the data.
						int length=BitConverter.ToInt32(file,pos+5);
						byte[] data=new byte[length-9];
						Array.Copy(file,pos+9,data,0,data.Length);
						object type=announced[id];
						// A block that no record announced is treated as compressed text: its
						// two-byte zlib header is skipped, the rest is inflated, and the result is
						// appended to text in file order. Blocks announced by 0x81 or 0x87 match
						// no branch and are dropped.
						if(type==null)
							new DeflateStream(new MemoryStream(data,2,data.Length-2),CompressionMode.Decompress).CopyTo(text);
						else if((int)type==0x83)
							offsets=data;
						else if((int)type==0x84)
							titles=data;
						else if((int)type==0x82)
							_cover=new Bitmap(new MemoryStream(data));
						pos+=length;
					}
					else
						throw new Exception(path+" 的格式不正确！");
				}
			}
			catch(ArgumentException)
			{
				// An out-of-range read on a truncated record raises ArgumentException
				// (ArgumentOutOfRangeException derives from it). Clearing the flag turns that into
				// the incomplete-file error below.
				ended=false;
			}
			if(!ended)
				throw new Exception(path+" 不是完整的UMD文件！");
			// The date is built only after the loop, so the year, month and day records may come
			// in any order. An impossible date such as month 13 throws here.
			if(year>0)
				_publishDate=new DateTime(year,month,day);

			//按章节偏移量切分正文
			byte[] all=text.ToArray();
			int count=offsets.Length/4;
			int tpos=0;
			for(int i=0;i<count;i++)
			{
				int start=BitConverter.ToInt32(offsets,i*4);
				// A chapter ends where the next begins, and the last one runs to the end of the
				// text. For example, offsets 0 and 120 over 300 bytes give chapters of 120 and 180
				// bytes, that is 60 and 90 UTF-16 characters.
				int end=(i+1<count)?BitConverter.ToInt32(offsets,i*4+4):all.Length;
				// Titles are stored back to back, each as a one-byte byte count followed by that
				// many UTF-16 bytes, so tpos advances by the count plus one.
				string title=Encoding.Unicode.GetString(titles,tpos+1,titles[tpos]);
				tpos+=titles[tpos]+1;
				_chapters.Add(new Chapter(title,Encoding.Unicode.GetString(all,start,end-start).Replace(LineBreak,"\r\n")));
			}
		}
		#endregion

		#region 保存文件
		/// <summary>
		/// 保存为UMD文件
		/// </summary>
		public void WriteFile(string path)
		{
			if(_title==null||_title.Length==0)
				throw new NoPropertyElementException("书籍没有书名！");
			if(_author==null||_author.Length==0)
				throw new NoPropertyElementException("书籍没有作者！");

			MemoryStream text=new MemoryStream();
			MemoryStream offsets=new MemoryStream();
			MemoryStream titles=new MemoryStream();
			for(int i=0;i<_chapters.Count;i++)
			{
				// The offset is the byte length of the text written so far, so the first chapter
				// starts at 0 and offsets count bytes, not characters.
				offsets.Write(BitConverter.GetBytes((uint)text.Length),0,4);
				byte[] t=Encoding.Unicode.GetBytes(_chapters[i].Title);
				// The one-byte prefix holds the title's length only while the title encodes to at
				// most 255 bytes, that is 127 characters.
				titles.WriteByte((byte)t.Length);
				titles.Write(t,0,t.Length);
				// CRLF is replaced before lone LF, so a CRLF pair becomes one separator instead of
				// CR plus a separator.
				byte[] c=Encoding.Unicode.GetBytes(_chapters[i].Content.Replace("\r\n",LineBreak).Replace("\n",LineBreak));
				text.Write(c,0,c.Length);
			}
			byte[] all=text.ToArray();

			MemoryStream ms=new MemoryStream();
			BinaryWriter w=new BinaryWriter(ms);
			w.Write(Magic);
			WriteChunk(w,0x01,0,new byte[]{1,0,0});
			WriteChunk(w,0x02,0,Encoding.Unicode.GetBytes(_title));
			WriteChunk(w,0x03,0,Encoding.Unicode.GetBytes(_author));
			// Date parts are written as decimal text, matching how Read parses them with
			// int.Parse.
			WriteChunk(w,0x04,0,Encoding.Unicode.GetBytes(_publishDate.Year.ToString()));
			WriteChunk(w,0x05,0,Encoding.Unicode.GetBytes(_publishDate.Month.ToString()));
			WriteChunk(w,0x06,0,Encoding.Unicode.GetBytes(_publishDate.Day.ToString()));
			WriteChunk(w,0x07,0,Encoding.Unicode.GetBytes(_gender));
			WriteChunk(w,0x08,0,Encoding.Unicode.GetBytes(_publisher));
			// Carries the uncompressed text length in bytes.
			WriteChunk(w,0x0B,0,BitConverter.GetBytes((uint)all.Length));
			// Ids count up from here. Each announcing record pre-increments the id and the block
			// that follows reuses it, so offsets get the first id, titles the next, and then the
			// text blocks.
			uint id=0x1000;
			WriteChunk(w,0x83,1,BitConverter.GetBytes(++id));
			WriteBlock(w,id,offsets.ToArray());
			WriteChunk(w,0x84,1,BitConverter.GetBytes(++id));
			WriteBlock(w,id,titles.ToArray());
			MemoryStream blocks=new MemoryStream();
			// Each text block's id is collected into blocks, which is stored later as the block
			// announced by 0x81.
			for(int pos=0;pos<all.Length;pos+=BlockSize)
			{
				blocks.Write(BitConverter.GetBytes(++id),0,4);
				WriteBlock(w,id,Compress(all,pos,Math.Min(BlockSize,all.Length-pos)));
			}
			WriteChunk(w,0xF1,0,new byte[16]);
			// This record takes an id of its own, so the list block announced next gets the id
			// after it.
			WriteChunk(w,0x0A,0,BitConverter.GetBytes(++id));
			WriteChunk(w,0x81,1,BitConverter.GetBytes(++id));
			WriteBlock(w,id,blocks.ToArray());
			if(_cover!=null)
			{
				MemoryStream jpeg=new MemoryStream();
				_cover.Save(jpeg,ImageFormat.Jpeg);
				// Cover payload: a byte set to 1 followed by the four-byte block id, which Read
				// picks up as the record's last four bytes.
				byte[] data=new byte[5];
				data[0]=1;
				BitConverter.GetBytes(++id).CopyTo(data,1);
				WriteChunk(w,0x82,0x10,data);
				WriteBlock(w,id,jpeg.ToArray());
			}
			// The end record holds the total file length: the bytes written so far plus the nine
			// bytes of this record (five header bytes and four payload bytes).
			WriteChunk(w,0x0C,1,BitConverter.GetBytes((uint)ms.Length+9));
			// The file is written only after everything is built, so a failure above leaves no
			// partial file.
			File.WriteAllBytes(path,ms.ToArray());
		}

		/// <summary>
		/// 写功能块：'#'、类型、标志、长度、数据
		/// </summary>
		private static void WriteChunk(BinaryWriter w,ushort type,byte flag,byte[] data)
		{
			w.Write((byte)'#');
			w.Write(type);
			w.Write(flag);
			// The length byte counts the five header bytes plus the data, so a payload longer than
			// 250 bytes does not fit.
			w.Write((byte)(data.Length+5));
			w.Write(data);
		}

		/// <summary>
		/// 写数据块：'$'、编号、长度、数据
		/// </summary>
		private static void WriteBlock(BinaryWriter w,uint id,byte[] data)
		{
			w.Write((byte)'$');
			w.Write(id);
			// Block lengths are a full uint including the nine header bytes, so blocks have no
			// such limit.
			w.Write((uint)(data.Length+9));
			w.Write(data);
		}

		/// <summary>
		/// zlib压缩：两字节头、deflate数据、Adler-32校验
		/// </summary>
		private static byte[] Compress(byte[] data,int offset,int count)
		{
			MemoryStream ms=new MemoryStream();
			// DeflateStream writes raw deflate with no header or checksum, so the zlib header
			// bytes are added by hand before the data.
			ms.WriteByte(0x78);
			ms.WriteByte(0x9C);
			// leaveOpen true keeps ms usable after Close, which flushes the final deflate block
			// before the checksum is appended.
			DeflateStream z=new DeflateStream(ms,CompressionMode.Compress,true);
			z.Write(data,offset,count);
			z.Close();
			// Adler-32 over the uncompressed slice, appended big-endian. For the single byte 97, a
			// becomes 98 and b becomes 98.
			uint a=1,b=0;
			for(int i=offset;i<offset+count;i++)
			{
				a=(a+data[i])%65521;
				b=(b+a)%65521;
			}
			ms.WriteByte((byte)(b>>8));
			ms.WriteByte((byte)b);
			ms.WriteByte((byte)(a>>8));
			ms.WriteByte((byte)a);
			return ms.ToArray();
		}
		#endregion

		#region 导出文本
		/// <summary>
		/// 按指定编码把每一章的名称和内容写入文本文件
		/// </summary>
		public void SaveAsTxtFile(string path,Encoding encoding)
		{
			// Each chapter is written as its title line followed by its content, with no blank
			// line between chapters.
			StreamWriter sw=new StreamWriter(path,false,encoding);
			for(int i=0;i<_chapters.Count;i++)
			{
				sw.WriteLine(_chapters[i].Title);
				sw.WriteLine(_chapters[i].Content);
			}
			sw.Close();
		}
		#endregion
	}
}
