using System;

namespace MidaTor
{
	/// <summary>
	/// 导出文本文件时可选的编码
	/// </summary>
	public enum EncodingType
	{
		Ansi,
		Unicode,
		BigEndianUnicode,
		UTF8
	}
}
