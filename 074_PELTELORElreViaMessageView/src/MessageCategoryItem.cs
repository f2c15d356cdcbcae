/*
 * Wraps a message category for display in a list. ToString shows the category's text. Equality and
 * hashing use the Guid from the TypeGuidAttribute on the category's runtime type, so two wrappers
 * of categories of the same type count as equal. Each wrapper also stores a selected-row number
 * for its category.
 */
using System;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.MessageView
{
    internal class MessageCategoryItem
    {
        public MessageCategoryItem(IMessageCategory category)
        {
            if( category == null)
                throw new ArgumentNullException("category");
            _category = category;
        }

        override public string ToString()
        {
            return _category.Text;
        }

        public IMessageCategory MessageCategory
        {
            get {return _category;}
        }

        public int SelectedRow
		{
			get {return _nSelectedRow;}
			set {_nSelectedRow = value;}
		}

        override public bool Equals(object obj)
        {
            return obj is MessageCategoryItem
                && this.MessageCategoryGuid == ((MessageCategoryItem)obj).MessageCategoryGuid;
        }

        override public int GetHashCode()
        {
            return MessageCategoryGuid.GetHashCode();
        }

        /// <summary>
        /// Reads the first TypeGuidAttribute declared directly on the category's runtime type,
        /// without searching inherited ones. A type without one has an empty attribute array, so
        /// indexing [0] throws.
        /// </summary>
        private Guid MessageCategoryGuid
        {
            get
            {
                return ((TypeGuidAttribute)_category.GetType().GetCustomAttributes(
                    typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        private IMessageCategory _category;
        private int _nSelectedRow;

    }

}
