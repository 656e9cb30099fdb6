/*
 * Serves images and icons embedded in the executing assembly, mapping a short name to a manifest
 * resource under MidaTor.Resources with a .png or .ico suffix.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace MidaTor.Resources
{
	/// <summary>
	/// 程序内嵌的图片和图标
	/// </summary>
	public class MyResourceManager
	{
		private static MyResourceManager _instance=new MyResourceManager();

		private MyResourceManager()
		{
		}

		public static MyResourceManager GetInstance()
		{
			return _instance;
		}

		/// <summary>
		/// 取得图片（name.png）
		/// </summary>
		public Image GetImageResource(string name)
		{
			// Unlike icons, a missing image is not checked, so the Bitmap constructor throws
			// instead of null being returned.
			return new Bitmap(GetStream(name+".png"));
		}

		/// <summary>
		/// 取得图标（name.ico），没有这个图标时返回null
		/// </summary>
		public Icon GetIconResource(string name)
		{
			Stream s=GetStream(name+".ico");
			return s==null?null:new Icon(s);
		}

		private Stream GetStream(string fileName)
		{
			// GetImageResource("open"), for example, looks up the resource
			// MidaTor.Resources.open.png.
			return Assembly.GetExecutingAssembly().GetManifestResourceStream("MidaTor.Resources."+fileName);
		}
	}
}
