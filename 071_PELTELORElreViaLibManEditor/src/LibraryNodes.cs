/*
 * Node classes of the library browser tree: a read-only base backed by a child list, nestable
 * category nodes, title-company nodes holding version children, and version leaves. Each container
 * maps a formatted key to its child so that adds reuse an existing child, and it raises the
 * model's insert and remove events with the child's index. Removal starts at a leaf and bubbles
 * up: a container left empty, or a title-company node left with only its "*" placeholder, removes
 * itself from its parent category or, at the root, through the model's Remove.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.POUImage;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Shared base: one read-only column, children kept in insertion order, parent fixed at
    /// construction and null for root nodes.
    /// </summary>
    abstract class AbstractLibraryNode: ITreeTableNode
    {
        public AbstractLibraryNode(LibraryBrowserModel model, ITreeTableNode parent)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _model = model;
            _parent = parent;
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _childNodes.IndexOf(node);
        }

        public bool HasChildren
        {
            get { return (_childNodes.Count > 0); }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Every node reports IsEditable false, so a call here means a caller ignored that.
            throw new System.InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps positions in the child list without raising any model event.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            ITreeTableNode o = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = o;
        }

        public abstract object GetValue(int nColumnIndex);

        #endregion

        protected LibraryBrowserModel _model;
        protected ITreeTableNode _parent;
        protected LList<ITreeTableNode> _childNodes = new LList<ITreeTableNode>();
    }


    class LibraryCategoryNode : AbstractLibraryNode
    {
        /// <summary>
        /// Resolved once when the type is first used.
        /// </summary>
        static readonly string MISCELLANEOUS = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Miscellaneous");

        /// <summary>
        /// The displayed text replaces an empty category with Miscellaneous, but the key keeps the
        /// original string so the parent can later remove it under the key it was added with.
        /// </summary>
        public LibraryCategoryNode(LibraryBrowserModel model, LibraryCategoryNode parent, string stCategory)
            : base(model, parent)
        {
            _stCategory = string.IsNullOrEmpty(stCategory) ? MISCELLANEOUS : stCategory;
            _stKey = stCategory;
        }

        public string Category
        {
            get { return _stCategory; }
        }

        /// <summary>
        /// Returns the existing child for this category or appends a new one and announces it at
        /// its new index, Count - 1.
        /// </summary>
        public LibraryCategoryNode AddCategory(string stCategory)
        {
            LibraryCategoryNode lcn;
            if (!_childCategoryNodes.TryGetValue(stCategory, out lcn))
            {
                lcn = new LibraryCategoryNode(_model, this, stCategory);
                _childCategoryNodes[stCategory] = lcn;
                _childNodes.Add(lcn);
                _model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, lcn));
            }

            return lcn;
        }

        /// <summary>
        /// Keyed "Title (Company)", the same format Remove rebuilds.
        /// </summary>
        public LibraryTitleCompanyNode AddTitleCompany(string stTitle, string stCompany)
        {
            string key = string.Format("{0} ({1})", stTitle, stCompany);
            LibraryTitleCompanyNode ltcn;
            if (!_childTitleCompanyNodes.TryGetValue(key, out ltcn))
            {
                ltcn = new LibraryTitleCompanyNode(_model, this, stTitle, stCompany);
                _childTitleCompanyNodes[key] = ltcn;
                _childNodes.Add(ltcn);
                _model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, ltcn));
            }

            return ltcn;
        }
        /// <summary>
        /// Keyed "Title, Version (Company)"; nodes created here always pass false as the last
        /// constructor argument.
        /// </summary>
        public LibraryTitleVersionCompanyNode AddTitleVersionCompany(string stTitle, string stVersion, string stCompany, IManagedLibrary library, IManagedLibraryRepository repos)
        {
            string key = string.Format("{0}, {1} ({2})", stTitle, stVersion, stCompany);
            LibraryTitleVersionCompanyNode ltvcn;
            if (!_childTitleVersionCompanyNodes.TryGetValue(key, out ltvcn))
            {
                ltvcn = new LibraryTitleVersionCompanyNode(_model, this, stTitle, stVersion, stCompany, library, repos, false);
                _childTitleVersionCompanyNodes[key] = ltvcn;
                _childNodes.Add(ltvcn);
                _model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, ltvcn));
            }

            return ltvcn;
        }

        /// <summary>
        /// Finds the child by reference, removes it from the list and its lookup table, and raises
        /// the remove event with its former index. Then, if no children remain, a category parent
        /// is asked to remove this node, or the model removes it when it is a root; a parent of
        /// another type is left alone.
        /// </summary>
        public void Remove(ITreeTableNode ttn)
        {
            for (int i = _childNodes.Count - 1; i >= 0; --i)
                if (_childNodes[i] == ttn)
                {
                    _childNodes.RemoveAt(i);

                    // Each child also leaves its lookup table, so a later add with the same key
                    // creates a new node.
                    if (ttn is LibraryTitleCompanyNode)
                    {
                        // Must match the key format used in AddTitleCompany, or the entry stays
                        // behind.
                        string key = string.Format("{0} ({1})", ((LibraryTitleCompanyNode)ttn).Title, ((LibraryTitleCompanyNode)ttn).Company);
                        _childTitleCompanyNodes.Remove(key);
                    }
                    else if (ttn is LibraryTitleVersionCompanyNode)
                    {
                        string key = string.Format("{0}, {1} ({2})", ((LibraryTitleVersionCompanyNode)ttn).Title, ((LibraryTitleVersionCompanyNode)ttn).Version, ((LibraryTitleVersionCompanyNode)ttn).Company);
                        _childTitleVersionCompanyNodes.Remove(key);
                    }
                    else if (ttn is LibraryCategoryNode)
                        _childCategoryNodes.Remove(((LibraryCategoryNode)ttn)._stKey);

                    _model.RaiseRemoved(new TreeTableModelEventArgs(this, i, ttn));
                    break;
                }

            // bubble up if necessary
            if (_childNodes.Count == 0)
            {
                if (_parent != null)
                {
                    if (_parent is LibraryCategoryNode)
                        ((LibraryCategoryNode)_parent).Remove(this);
                }
                else
                    _model.Remove(this);
            }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return _stCategory;
            else
                throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        string _stCategory;
        string _stKey;

        LDictionary<string, LibraryCategoryNode> _childCategoryNodes = new LDictionary<string, LibraryCategoryNode>();
        LDictionary<string, LibraryTitleCompanyNode> _childTitleCompanyNodes = new LDictionary<string, LibraryTitleCompanyNode>();
        LDictionary<string, LibraryTitleVersionCompanyNode> _childTitleVersionCompanyNodes = new LDictionary<string, LibraryTitleVersionCompanyNode>();
    }

    class LibraryTitleCompanyNode : AbstractLibraryNode
    {
        public LibraryTitleCompanyNode(LibraryBrowserModel model, ITreeTableNode parent, string stTitle, string stCompany)
            : base(model, parent)
        {
            _stTitle = stTitle;
            _stCompany = stCompany;
        }

        public string Title
        {
            get { return _stTitle; }
        }

        public string Company
        {
            get { return _stCompany; }
        }

        /// <summary>
        /// Keyed by version string, so the "*" placeholder added for each library of the same title
        /// and company is created once and then reused.
        /// </summary>
        public LibraryVersionNode AddVersion(string stVersion, IManagedLibrary library, IManagedLibraryRepository repos)
        {
            LibraryVersionNode lvn;
            if (!_childVersionNodes.TryGetValue(stVersion, out lvn))
            {
                lvn = new LibraryVersionNode(_model, this, stVersion, library, repos);
                _childVersionNodes[stVersion] = lvn;
                _childNodes.Add(lvn);
                _model.RaiseInserted(new TreeTableModelEventArgs(this, _childNodes.Count - 1, lvn));
            }

            return lvn;
        }

        /// <summary>
        /// Removes one version child, then treats the node as finished when nothing is left or only
        /// the "*" placeholder remains: with children "1.0" and "*", removing "1.0" removes this
        /// whole node from its category parent or from the model.
        /// </summary>
        public void Remove(LibraryVersionNode lvn)
        {
            for (int i = _childNodes.Count - 1; i >= 0; --i)
                if (_childNodes[i] == lvn)
                {
                    _childNodes.RemoveAt(i);
                    _childVersionNodes.Remove(lvn.Version);
                    _model.RaiseRemoved(new TreeTableModelEventArgs(this, i, lvn));
                    break;
                }

            // bubble up if necessary
            bool bNoMoreVersions = false;

            if (_childNodes.Count == 0)
                bNoMoreVersions = true;
            else if (_childNodes.Count == 1)
            {
                LibraryVersionNode l = _childNodes[0] as LibraryVersionNode;
                if (l != null && l.Version == "*")
                    bNoMoreVersions = true;
            }

            if (bNoMoreVersions)
            {
                if (_parent != null)
                {
                    if (_parent is LibraryCategoryNode)
                        ((LibraryCategoryNode)_parent).Remove(this);
                }
                else
                    _model.Remove(this);
            }
        }

        /// <summary>
        /// Shown as "Title (Company)", matching the lookup key format.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return string.Format("{0} ({1})", _stTitle, _stCompany);
            else
                throw new ArgumentOutOfRangeException("nColumnIndex");
        }


        string _stTitle;
        string _stCompany;

        LDictionary<string, LibraryVersionNode> _childVersionNodes = new LDictionary<string, LibraryVersionNode>();
    }

    /// <summary>
    /// Leaf for one version; the "*" placeholder has a null library and repository.
    /// </summary>
    class LibraryVersionNode : AbstractLibraryNode
    {
        public LibraryVersionNode(LibraryBrowserModel model, ITreeTableNode parent, string stVersion, IManagedLibrary library, IManagedLibraryRepository repos)
            : base(model, parent)
        {
            _stVersion = stVersion;
            _library = library;
            _repos = repos;
        }

        public string Version
        {
            get { return _stVersion; }
        }

        public IManagedLibrary Library
        {
            get { return _library; }
        }

        public IManagedLibraryRepository Repository
        {
            get { return _repos; }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return _stVersion;
            else
                throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        /// <summary>
        /// Only a title-company parent can drop this node; with any other parent nothing happens.
        /// </summary>
        public void Remove()
        {
            LibraryTitleCompanyNode ltcn = Parent as LibraryTitleCompanyNode;
            if (ltcn != null)
                ltcn.Remove(this);
        }

        string _stVersion;
        IManagedLibrary _library;
        IManagedLibraryRepository _repos;
    }
}
