/*
 * Runs the single main form and opens any command-line files once that form has loaded.
 */
using System;
using System.Windows.Forms;

namespace MidaTor
{
	/// <summary>
	/// 程序入口
	/// </summary>
	public class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			frmMain frm=frmMain.GetInstance();
			// 主窗体加载时才读入插件并监听文档切换，所以命令行给出的文件在加载之后再打开
			frm.Load+=delegate { frm.OpenFiles(args); };
			Application.Run(frm);
		}
	}
}
