/*
 * Collects the menus, toolbars and named pop-up menus that addin files contribute, in one instance
 * shared by the whole process. Callers append to the returned lists directly, so entries appear in
 * the order the addin files are built.
 */
using System;
using System.Collections;

namespace MidaTor.Core.Addin
{
	/// <summary>
	/// 插件管理器：汇总所有插件文件定义的菜单、工具条和右键菜单
	/// </summary>
	public class AddinManager
	{
		private static AddinManager _instance=new AddinManager();
		private ArrayList _menuInfos=new ArrayList();
		private ArrayList _toolBars=new ArrayList();
		private Hashtable _menus=new Hashtable();

		private AddinManager()
		{
		}

		public static AddinManager GetInstance()
		{
			return _instance;
		}

		/// <summary>
		/// 主菜单（顶层的MenuCommandInfo）
		/// </summary>
		public ArrayList MenuInfos
		{
			get{return _menuInfos;}
		}

		/// <summary>
		/// 工具条（顶层的MenuCommandInfo，子项是按钮）
		/// </summary>
		public ArrayList ToolBars
		{
			get{return _toolBars;}
		}

		/// <summary>
		/// 取得指定名称的弹出菜单：每个定义了它的插件一项MenuCommandInfo[]
		/// </summary>
		public ArrayList GetMenus(string name)
		{
			// A name asked for the first time gets an empty list, so callers can add to it or read
			// it without a null check.
			if(!_menus.ContainsKey(name))
				_menus.Add(name,new ArrayList());
			return (ArrayList)_menus[name];
		}
	}
}
