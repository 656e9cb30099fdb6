using System;

namespace MidaTor.Core.FileFormat.UMD
{
	/// <summary>
	/// 章节
	/// </summary>
	public class Chapter
	{
		private string _title;
		private string _content;

		public Chapter(string title,string content)
		{
			_title=title;
			_content=content;
		}

		/// <summary>
		/// 章节名称
		/// </summary>
		public string Title
		{
			get{return _title;}
			set{_title=value;}
		}

		/// <summary>
		/// 章节内容
		/// </summary>
		public string Content
		{
			get{return _content;}
			set{_content=value;}
		}

		/// <summary>
		/// 章节列表中显示章节名称
		/// </summary>
		public override string ToString()
		{
			return _title;
		}
	}
}
