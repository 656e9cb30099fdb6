/*
 * Typed list of chapters in book order. Remove(string) deletes only the first chapter whose title
 * matches exactly, and does nothing when none matches.
 */
using System;
using System.Collections;

namespace MidaTor.Core.FileFormat.UMD
{
	/// <summary>
	/// 章节集合
	/// </summary>
	public class Chapters : CollectionBase
	{
		public Chapter this[int index]
		{
			get{return (Chapter)List[index];}
		}

		public void Add(Chapter chapter)
		{
			List.Add(chapter);
		}

		public void Insert(int index,Chapter chapter)
		{
			List.Insert(index,chapter);
		}

		/// <summary>
		/// 删除指定名称的章节
		/// </summary>
		public void Remove(string title)
		{
			for(int i=0;i<Count;i++)
			{
				if(this[i].Title==title)
				{
					RemoveAt(i);
					return;
				}
			}
		}
	}
}
