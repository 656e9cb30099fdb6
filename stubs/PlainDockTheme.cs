// 替身（stand-in）：DockPanelSuite 3.1.1 没有公开的主题，也没有可用的主题包。
// 这个最简单的主题照搬新 DockPanel 自带的各个工厂，只为让文档窗体能够显示；
// 文档没有标签页和标题栏，这是替身的局限。
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace MidaTor
{
	/// <summary>
	/// 代替停靠主题的简单主题
	/// </summary>
	public class PlainDockTheme : ThemeBase
	{
		public PlainDockTheme()
		{
			DockPanelExtender from=new DockPanel().Theme.Extender;
			Extender.AutoHideStripFactory=new AutoHideStripFactory(from.AutoHideStripFactory);
			Extender.AutoHideWindowFactory=from.AutoHideWindowFactory;
			Extender.DockIndicatorFactory=from.DockIndicatorFactory;
			Extender.DockOutlineFactory=from.DockOutlineFactory;
			Extender.DockPaneCaptionFactory=from.DockPaneCaptionFactory;
			Extender.DockPaneFactory=from.DockPaneFactory;
			Extender.DockPaneSplitterControlFactory=from.DockPaneSplitterControlFactory;
			Extender.DockPaneStripFactory=from.DockPaneStripFactory;
			Extender.DockWindowFactory=from.DockWindowFactory;
			Extender.FloatWindowFactory=from.FloatWindowFactory;
			Extender.PaneIndicatorFactory=from.PaneIndicatorFactory;
			Extender.PanelIndicatorFactory=from.PanelIndicatorFactory;
			Extender.WindowSplitterControlFactory=from.WindowSplitterControlFactory;
		}

		/// <summary>
		/// 处理 Mono 下的两个问题：Mono 不按 Region 裁剪自动隐藏条，它会盖住底部的窗格，所以建好后放到最底层；
		/// Mono 下没有焦点钩子，再显示一个文档时 ActiveDocument 不变，所以显示之后让停靠面板重新计算
		/// </summary>
		private class AutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
		{
			private DockPanelExtender.IAutoHideStripFactory inner;

			public AutoHideStripFactory(DockPanelExtender.IAutoHideStripFactory inner)
			{
				this.inner=inner;
			}

			public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
			{
				AutoHideStripBase strip=inner.CreateAutoHideStrip(panel);
				strip.HandleCreated+=delegate { strip.SendToBack(); };
				panel.ContentAdded+=delegate
				{
					if(panel.IsHandleCreated)
						panel.BeginInvoke(new MethodInvoker(delegate { panel.SuspendLayout(true); panel.ResumeLayout(true,true); }));
				};
				return strip;
			}
		}
	}
}
