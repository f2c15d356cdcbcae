// Stand-in for the platform's CFC object plug-in: the base of the items of a CFC chart (pages,
// elements, pins, texts, connections, parameters): an id, a place on the grid, the list that holds
// it, the element group it belongs to. The items are stored with the implementation object.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public abstract class CFCItem : GenericObject2, ICFCItem5
    {
        [DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        private long _nId;

        [DefaultSerialization("Bounds")]
        [StorageVersion("3.3.0.0")]
        private Rectangle _bounds;

        [DefaultSerialization("ElementGroupId")]
        [StorageVersion("3.3.0.0")]
        private Guid? _elementGroupId;

        private ICFCItemList _owningList;

        public long Id
        {
            get { return _nId; }
            set { _nId = value; }
        }

        public ICFCItemList OwningList
        {
            get { return _owningList; }
            set { _owningList = value; }
        }

        public Rectangle Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        public IInputAssistantCategory[] InputAssistantCategories
        {
            get { return new IInputAssistantCategory[0]; }
        }

        public string StatementsNoErrors
        {
            get { return string.Empty; }
        }

        public string FullStatementsNotImplicit
        {
            get { return string.Empty; }
        }

        public virtual bool HasExecutionOrder
        {
            get { return false; }
        }

        public Guid? ElementGroupId
        {
            get { return _elementGroupId; }
            set { _elementGroupId = value; }
        }

        public bool IsPartOfAGroup
        {
            get { return _elementGroupId.HasValue; }
        }

        /// <summary>The items below this one (pins, texts, parameters of an element; texts of a page).</summary>
        public virtual IEnumerable<ICFCItem> SubItems
        {
            get { return new ICFCItem[0]; }
        }

        /// <summary>The implementation object whose lists hold this item (or the item that holds it).</summary>
        protected ICFCImplementationObject Implementation
        {
            get
            {
                object owner = _owningList != null ? _owningList.Owner : null;
                while (owner is CFCItem)
                    owner = ((CFCItem)owner)._owningList != null ? ((CFCItem)owner)._owningList.Owner : null;
                return owner as ICFCImplementationObject;
            }
        }

        /// <summary>A copy belongs to no list until one takes it.</summary>
        public override void AfterClone()
        {
            base.AfterClone();
            _owningList = null;
        }

        public abstract void Accept(AbstractCFCItemVisitor visitor);
    }
}
