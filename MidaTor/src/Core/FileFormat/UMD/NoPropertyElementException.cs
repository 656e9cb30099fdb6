/*
 * Thrown by UMD saving when the title or the author is empty.
 */
using System;

namespace MidaTor.Core.FileFormat.UMD
{
	/// <summary>
	/// 书籍缺少UMD文件必须有的属性（书名或作者）
	/// </summary>
	public class NoPropertyElementException : Exception
	{
		public NoPropertyElementException(string message) : base(message)
		{
		}
	}
}
