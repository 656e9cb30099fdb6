/*
 * Holds the display and command data for one menu entry: title, command name, description, tooltip
 * and shortcut key are fixed at construction and exposed read-only, while the parent link can be
 * set afterwards to place the entry under another entry.
 */
namespace MidaTor.AddinInterface
{
    public class MenuCommandInfo
    {
        private readonly string _descript;
        private readonly string _toolTip;
        private readonly string _shortCutKey;
        private MenuCommandInfo[] _childMenus;
        private MenuCommandInfo _parentMenus;
        private readonly string _title;
        private readonly string _commandName;

        /// <summary>
        /// Stores the arguments unchanged; nothing is validated, so any of them may be null.
        /// </summary>
        public MenuCommandInfo(string title, string commandName, string descript, string tooltip, string shortCutKey)
        {
            _title = title;
            _commandName = commandName;
            _descript = descript;
            _toolTip = tooltip;
            _shortCutKey = shortCutKey;
        }

        public string Title
        {
            get { return _title; }
        }

        public string CommandName
        {
            get { return _commandName; }
        }

        public string Descript
        {
            get { return _descript; }
        }

        public string ToolTip
        {
            get { return _toolTip; }
        }

        public string ShortCutKey
        {
            get { return _shortCutKey; }
        }

        public MenuCommandInfo[] ChildMenu
        {
            get { return _childMenus; }
        }

        public MenuCommandInfo ParentMenu
        {
            get { return _parentMenus; }
            // Setting this replaces any previous parent, and assigning null detaches the entry.
            set { _parentMenus = value; }
        }
    }
}
