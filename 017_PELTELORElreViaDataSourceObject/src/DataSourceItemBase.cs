namespace PELTELOR.ElreVia.DataSourceObject
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;

    #region DataSourceItemBase
    /// <summary>
    /// Base implementation of an item in the symbol source tree displayed
    /// by the data source editor.
    /// </summary>
    [TypeGuidAttribute("{5CD1AE72-D49D-4984-AA4A-BF088D6399D2}")]
    [StorageVersion("3.3.0.0")]
    public abstract class DataSourceItemBase : PELTELOR.ElreVia.Core.Objects.GenericObject2, IDataSourceItem
    {
        #region Fields.

        /// <summary>
        /// Resource name of the icon; an empty string means no icon is loaded by the base Icon
        /// getter.
        /// </summary>
        [DefaultSerialization("Icon")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ClassDefault)]
        protected string _stIcon = string.Empty;

        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ClassDefault)]
        protected string _stName;

        [DefaultSerialization("QualifiedName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ClassDefault)]
        protected string _stQualifiedName;

        /// <summary>
        /// Created lazily by AddItem, so it stays null for a leaf until its first child is added;
        /// every reader checks for null.
        /// </summary>
        [DefaultSerialization("Items")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ClassDefault)]
        protected ArrayList _items;

        /// <summary>
        /// Attribute names are looked up case-insensitively, so "Foo" and "foo" are the same
        /// attribute.
        /// </summary>
        [DefaultSerialization("Attributes")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ClassDefault)]
        protected Hashtable _htAttributes = new CaseInsensitiveHashtable();

        [DefaultSerialization("Guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ClassDefault)]
        protected Guid _guid;

        [DefaultSerialization("Tag")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ClassDefault)]
        protected object _tag;

        /// <summary>
        /// Not serialized; AfterDeserialize and AfterClone rebuild it from the child list.
        /// </summary>
        protected IDataSourceItem _parent;

        protected bool _bStructured = true;

        /// <summary>
        /// Per-instance cache from guid to the current project object name, filled on first lookup
        /// of Name and never cleared, so a later rename is not picked up by this node.
        /// </summary>
        protected Hashtable _guidName = new Hashtable();

        /// <summary>
        /// Not serialized; rebuilt lazily from _stIcon, or set by a subclass constructor.
        /// </summary>
        protected Icon _icon;

        #endregion

        #region Constructors/Destructors.

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceItemBase"/>
        /// class.
        /// </summary>
        /// <remarks>This constructor is necessary for deserialization. The
        /// only reason why this constructor exists is to set field values
        /// requiring non-null values.</remarks>
        public DataSourceItemBase()
        {
            _stName = string.Empty;
            _stQualifiedName = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceItemBase"/>
        /// class.
        /// </summary>
        /// <param name="stName">A name.</param>
        /// <param name="stQualifiedName">A qualified name.</param>
        /// <param name="objectGuid">The guid of this DataSourceItem.</param>
        public DataSourceItemBase(string stName, string stQualifiedName, Guid objectGuid)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            if (stQualifiedName == null)
                throw new ArgumentNullException("stQualifiedName");
            // Spaces are stripped, so "My Var" is stored as "MyVar".
            _stName = stName.Replace(" ", "");
            _stQualifiedName = stQualifiedName.Replace(" ", "");
            _guid = objectGuid;
        }

        #endregion

        #region Methods for IDataSourceItem.

        #region Path.

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>The path.</value>
        /// <remarks>Not designed to be overritten by deriving classes.</remarks>
        private string CalculatePath()
        {
            // Walks up to the root, prefixing each ancestor name. An element name such as "[3]"
            // under "arr" under "prg" gives "prg.arr[3]", because no dot goes before a bracket.
            string stPath = Name;
            // The bracket test looks at the accumulated path, so only the first step up can omit
            // the dot; higher levels always add one.
            for (IDataSourceItem dataSourceItem = Parent; dataSourceItem != null; dataSourceItem = dataSourceItem.Parent)
                if (stPath.StartsWith("["))
                    stPath = dataSourceItem.Name + stPath;
                else
                    stPath = dataSourceItem.Name + "." + stPath;

            return stPath;
        }


        /// <summary>
        /// Recursive sort; only children of a SymbolTypeRootDataSourceItem are reordered, but every
        /// subtree is visited so deeper root items are sorted too.
        /// </summary>
        public void SortItems()
        {
            if (this._items != null)
            {
                SymbolPathEntryComparer comparer = new SymbolPathEntryComparer();
                if (this is SymbolTypeRootDataSourceItem)
                {
                    this._items.Sort(comparer);
                }
                // The cast throws if a child implements IDataSourceItem without deriving from
                // DataSourceItemBase.
                foreach (DataSourceItemBase node in this._items)
                {
                    node.SortItems();
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether this <see cref="DataSourceItemBase"/> is
        /// structured.
        /// </summary>
        /// <value><c>true</c> if structured, otherwise <c>false</c>.</value>
        public bool Structured
        {
            get { return _bStructured; }
            set	{ _bStructured = value;	}
        }

        /// <summary>
        /// Gets the guid of the DataSourceItem.
        /// </summary>
        /// <value>The guid of the DataSourceItem.</value>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets an application specific tag object.
        /// </summary>
        /// <value>An object.</value>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }


        /// <summary>
        /// Gets the number of child elements.
        /// </summary>
        /// <value>The number of child elements.</value>
        public int ChildCount
        {
            get
            {
                if (_items != null)
                    return _items.Count;

                return 0;
            }
        }


        /// <summary>
        /// Gets the nth child item of this item.
        /// </summary>
        /// <param name="nIndex">The index of the requested child item.</param>
        public IDataSourceItem GetChild(int nIndex)
        {
            // A negative index is not caught here and makes the ArrayList throw.
            if ((_items != null) && (ChildCount > nIndex))
                return (IDataSourceItem) _items[nIndex];

            return null;
        }

        #endregion

        #region Attributes.
        /// <summary>
        /// Sets an attribute bound to this <see cref="DataSourceItemBase"/>.
        /// </summary>
        /// <param name="stAttr">An attribute name.</param>
        /// <remarks>If <paramref name="stAttr"/> has already been
        /// set, the attribute's value is cleared.</remarks>
        public void AddAttribute(string stAttr)
        {
            AddAttribute(stAttr, string.Empty);
        }


        /// <summary>
        /// Sets an attribute with a value bound to this <see
        /// cref="DataSourceItemBase"/>.
        /// </summary>
        /// <param name="stAttr">An attribute name.</param>
        /// <param name="stValue">The value of the attribute.</param>
        /// <remarks>If <paramref name="stAttr"/> has already been
        /// set, the attribute's value is replaced by
        /// <paramref name="stValue"/>.</remarks>
        public void AddAttribute(string stAttr, string stValue)
        {
            _htAttributes[stAttr] = stValue;
        }


        /// <summary>
        /// Removes an attribute from this <see cref="DataSourceItemBase"/>.
        /// </summary>
        /// <param name="stAttr">An attribute name.</param>
        public void RemoveAttribute(string stAttr)
        {
            // The check is redundant with Hashtable.Remove, which ignores missing keys; removing
            // an absent attribute is a no-op.
            if (HasAttribute(stAttr))
                _htAttributes.Remove(stAttr);
        }

        public bool HasAttribute(string stAttr)
        {

            return _htAttributes.ContainsKey(stAttr);

        }


        /// <summary>
        /// Gets the value of an attribute bound to this <see cref="DataSourceItemBase"/>.
        /// </summary>
        /// <param name="stAttr">An attribute name.</param>
        /// <returns>The value of the attribute or null if it is not set.</returns>
        public string GetAttributeValue(string stAttr)
        {
            // Returns null for an unset attribute and an empty string for one set without a value.
            return (string)_htAttributes[stAttr];
        }


        /// <summary>
        /// Live key collection of the attribute table; it must not be enumerated while attributes
        /// are added or removed.
        /// </summary>
        internal ICollection Attributes
        {
            get
            {
                return _htAttributes.Keys;
            }
        }
        #endregion

        #region Items.

        /// <summary>
        /// Gets the parent item.
        /// </summary>
        /// <value>Parent item.</value>
        public IDataSourceItem Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// This method is called if a new item is added.
        /// </summary>
        /// <param name="item">The new item.</param>
        public void AddItem(IDataSourceItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            if (_items == null)
                _items = new ArrayList();

            /* The item is added at the beginning of the list if we've got a root path item
             * and we try to add another root path item.
             */
            if ((_parent == null) && (this is NamespacePathItem) && (item is NamespacePathItem))
                _items.Insert(0, item);
            else
                _items.Add(item);

            // The parent link is set after insertion; an item already in another list is not
            // removed from it.
            item.Parent = this;
        }


        /// <summary>
        /// This method is called if an item has to be removed.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public void RemoveItem(IDataSourceItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            if (_items == null)
                throw new InvalidOperationException("The child list is empty.");

            // The parent is cleared even if the item is not in this list.
            item.Parent = null;
            _items.Remove(item);
        }


        /// <summary>
        /// Gets all child items.
        /// </summary>
        /// <returns>The collection of child items.</returns>
        public IDataSourceItem[] GetItems()
        {
            if (_items != null)
            {
                // A copy, so callers may change the returned array without affecting the tree.
                IDataSourceItem[] items = new IDataSourceItem[_items.Count];
                _items.CopyTo(items);
                return items;
            }
            else
                return new IDataSourceItem[0];

        }
        #endregion

        #region Naming.		
        /// <summary>
        /// Gets the original name of this <see cref="DataSourceItemBase"/>.
        /// </summary>
        public string OriginalName
        {
            // The stored name, without the lookup by guid that Name performs.
            get { return _stName; }
        }

        /// <summary>
        /// Gets the name of this <see cref="DataSourceItemBase"/>.
        /// </summary>
        public string Name
        {
            get
            {
                string s = _stName;
                // Check if name is globally unique (has guid) and name resolvable
                // Type library has no guid, so name is taken
                if (_guid != Guid.Empty && ((IEngine)APEnvironment.Engine).Projects.PrimaryProject != null)
                {
                    //Must be compatible/identical to CodeFormatter implementation
                    if (_guidName.Contains(_guid))
                        s = (string)_guidName[_guid];
                    else
                    {
                        // Any failure of the lookup leaves the stored name in place; a missing
                        // object is not cached, so it is retried on each read.
                        try
                        {
                            int iProjectHandle = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;
                            if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, _guid))
                            {
                                IMetaObjectStub desc = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, _guid);
                                s = desc.Name;
                                _guidName.Add(_guid, desc.Name);
                            }
                        }
                        catch { }//relax - just use orginal name
                    }
                }
                return s;
            }
            set
            {
                // Only the stored name changes; a cached guid name still takes precedence when
                // reading Name.
                _stName = value;
            }
        }


        /// <summary>
        /// Gets the qualified name of this <see cref="IDataSourceItem"/>.
        /// </summary>
        /// <remarks>It is calculated starting from this one, always moving
        /// up and finally the complete series is concatenated with the '.'
        /// extension.</remarks>
        public string QualifiedName
        {
            // Always computed from the current tree; the stored _stQualifiedName is not used here.
            get { return Path; }
        }


        /// <summary>
        /// Gets the forced path.
        /// </summary>
        /// <value>The forced path.</value>
        /// <remarks>Is used if the path of an item differs from the path of its parent.</remarks>
        public virtual string Path
        {
            get { return CalculatePath(); }
        }

        #endregion

        /// <summary>
        /// Removes all child items from this <see cref="DataSourceItemBase"/>.
        /// </summary>
        public void RemoveAllItems()
        {
            if (_items != null)
                _items.Clear();
        }

		public override void AfterClone()
		{
			base.AfterClone ();
			// Cloned children point back to this clone instead of the source object.
			if(_items!=null)
			{
				foreach (IDataSourceItem dsi in _items )
				{
					dsi.Parent=this;
				}
			}
		}
		
		public override void  AfterDeserialize()
		{
			base.AfterDeserialize ();
			// Restores the non-serialized parent links after loading.
			if(_items!=null)
			{
				foreach (IDataSourceItem dsi in _items )
				{
					dsi.Parent=this;
				}
			}
		}
        #endregion

        #region Icon.



        /// <summary>
        /// /// <summary>
        /// Gets the description field which is displayed at the given icon
        /// (the _stIcon field) in the data source editor.
        /// </summary>
        /// </summary>
        /// <value>An icon.</value>
        /// <returns>The icon or null if there is no icon assigned to the
        /// item.</returns>
        public virtual System.Drawing.Icon Icon
        {
            get
            {
                // Loaded once; a failed load that returns null is retried on every read.
                if (_icon == null && _stIcon != string.Empty)
                {
                    _icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), _stIcon);
                }
                return _icon;
            }
        }
        #endregion

        #region Duplication.
        /// <summary>
        /// Duplicates the base class fields.
        /// </summary>
        /// <param name="duplicate">The duplicate.</param>
        protected virtual void DuplicateBase(DataSourceItemBase duplicate)
        {
            // Child items are not copied, so a duplicate starts with no children and no parent;
            // the guid name cache also starts empty.
            duplicate._stName = _stName;
            duplicate._stQualifiedName = _stQualifiedName;
            duplicate._stIcon = _stIcon;
            duplicate._bStructured = _bStructured;
            duplicate._icon = _icon;
            duplicate._guid = _guid;
            if (_tag is ICloneable)
                duplicate._tag = ((ICloneable)_tag).Clone();
            else
                duplicate._tag = _tag;

            // Shallow clone: keys and string values are shared, which is harmless for immutable
            // strings. Hashtable.Clone keeps the key comparer, so the copy stays case-insensitive.
            duplicate._htAttributes = (Hashtable)_htAttributes.Clone();
        }
        #endregion

        #region Abstract members.
        /// <summary>
        /// Gets the type (as a String) of this <see
        /// cref="DataSourceItemBase"/>.
        /// </summary>
        public abstract string Type{get;}

		/// <summary>
		/// Duplicates the DataSourceItem.
		/// </summary>
		/// <returns>The duplicate of the DataSourceItem.</returns>
		public abstract IDataSourceItem Duplicate();

		/// <summary>
		/// Gets a string containing html documentation for this 
		/// <see cref="DataSourceItemBase"/>.
		/// </summary>
		/// <value>A html string.</value>
		public abstract string HtmlDocumentation{get;}
		#endregion
    }
    #endregion
}
