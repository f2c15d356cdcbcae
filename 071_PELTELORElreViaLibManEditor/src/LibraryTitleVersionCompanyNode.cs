using System;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Node representing a managed library.
    /// </summary>
    internal class LibraryTitleVersionCompanyNode : AbstractLibraryNode
    {
        #region Fields

        /// <summary>
        /// Set only in the constructor. The comparer and renderer read these through the properties
        /// below.
        /// </summary>
        private string _stTitle;
        private string _stVersion;
        private string _stCompany;
        private IManagedLibrary _library;
        private IManagedLibraryRepository _repos;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryTitleVersionCompanyNode"/> class.
        /// </summary>
        /// <param name="model">The model to use in this node.</param>
        /// <param name="parent">The node that shall be the parent of this node.</param>
        /// <param name="stTitle">The library title.</param>
        /// <param name="stVersion">The library version.</param>
        /// <param name="stCompany">The library company.</param>
        /// <param name="library">The library.</param>
        /// <param name="repos">The repository containing the library.</param>
        /// <param name="bSimplifiedUserInterface">Not used by this node.</param>
        public LibraryTitleVersionCompanyNode(
			LibraryBrowserModel model,
			ITreeTableNode parent,
			string stTitle,
			string stVersion,
			string stCompany,
			IManagedLibrary library,
			IManagedLibraryRepository repos,
			bool bSimplifiedUserInterface)
            : base(model, parent)
        {
			_stTitle = stTitle;
			_stVersion = stVersion;
			_stCompany = stCompany;
            _library = library;
            _repos = repos;
        }

        /// <summary>
        /// Gets the value of the specified column of this node.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column for which to obtain the value.</param>
        /// <returns>The value in the specified column.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="nColumnIndex"/> is not valid.</exception>
        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return String.Format("{0}, {1} ({2})", _stTitle, _stVersion, _stCompany);
            }
            // Column 0 is the only one this node supplies a value for.
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        /// <summary>
        /// Gets the title text.
        /// </summary>
        public string Title
        {
            get { return _stTitle; }
        }

        /// <summary>
        /// Gets the version text.
        /// </summary>
        public string Version
        {
            get { return _stVersion; }
        }

        /// <summary>
        /// Gets the company text.
        /// </summary>
        public string Company
        {
            get { return _stCompany; }
        }

        /// <summary>
        /// Gets the ManagedLibrary object stored in this node.
        /// </summary>
        public IManagedLibrary Library
        {
            get { return _library; }
        }

        /// <summary>
        /// Gets the ManagedRepository object stored in this node.
        /// </summary>
        public IManagedLibraryRepository Repository
        {
            get { return _repos; }
        }

        /// <summary>
        /// Detaches this node from whatever holds it: the model when it is top-level, the category
        /// node otherwise. Under any other kind of parent nothing happens.
        /// </summary>
        public void Remove()
        {
            if (Parent == null)
            {
                _model.Remove(this);
            }
            else if (Parent is LibraryCategoryNode)
            {
                ((LibraryCategoryNode)Parent).Remove(this);
            }
        }
    }
}
