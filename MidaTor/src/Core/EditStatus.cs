/*
 * Holds an enabled flag and a visible flag, both starting false, and raises StatuChanged after
 * every assignment to either, even when the value does not change.
 */
using System;
using MidaTor.AddinInterface;

namespace MidaTor.Core
{
	/// <summary>
	/// 编辑状态：有打开的书籍时可用并可见，启动时还没有书籍，所以不可用也不可见
	/// </summary>
	public class EditStatus : IStatus
	{
		private bool _enable=false;
		private bool _visuable=false;

		public event EventHandler StatuChanged;

		public bool Enable
		{
			get{return _enable;}
			set
			{
				_enable=value;
				OnStatuChanged();
			}
		}

		public bool Visuable
		{
			get{return _visuable;}
			set
			{
				_visuable=value;
				OnStatuChanged();
			}
		}

		private void OnStatuChanged()
		{
			if(StatuChanged!=null)
				StatuChanged(this,EventArgs.Empty);
		}
	}
}
