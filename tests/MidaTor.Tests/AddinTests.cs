/*
 * Loads the add-in file shipped beside the program and checks that the menu, toolbar and pop-up
 * entries it builds fit the program's own types. The first test works in the test host on the
 * AddinManager singleton that DefaultAddin.Build fills. The other two start the program in a
 * process of its own through Ui.RanInProgram and return at once in the host. There they check that
 * bad command or status names are reported, and that edit items follow whether a book is open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MidaTor.AddinInterface;
using MidaTor.Core;
using MidaTor.Core.Addin;
using Xunit;

namespace MidaTor.Tests
{
    public class AddinTests
    {
        /// <summary>
        /// Flattens a menu tree depth-first, each parent before its children; a null ChildMenu
        /// counts as no children.
        /// </summary>
        private static IEnumerable<MenuCommandInfo> Tree(IEnumerable<MenuCommandInfo> items) =>
            items.SelectMany(m => new[] { m }.Concat(Tree(m.ChildMenu ?? new MenuCommandInfo[0])));

        [Fact]
        public void ShippedAddinReachesEveryCommandAndNamesOnlyStatusesOfTheProgram()
        {
            // The add-in file is looked up in the folder of the program assembly, not in the test
            // host's folder.
            string file = Path.Combine(Path.GetDirectoryName(typeof(frmMain).Assembly.Location), "MidaTor.addin");
            var addin = new DefaultAddin(file);
            addin.Build();
            // The shipped add-in names no extra assemblies, so every command must come from the
            // program itself.
            Assert.Empty(addin.DllNames);

            var manager = AddinManager.GetInstance();
            var tops = manager.MenuInfos.Cast<MenuCommandInfo>().Concat(manager.ToolBars.Cast<MenuCommandInfo>())
                .Concat(manager.GetMenus("ContentPopMenu").Cast<MenuCommandInfo[]>().SelectMany(a => a)).ToList();
            // Distinct keeps first-seen order, so this also fixes the order of the three top
            // menus.
            Assert.Equal(new[] { "文件(&F)", "编辑(&E)", "帮助(&H)" }, manager.MenuInfos.Cast<MenuCommandInfo>().Select(m => m.Title).Distinct());
            var items = Tree(tops).ToList();
            foreach (var m in items.Where(m => m.CommandName.Length > 0))
                Assert.IsAssignableFrom<ICommand>(typeof(frmMain).Assembly.CreateInstance(m.CommandName));
            foreach (var m in items.Where(m => m.Statu.Length > 0))
                Assert.NotNull(StatusManager.GetInstance().GetStatu(m.Statu));
            foreach (var m in items)
                Assert.True(m.ShortCutKey.Length == 0 || Enum.IsDefined(typeof(Shortcut), m.ShortCutKey), m.ShortCutKey);
            Assert.All(items.Where(m => m.ParentMenu != null), m => Assert.Contains(m, m.ParentMenu.ChildMenu));

            var commands = typeof(frmMain).Assembly.GetTypes().Where(t => typeof(ICommand).IsAssignableFrom(t)).Select(t => t.FullName);
            // The reverse check: each ICommand type in the program assembly is reached by at least
            // one menu or toolbar item.
            Assert.Empty(commands.Except(items.Select(m => m.CommandName)));
            var bar = (MenuCommandInfo)manager.ToolBars[0];
            // IDs must be unique across the first toolbar and its buttons.
            var ids = new[] { bar }.Concat(bar.ChildMenu).Select(m => m.ID).ToList();
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }

        [Fact]
        public void WrongCommandOrStatusNameIsReported()
        {
            if (Ui.RanInProgram(this))
                return;
            // Builds an item that differs only in command and status name; every other argument is
            // fixed.
            MenuCommandInfo Item(string command, string statu) =>
                new MenuCommandInfo(0, "错", command, "", "", "", "", false, statu, true, true);

            var ex = Assert.Throws<Exception>(() => new MenuClick(Item("MidaTor.Commands.NoSuchCommand", "")).MenuItemClick(null, EventArgs.Empty));
            Assert.Contains("不能创建", ex.Message);
            // The type exists but is not a command, so creating it succeeds and the cast check
            // fails with another message.
            ex = Assert.Throws<Exception>(() => new MenuClick(Item("MidaTor.Toolkit", "")).MenuItemClick(null, EventArgs.Empty));
            Assert.Contains("不是ICommand接口的实例", ex.Message);
            ex = Assert.Throws<Exception>(() => new MenuStatu(Item("", "MidaTor.Core.NoSuchStatus"), null));
            Assert.Contains("不能创建", ex.Message);
            // For a type that is not a status, GetStatu returns null instead of throwing.
            Assert.Null(StatusManager.GetInstance().GetStatu("MidaTor.Toolkit"));
        }

        [Fact]
        public void EditItemsFollowTheEditStatusAsBooksOpenAndClose()
        {
            if (Ui.RanInProgram(this))
                return;
            {
                // Index 1 is the edit menu, going by the order asserted in the first test.
                MenuItem edit = Ui.Window.Menu.MenuItems[1];
                MenuItem save = Ui.Window.Menu.MenuItems[0].MenuItems.Cast<MenuItem>().First(m => m.Text.StartsWith("保存"));
                // No book is open yet, so the edit status hides and disables both items.
                Assert.False(edit.Enabled || edit.Visible || save.Enabled || save.Visible);

                var content = new DocContent();
                Ui.Window.ShowContent(content);
                Assert.True(edit.Enabled && edit.Visible && save.Enabled && save.Visible);

                content.Close();
                Assert.False(edit.Enabled || edit.Visible || save.Enabled || save.Visible);
            }
        }
    }
}
