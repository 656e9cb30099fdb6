/*
 * Links menu definitions to live controls. MenuStatu subscribes to the named status object and
 * copies its Enable and Visuable flags onto a menu item, toolbar or toolbar button whenever it
 * reports a change. MenuClick creates the named command by reflection and runs it on each click.
 * Both read their names from a MenuCommandInfo and do nothing when the name is empty.
 */
using System;
using Resources=MidaTor.Resources;
using System.Windows.Forms;
using Core=MidaTor.Core;
using AddinInterface=MidaTor.AddinInterface;

namespace MidaTor
{
	#region MenuStatu
	/// <summary>
	/// 菜单项状态，包括是否启用和是否可见，以及监听状态的变化
	/// </summary>
	internal class MenuStatu
	{
		#region 声明
		private AddinInterface.MenuCommandInfo _MenuInfo; //菜单对象
		private object _item; //菜单项
		private object statu;//监听对象
		#endregion

		public AddinInterface.MenuCommandInfo MenuInfo
		{
			get{return this._MenuInfo;}
		}

		#region MenuStatu
		/// <summary>
		/// 监听状态
		/// </summary>
		public MenuStatu(AddinInterface.MenuCommandInfo mci,object item)
		{
			_MenuInfo=mci;
			_item=item;
			// Init throws when a status name is given but cannot be resolved or is not an IStatus,
			// so a bad definition fails while the menu is built.
			Init();
		}

		private void Init()
		{
			if(_MenuInfo.Statu.Length>0)
			{
				statu=Core.StatusManager.GetInstance().GetStatu(_MenuInfo.Statu);
				if(statu==null)
				{
					throw new Exception("不能创建" + _MenuInfo.Statu + "类的实例!");
				}

				// The event subscription also keeps this object alive, since callers create it
				// without storing it.
				if(statu is AddinInterface.IStatus)
				{
					((AddinInterface.IStatus)statu).StatuChanged+=new EventHandler(MenuStatu_StatuChanged);
				}
				else
				{
					throw new Exception("您所定义的" + _MenuInfo.Statu + "类不是IStatus接口的实例！");
				}
			}
		}
		#endregion

		#region MenuStatu_StatuChanged
		/// <summary>
		/// 状态发生改变的操作
		/// </summary>
		private void MenuStatu_StatuChanged(object sender,EventArgs e)
		{
			// Checked type by type; an item of any other type is left unchanged.
			if(_item is MenuItem)
			{
				((MenuItem)_item).Enabled=((AddinInterface.IStatus)statu).Enable;
				((MenuItem)_item).Visible=((AddinInterface.IStatus)statu).Visuable;
			}

			if(_item is ToolBar)
			{
				((ToolBar)_item).Enabled=((AddinInterface.IStatus)statu).Enable;
				((ToolBar)_item).Visible=((AddinInterface.IStatus)statu).Visuable;
			}

			if(_item is ToolBarButton)
			{
				((ToolBarButton)_item).Enabled=((AddinInterface.IStatus)statu).Enable;
				((ToolBarButton)_item).Visible=((AddinInterface.IStatus)statu).Visuable;
			}
		}
		#endregion
	}
	#endregion

	#region MenuClick
	/// <summary>
	/// 菜单的操作
	/// </summary>
	internal class MenuClick
	{
		#region 声明
		private AddinInterface.MenuCommandInfo _MenuInfo; //菜单对象
		public AddinInterface.MenuCommandInfo MenuInfo
		{
			get{return this._MenuInfo;}
		}
		#endregion

		#region MenuClick
		public MenuClick(AddinInterface.MenuCommandInfo mci)
		{
			_MenuInfo=mci;
		}

		public void MenuItemClick(object sender, EventArgs e)
		{
			if(_MenuInfo.CommandName.Length>0)
			{
				// Searches the calling, entry and executing assemblies in that order.
				// CreateInstance returns null when the type is not found and needs a public
				// parameterless constructor.
				object o=System.Reflection.Assembly.GetCallingAssembly().CreateInstance(_MenuInfo.CommandName);
				if(o==null)
				{
					o=System.Reflection.Assembly.GetEntryAssembly().CreateInstance(_MenuInfo.CommandName);
				}
				if(o==null)
				{
					o=System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(_MenuInfo.CommandName);
				}
				if(o==null)
				{
					throw new Exception("不能创建" + _MenuInfo.CommandName + "类的实例!");
				}
				// A new command object is created and run on every click, so commands keep no
				// state between clicks.
				if(o is AddinInterface.ICommand)
				{
					((AddinInterface.ICommand)o).Run();
				}
				else
				{
					throw new Exception("您所定义的" + _MenuInfo.CommandName + "类不是ICommand接口的实例！");
				}
			}
		}
		#endregion
	}
	#endregion
}
