/*
 * Holds the data describing one menu entry: title, command name, description, tooltip, shortcut
 * key, icon name, separator flag, ID, and the Enable, Visuable and Statu values. Every value
 * except the parent and child links is fixed by a constructor and exposed read-only. ChildMenu and
 * ParentMenu are settable, so entries can be arranged into a tree after construction. The class
 * does not keep the two directions consistent, so a caller that sets one link must set the other
 * itself.
 */
namespace MidaTor.AddinInterface
{
    public class MenuCommandInfo
    {
        private bool _enable;
        /// <summary>
        /// Starts as an empty string, so constructors that do not take statu leave Statu empty
        /// rather than null.
        /// </summary>
        private string _statu = "";
        private bool _Visuable;
        private MenuCommandInfo[] _childMenus;
        private string _commandName;
        private string _descript;
        private int _id;
        private string _IconName;
        private bool _isSeparator;
        private MenuCommandInfo _parentMenus;
        private string _shortCutKey;
        private string _title;
        private string _toolTip;

        /// <summary>
        /// Leaves ID at 0, IconName null and IsSeparator false.
        /// </summary>
        public MenuCommandInfo(string title, string commandName, string descript, string tooltip, string shortCutKey)
        {
            this._title = title;
            this._commandName = commandName;
            this._descript = descript;
            this._toolTip = tooltip;
            this._shortCutKey = shortCutKey;
        }

        /// <summary>
        /// Only this constructor sets Statu, Enable and Visuable; every other overload leaves
        /// Enable and Visuable false and Statu empty.
        /// </summary>
        public MenuCommandInfo(int id, string title, string commandName, string descript, string tooltip, string shortCutKey, string iconName, bool isSeparator, string statu, bool enable, bool visuable)
        {
            this._id = id;
            this._title = title;
            this._commandName = commandName;
            this._descript = descript;
            this._toolTip = tooltip;
            this._shortCutKey = shortCutKey;
            this._IconName = iconName;
            this._isSeparator = isSeparator;
            this._statu = statu;
            this._enable = enable;
            this._Visuable = visuable;
        }

        /// <summary>
        /// Works like the five-argument overload but also sets IconName; ID stays 0.
        /// </summary>
        public MenuCommandInfo(string title, string commandName, string descript, string tooltip, string shortCutKey, string iconName)
        {
            this._title = title;
            this._commandName = commandName;
            this._descript = descript;
            this._toolTip = tooltip;
            this._shortCutKey = shortCutKey;
            this._IconName = iconName;
        }

        public MenuCommandInfo(string title, string commandName, string descript, string tooltip, string shortCutKey, string iconName, bool isSeparator)
        {
            this._title = title;
            this._commandName = commandName;
            this._descript = descript;
            this._toolTip = tooltip;
            this._shortCutKey = shortCutKey;
            this._IconName = iconName;
            this._isSeparator = isSeparator;
        }

        /// <summary>
        /// Adds ID to the seven-argument overload; Statu, Enable and Visuable keep their defaults.
        /// </summary>
        public MenuCommandInfo(int id, string title, string commandName, string descript, string tooltip, string shortCutKey, string iconName, bool isSeparator)
        {
            this._id = id;
            this._title = title;
            this._commandName = commandName;
            this._descript = descript;
            this._toolTip = tooltip;
            this._shortCutKey = shortCutKey;
            this._IconName = iconName;
            this._isSeparator = isSeparator;
        }

        public bool Enable =>
            this._enable;

        public bool Visuable =>
            this._Visuable;

        public string Statu =>
            this._statu;

        public int ID =>
            this._id;

        public string Title =>
            this._title;

        public string CommandName =>
            this._commandName;

        public string Descript =>
            this._descript;

        public string ToolTip =>
            this._toolTip;

        public string ShortCutKey =>
            this._shortCutKey;

        public string IconName =>
            this._IconName;

        /// <summary>
        /// Returns null until assigned; the setter stores the array reference as given.
        /// </summary>
        public MenuCommandInfo[] ChildMenu
        {
            get =>
                this._childMenus;
            set =>
                this._childMenus = value;
        }

        /// <summary>
        /// Assigning this does not add the entry to the parent's ChildMenu array.
        /// </summary>
        public MenuCommandInfo ParentMenu
        {
            get =>
                this._parentMenus;
            set =>
                this._parentMenus = value;
        }

        public bool IsSeparator =>
            this._isSeparator;
    }
}
