/*
 * Plain holder that exposes a text ID path and a text path through ILocalizableTextPaths; both are
 * stored as given at construction, nulls included, and cannot change afterwards.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    #region WrapperLocalizableText
    internal class LocalizableTextPaths :ILocalizableTextPaths
    {
        internal LocalizableTextPaths(string stTextIDPath, string stTextPath)
        {
            _stTextIDPath = stTextIDPath;
            _stTextPath = stTextPath;
        }

        #region ILocalizableTextPaths Members

        public string TextIDPath
        {
            get { return _stTextIDPath; }

        }

        public string TextPath
        {
            get { return _stTextPath; }
        }

        #endregion

        private string _stTextIDPath;
        private string _stTextPath;

    }
    #endregion


}
