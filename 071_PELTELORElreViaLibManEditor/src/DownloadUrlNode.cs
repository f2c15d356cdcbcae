/*
 * Supplies the tree-table pieces for editing a list of download URLs: a row node with one editable
 * column and no parent or children, and a label renderer that shows an empty value as an italic
 * prompt. Edits made in the view reach the node through SetValue, which hands a changed, trimmed
 * URL to the owning DownloadUrlsModel rather than storing it itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    #region class DownloadUrlNode
    internal class DownloadUrlNode : ITreeTableNode
    {
        #region ctor and members
        public DownloadUrlNode(DownloadUrlsModel model, string stUrl)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            if (stUrl == null)
            {
                throw new ArgumentNullException("stUrl");
            }
            _model = model;
            _stUrl = stUrl.Trim();
        }

        private DownloadUrlsModel _model;
        #endregion

        /// <summary>
        /// Trims on both read and write, so callers never see surrounding whitespace, whichever
        /// path filled the field.
        /// </summary>
        public string Url
        {
            get 
            {
                return _stUrl.Trim();
            }
            set
            {
                _stUrl = value.Trim();
            }
        }
        private string _stUrl;

        #region ITreeTableNode Members
        public int ChildCount
        {
            get
            {
                // instances cannot have children.
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Only column 0 exists. Any other index throws, and IsEditable and SetValue follow the
        /// same single-column rule.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return Url;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return true;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        /// <summary>
        /// The value must be a string. The trimmed text is compared with the current URL, and the
        /// model is called only on a real change, so committing " a " over "a" does nothing. This
        /// method never assigns the field itself; that is left to the model.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 0)
            {
                string stNew = ((string)value).Trim();
                if (this.Url != stNew)
                {
                    _model.SetUrl(this, stNew);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Left empty because a node without children has nothing to swap.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // do nothing
        }
        #endregion
    }
    #endregion    

    #region class DownloadUrlLabelTreeTableViewRenderer
    internal class DownloadUrlLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        #region ctor and members
        public DownloadUrlLabelTreeTableViewRenderer()
            : base(true)
        {
            // nop
        }
        /// <summary>
        /// Localized prompt text shown in place of an empty URL cell.
        /// </summary>
        private static string ENTER_NEW_DOWNLOAD_SERVER_HERE
            = Strings.LibraryDownloadEnterNewDownloadServerHere;
        #endregion

        #region overrides
        /// <summary>
        /// Both null and "" render as the prompt; any other value uses its own ToString.
        /// </summary>
        protected override string ConvertToString(object value)
        {
            if (value == null 
                || ((value is string) && ((string)value).Length == 0))
            {
                return ENTER_NEW_DOWNLOAD_SERVER_HERE;
            }
            return value.ToString();
        }

        /// <summary>
        /// Looks up the model node behind the view node and reads the same column value. When that
        /// value is null or empty, or no model node is found, the cell is drawn in italic so the
        /// prompt stands apart from real URLs.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode nodeModel = node.View.GetModelNode(node);
            object oValue = nodeModel == null ? null : nodeModel.GetValue(nColumnIndex);
            if (oValue == null
                || ((oValue is string) && ((string)oValue).Length == 0))
            {
                return FontStyle.Italic;
            }
            return FontStyle.Regular;
        }
        #endregion
    }
    #endregion
}
