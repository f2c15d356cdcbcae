// Stand-in for the frame's popup menu: a default name, names in other cultures and the items it
// holds. The names are archived by culture name.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{02f1d185-0d92-4d41-9cd1-6008770c20ef}")]
    public class PopupMenuItem : MenuItem, IPopupMenuItem2
    {
        [DefaultSerialization("DefaultName")]
        string _stDefaultName;

        [DefaultSerialization("Items")]
        MenuItemList _items = new MenuItemList();

        [DefaultSerialization("LocalizedNames")]
        Dictionary<string, string> _archivedNames = new Dictionary<string, string>();

        readonly Dictionary<CultureInfo, string> _localizedNames = new Dictionary<CultureInfo, string>();

        public PopupMenuItem()
        {
            _items.Owner = this;
        }

        public PopupMenuItem(string stDefaultName)
            : this()
        {
            _stDefaultName = stDefaultName;
        }

        public IList<IMenuItemBase> Items
        {
            get { return _items; }
        }

        public IDictionary<CultureInfo, string> LocalizedNames
        {
            get { return _localizedNames; }
        }

        public string DefaultName
        {
            get { return _stDefaultName; }
        }

        public void SetDefaultName(string defaultText)
        {
            _stDefaultName = defaultText;
        }

        /// <summary>The name in the culture or the nearest parent culture; else the default name, or null without the fallback.</summary>
        public string GetLocalizedText(CultureInfo culture, bool bFallBackToDefaultName)
        {
            for (CultureInfo c = culture; c != null && !c.Equals(CultureInfo.InvariantCulture); c = c.Parent)
            {
                string stText;
                if (_localizedNames.TryGetValue(c, out stText))
                    return stText;
            }
            return bFallBackToDefaultName ? _stDefaultName : null;
        }

        public override void BeforeSerialize()
        {
            _archivedNames = _localizedNames.ToDictionary(n => n.Key.Name, n => n.Value);
        }

        public override void AfterDeserialize()
        {
            _localizedNames.Clear();
            foreach (KeyValuePair<string, string> name in _archivedNames)
                _localizedNames[CultureInfo.GetCultureInfo(name.Key)] = name.Value;
            _items.Owner = this;
        }
    }
}
