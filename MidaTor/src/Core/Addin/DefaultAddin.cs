/*
 * Reads one addin XML file and feeds its contents into the shared AddinManager. Build loads the
 * document and records the Import assembly paths, resolved against the addin file's own folder. It
 * then turns each MainMenu/Menu, ToolBar and PopMenu element into a MenuCommandInfo tree through
 * the recursive BuildMenu. DllNames stays an empty array until Build has run.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MidaTor.AddinInterface;

namespace MidaTor.Core.Addin
{
	/// <summary>
	/// 一个插件文件(*.addin)：读取其中的程序集、主菜单、工具条和弹出菜单
	/// </summary>
	public class DefaultAddin
	{
		private string _fileName;
		private string[] _dllNames=new string[0];

		public DefaultAddin(string fileName)
		{
			_fileName=fileName;
		}

		/// <summary>
		/// 插件文件中列出的程序集（完整路径）
		/// </summary>
		public string[] DllNames
		{
			get{return _dllNames;}
		}

		/// <summary>
		/// 读取插件文件，把菜单加到插件管理器中
		/// </summary>
		public void Build()
		{
			XmlDocument doc=new XmlDocument();
			doc.Load(_fileName);
			// Assembly paths are relative to the addin file, not the working directory: an Import
			// with Assembly a.dll resolves to the folder holding the addin file plus a.dll.
			string folder=Path.GetDirectoryName(Path.GetFullPath(_fileName));

			XmlNodeList nodes=doc.SelectNodes("/Addin/Runtime/Import");
			_dllNames=new string[nodes.Count];
			for(int i=0;i<nodes.Count;i++)
				_dllNames[i]=Path.Combine(folder,((XmlElement)nodes[i]).GetAttribute("Assembly"));

			foreach(XmlElement e in doc.SelectNodes("/Addin/MainMenu/Menu"))
				AddinManager.GetInstance().MenuInfos.Add(BuildMenu(e));
			foreach(XmlElement e in doc.SelectNodes("/Addin/ToolBar"))
				AddinManager.GetInstance().ToolBars.Add(BuildMenu(e));
			// For a pop-up, only the children of the PopMenu element are kept, added as one array
			// per addin under that name, so several addins can extend the same pop-up.
			foreach(XmlElement e in doc.SelectNodes("/Addin/PopMenu"))
				AddinManager.GetInstance().GetMenus(e.GetAttribute("Name")).Add(BuildMenu(e).ChildMenu);
		}

		/// <summary>
		/// 由一个元素生成菜单项，子元素Menu成为它的子菜单
		/// </summary>
		private MenuCommandInfo BuildMenu(XmlElement e)
		{
			// A missing ID becomes 0, and a non-numeric one makes int.Parse throw and aborts
			// Build. IsSeparator is on only for the exact text "true", while Enable and Visuable
			// stay on unless the text is exactly "false". A bare Menu element therefore gives an
			// enabled, visible, non-separator item.
			MenuCommandInfo mci=new MenuCommandInfo(
				e.HasAttribute("ID")?int.Parse(e.GetAttribute("ID")):0,
				e.GetAttribute("Title"),
				e.GetAttribute("CommandName"),
				e.GetAttribute("Descript"),
				e.GetAttribute("ToolTip"),
				e.GetAttribute("ShortCutKey"),
				e.GetAttribute("IconName"),
				e.GetAttribute("IsSeparator")=="true",
				e.GetAttribute("Statu"),
				e.GetAttribute("Enable")!="false",
				e.GetAttribute("Visuable")!="false");
			XmlNodeList children=e.SelectNodes("Menu");
			if(children.Count>0)
			{
				mci.ChildMenu=new MenuCommandInfo[children.Count];
				for(int i=0;i<children.Count;i++)
				{
					mci.ChildMenu[i]=BuildMenu((XmlElement)children[i]);
					// Each child gets a back link to its parent, so the tree can be walked both
					// ways.
					mci.ChildMenu[i].ParentMenu=mci;
				}
			}
			return mci;
		}
	}
}
