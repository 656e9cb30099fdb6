/*
 * Main window of the program, reached through a lazily created singleton. On load it scans the
 * startup folder for add-in files, builds them and loads their assemblies. It then builds menus
 * and toolbars from the add-in manager's definitions, wiring each item to MenuClick and to
 * MenuStatu for status-driven enabling. Opened files become documents in a dock panel, and a
 * change of active document switches the edit status on or off. Text files, whether opened or
 * dropped, go through a modal edit dialog instead of becoming documents.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Core=MidaTor.Core;
using AddinInterface=MidaTor.AddinInterface;
using Resources=MidaTor.Resources;
using WeifenLuo.WinFormsUI.Docking;

namespace MidaTor
{
	/// <summary>
	/// 主窗体
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		#region 声明
		/// <summary>
		/// Search pattern for add-in definition files in the startup folder.
		/// </summary>
		const string ExtName="*.addin";
		private MainMenu mainMenu1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.ImageList imageList1;
		private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Instance created on the first GetInstance call.
		/// </summary>
		private static frmMain _frm=null;

		private string curFolder;
		ArrayList addins=null;
		Hashtable htMenu=new Hashtable();
		/// <summary>
		/// Holds toolbars and toolbar buttons by ID; Hashtable.Add throws on a repeated ID, so IDs
		/// must be unique across both.
		/// </summary>
		Hashtable htToolBar=new Hashtable();
		#endregion

		#region 构造函数
		/// <summary>
		/// Private, so the form is only obtained through GetInstance.
		/// </summary>
		private frmMain()
		{
			InitializeComponent();
			this.Load+=new EventHandler(frmMain_Load);
			this.AllowDrop=true;
			this.DragDrop+=new DragEventHandler(frmMain_DragDrop);
			this.DragEnter+=new DragEventHandler(frmMain_DragEnter);
		}
		#endregion

		#region 事件
		/// <summary>
		/// 拖拦鼠标到窗体中改变指针类型
		/// </summary>
		public void frmMain_DragEnter(object sender,System.Windows.Forms.DragEventArgs e)
		{
			//判断拖拦的是否文件
			bool b=e.Data.GetDataPresent(DataFormats.FileDrop);
			// Only the first dropped file is checked; a file with another extension gets no effect
			// assigned.
			if(b)
			{
				//判断文件类型
				string filename =((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();//路径的字符数组
				FileInfo fi=new FileInfo(filename);
				b=fi.Extension.ToUpper()==".TXT"||fi.Extension.ToUpper()==".UMD";
				if(b)e.Effect=DragDropEffects.Link;
			}
			else
				e.Effect=DragDropEffects.None;
		}

		public void frmMain_DragDrop(object sender,System.Windows.Forms.DragEventArgs e)
		{
			// Only the first dropped file is opened, even when several are dropped.
			string filename =((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();//路径的字符数组
			OpenFiles(new string[]{filename});
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// The working folder starts as the startup folder.
			curFolder=Application.StartupPath;
			// Swaps in the shared image list, so ImageIndex values from ImageListManager point
			// into the list the toolbars use.
			imageList1=ImageListManager.GetInstance().BarImageList;
			// Add-ins are built and their assemblies loaded before menus and toolbars are read
			// from the add-in manager.
			InitAddins();
			LoadMenu();
			LoadToolBar();

			dockPanel1.ActiveDocumentChanged += new EventHandler(dockPanel1_ActiveDocumentChanged);

			//加载文件列表
			frmWorkFolder frm=new frmWorkFolder();
			// The work folder window is docked at the bottom of the dock panel.
			frm.Show(dockPanel1,WeifenLuo.WinFormsUI.Docking.DockState.DockBottom);

			Toolkit.SetCusorWait(false);
		}
		#endregion

		#region OpenFiles
		/// <summary>
		/// 打开指定的文件
		/// </summary>
		public void OpenFiles(string[] files)
		{
			// A null array does nothing; an exception stops the loop, so later files are not
			// opened.
			if(files!= null)
			{
				try
				{
					Toolkit.SetCusorWait(true);
					for(int i=0;i<files.Length;i++)
					{
						FileInfo fi=new FileInfo(files[i]);
						if(fi.Extension.ToUpper()==".TXT")
						{
							frmEditFile frm=new frmEditFile();
							frm.LoadTxtFile(files[i]);
							// Modal, so the loop waits here until the edit dialog closes and is
							// disposed.
							frm.ShowDialog();
							frm.Dispose();
						}
						else
						{
							DocContent content=new DocContent(files[i]);
							frmMain.GetInstance().ShowContent(content);
						}
					}
					Toolkit.SetCusorWait(false);
				}
				catch(Exception ex)
				{
					Toolkit.SetCusorWait(false);
					Toolkit.ShowError(ex);
				}
			}
		}
		#endregion

		#region 公开方法及属性
		/// <summary>
		/// 获取操作对象
		/// </summary>
		public static frmMain GetInstance()
		{
			// Creates the form on first use; later calls return the same instance.
			if(_frm==null)
				_frm=new frmMain();
			return _frm;
		}

		/// <summary>
		/// 获取嵌入的停靠窗体容器
		/// </summary>
		public DockPanel DockContainer
		{
			get{return this.dockPanel1;}
		}

		/// <summary>
		/// 当前工作目录
		/// </summary>
		public string CurFolder
		{
			get{return curFolder;}
			set{curFolder=value;}
		}

		/// <summary>
		/// 获取当前框中的文件对象(如果没有，会抛出异常)
		/// </summary>
		public DocContent ActiveContent
		{
			get
			{
				if(dockPanel1.ActiveDocument==null)
					throw new Exception("还没有打开文件！");
				// The cast assumes every document in the dock panel is a DocContent.
				return (DocContent)dockPanel1.ActiveDocument;
			}
		}
		#endregion

		#region ParseShortcut
		/// <summary>
		/// 将快捷键数据转换成shortcut
		/// </summary>
		private Shortcut ParseShortcut(string shortcutString) 
		{
			// An empty or missing key means no shortcut.
			if(shortcutString == null||shortcutString == "") 
				return Shortcut.None;
			
			try 
			{
				// The name must match a Shortcut member exactly, e.g. "CtrlS" gives
				// Shortcut.CtrlS; any other text is rethrown with a configuration message.
				return (Shortcut) System.Enum.Parse(typeof(Shortcut), shortcutString);
			} 
				catch (Exception ex) 
			{
				throw new Exception("快捷键配置不正确" + ex.Message, ex);
			}
		}
		#endregion

		#region ShowContent
		/// <summary>
		/// 显示窗体
		/// </summary>
		public void ShowContent(DocContent content)
		{
			content.Show(this.dockPanel1);
		}
		#endregion

		#region 自动生成代码
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			this.dockPanel1.Theme = new PlainDockTheme();
			this.SuspendLayout();
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 246);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(496, 20);
			this.statusBar1.TabIndex = 0;
			// 
			// dockPanel1
			// 
			this.dockPanel1.ActiveAutoHideContent = null;
			this.dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dockPanel1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.dockPanel1.Location = new System.Drawing.Point(0, 0);
			this.dockPanel1.Name = "dockPanel1";
			this.dockPanel1.Size = new System.Drawing.Size(496, 246);
			this.dockPanel1.TabIndex = 1;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(496, 266);
			this.Controls.Add(this.dockPanel1);
			this.Controls.Add(this.statusBar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.Text = "MidaTor";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);

		}
		#endregion

		#region LoadMenu
		/// <summary>
		/// 加载菜单
		/// </summary>
		private void LoadMenu()
		{
			// Each top-level definition becomes a main-menu item; entries that are not
			// MenuCommandInfo are skipped.
			for(int i=0;i<Core.Addin.AddinManager.GetInstance().MenuInfos.Count;i++)
			{
				AddinInterface.MenuCommandInfo mci=Core.Addin.AddinManager.GetInstance().MenuInfos[i] as AddinInterface.MenuCommandInfo;
				if(mci==null)continue;
				
				MenuItem mi=BuildMenu(mci);
				if(mci.Statu.Length>0)
				{
					// Initial flags come straight from the status object; if GetStatu returns null
					// here, reading Enable throws.
					mi.Enabled=Core.StatusManager.GetInstance().GetStatu(mci.Statu).Enable;
					mi.Visible=Core.StatusManager.GetInstance().GetStatu(mci.Statu).Visuable;
				}
				// Not stored, because the status event subscription is what keeps it working.
				new MenuStatu(mci,mi);
				mainMenu1.MenuItems.Add(mi);
			}
		}
		#endregion

		#region LoadToolBar
		/// <summary>
		/// 加载工具条
		/// </summary>
		private void LoadToolBar()
		{
			for(int i=0;i<Core.Addin.AddinManager.GetInstance().ToolBars.Count;i++)
			{
				AddinInterface.MenuCommandInfo mci=Core.Addin.AddinManager.GetInstance().ToolBars[i] as AddinInterface.MenuCommandInfo;
				if(mci==null)continue;
				
				// Each toolbar definition becomes its own ToolBar control added to the form.
				ToolBar tbar=BuildToolBar(mci);
				tbar.BorderStyle=BorderStyle.None;
				tbar.Appearance=	ToolBarAppearance.Flat;
				htToolBar.Add(mci.ID,tbar);
				this.Controls.Add(tbar);
				if(mci.Statu.Length>0)
				{
					tbar.Enabled=Core.StatusManager.GetInstance().GetStatu(mci.Statu).Enable;
					tbar.Visible=Core.StatusManager.GetInstance().GetStatu(mci.Statu).Visuable;
				}
			}
		}
		#endregion

		#region 生成菜单
		/// <summary>
		/// 生成菜单
		/// </summary>
		/// <param name="mci"></param>
		public MenuItem BuildMenu(AddinInterface.MenuCommandInfo mci)
		{
			MenuItem mi=new MenuItem();
			
			// A separator gets no handler, children or status binding.
			if(mci.IsSeparator)
			{
				mi.Text="-";
				return mi;
			}
			
			mi.Text=mci.Title;
			mi.Shortcut=ParseShortcut(mci.ShortCutKey);
			mi.ShowShortcut=true;
			
			// Each item gets its own MenuClick holding its definition.
			mi.Click+=new EventHandler(new MenuClick(mci).MenuItemClick);

			// Builds child menus recursively, each with its own handler and status binding.
			if(mci.ChildMenu!=null)
				for(int i=0;i<mci.ChildMenu.Length;i++)
				{
					mi.MenuItems.Add(BuildMenu(mci.ChildMenu[i]));
				}
			
			if(mci.Statu.Length>0)
			{
				mi.Enabled=Core.StatusManager.GetInstance().GetStatu(mci.Statu).Enable;
				mi.Visible=Core.StatusManager.GetInstance().GetStatu(mci.Statu).Visuable;
			}

			new MenuStatu(mci,mi);
			
			return mi;
		}
		#endregion
		
		#region 生成工具条
		/// <summary>
		/// 生成工具条
		/// </summary>
		/// <param name="mci"></param>
		private ToolBar BuildToolBar(AddinInterface.MenuCommandInfo mci)
		{
			ToolBar bar=new ToolBar();
			bar.ImageList=imageList1;
			// ChildMenu is read without a null check, so a toolbar definition must list its
			// buttons.
			for(int i=0;i<mci.ChildMenu.Length;i++)
			{
				ToolBarButton bt=new ToolBarButton();
				if(mci.ChildMenu[i].IsSeparator)
				{
					bt.Style=ToolBarButtonStyle.Separator;
				}
				else
				{
					bt.Text=mci.ChildMenu[i].Title;
					// The Tag carries the definition so bar_ButtonClick can find the command to
					// run.
					bt.Tag=mci.ChildMenu[i];
					bt.ImageIndex=ImageListManager.GetInstance().GetImageIndex(mci.ChildMenu[i].IconName);
				}
				new MenuStatu(mci.ChildMenu[i],bt);
				htToolBar.Add(mci.ChildMenu[i].ID,bt);
				bar.Buttons.Add(bt);
				if(mci.ChildMenu[i].Statu.Length>0)
				{
					bt.Enabled=Core.StatusManager.GetInstance().GetStatu(mci.ChildMenu[i].Statu).Enable;
					bt.Visible=Core.StatusManager.GetInstance().GetStatu(mci.ChildMenu[i].Statu).Visuable;
				}
				
			}
			// One handler per bar dispatches clicks for all its buttons.
			bar.ButtonClick+=new ToolBarButtonClickEventHandler(bar_ButtonClick);
			new MenuStatu(mci,bar);
			return bar;
		}
		#endregion

		#region 扫描插件
		/// <summary>
		/// 初始化插件
		/// </summary>
		private void InitAddins()
		{
			// Reads only the top level of the startup folder; with no add-in file, loading stops
			// with an error.
			string[] files = Directory.GetFiles(Application.StartupPath , ExtName);
			if(files.Length<1)
				throw new Exception("运行目录下没有插件文件，请检查您的程序是否安装正确！");
			addins=new ArrayList();
			for(int j=0;j<files.Length;j++)
			{
				Core.Addin.DefaultAddin addin=new Core.Addin.DefaultAddin(files[j]);
				addin.Build();
				addins.Add(addin);
				
				for(int i=0;i<addin.DllNames.Length;i++)
				{
					// Loads each DLL listed by the add-in into the process.
					Assembly.LoadFrom(addin.DllNames[i]);
				}
			}
		}
		#endregion
		
		#region bar_ButtonClick
		/// <summary>
		/// 触发工具条上的按钮
		/// </summary>
		private void bar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Separator buttons have no Tag, so clicks on them are ignored.
			if(e.Button.Tag!=null)
			{
				MidaTor.AddinInterface.MenuCommandInfo mci=e.Button.Tag as MidaTor.AddinInterface.MenuCommandInfo;
				if(mci!=null)
				{
					MenuClick mc=new MenuClick(mci);
					mc.MenuItemClick(e.Button,e);
				}
			}
		}
		#endregion

		#region dockPanel1_ActiveDocumentChanged
		private void dockPanel1_ActiveDocumentChanged(object sender, EventArgs e)
		{
			// With no active document the edit status is disabled and hidden; otherwise it is
			// enabled and shown.
			if(dockPanel1.ActiveDocument==null)
			{
				Core.StatusManager.GetInstance().GetStatu("MidaTor.Core.EditStatus").Enable=false;
				Core.StatusManager.GetInstance().GetStatu("MidaTor.Core.EditStatus").Visuable=false;
			}
			else
			{
				Core.StatusManager.GetInstance().GetStatu("MidaTor.Core.EditStatus").Enable=true;
				Core.StatusManager.GetInstance().GetStatu("MidaTor.Core.EditStatus").Visuable=true;
			}
		}
		#endregion
	}
}
