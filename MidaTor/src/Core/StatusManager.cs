/*
 * Caches one IStatus per class name. On first request it tries each loaded assembly in turn until
 * one creates an instance implementing IStatus, so every menu item bound to a name shares that one
 * object.
 */
using System;
using System.Collections;
using System.Reflection;
using MidaTor.AddinInterface;

namespace MidaTor.Core
{
	/// <summary>
	/// 状态管理器：每个状态类只有一个实例，供绑定它的菜单项共用
	/// </summary>
	public class StatusManager
	{
		private static StatusManager _instance=new StatusManager();
		private Hashtable htStatu=new Hashtable();

		private StatusManager()
		{
		}

		public static StatusManager GetInstance()
		{
			return _instance;
		}

		/// <summary>
		/// 取得指定类名的状态对象，第一次取时创建；无法创建时返回null
		/// </summary>
		public IStatus GetStatu(string name)
		{
			// A name that no assembly can create is never cached, so the search repeats on every
			// call and null is returned each time.
			if(!htStatu.ContainsKey(name))
			{
				foreach(Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					// The name must be the full type name including its namespace, and the type
					// needs a public parameterless constructor.
					IStatus statu=asm.CreateInstance(name) as IStatus;
					if(statu!=null)
					{
						htStatu.Add(name,statu);
						break;
					}
				}
			}
			return (IStatus)htStatu[name];
		}
	}
}
