using System;
using System.Windows.Forms;

namespace MidaTor
{
	/// <summary>
	/// 公用的小工具
	/// </summary>
	public class Toolkit
	{
		/// <summary>
		/// 设置或取消等待光标
		/// </summary>
		public static void SetCusorWait(bool wait)
		{
			Cursor.Current=wait?Cursors.WaitCursor:Cursors.Default;
		}

		/// <summary>
		/// 显示错误信息
		/// </summary>
		public static void ShowError(Exception ex)
		{
			MessageBox.Show(ex.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
	}
}
