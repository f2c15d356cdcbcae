/*
 * Holds one row's property data for the property view, on top of the base property item. The
 * view-side renderer and editor factories are stored here, while the base receives null in both
 * factory slots. A view object wrapper set on the item is kept as given and also adapted into the
 * base wrapper, so base code reaches the same object. Online-help strings and a free tag
 * dictionary ride along for callers.
 */
#region Using Directives
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
#endregion

namespace PELTELOR.ElreVia.PropertyView
{
    #region Class Definitions
	/// <summary>
	/// A property item for the PropertyView class.
	/// </summary>
    public class PropertyViewItem : PropertyItem, IPropertyViewItem3
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of a PropertyItem
		/// </summary>
		public PropertyViewItem()
		{

		}

		/// <summary>
		/// Creates a new instance of a PropertyItem
		/// </summary>
		public PropertyViewItem(string stName, string stDescription, Object dataObject, string category, PropertyViewType type,
			PropertyViewAccess access, string lowerBound, string upperBound, Guid rendererGuid, IPropertyViewRendererFactory rendererViewFactory,
			Guid editorGuid, IPropertyViewEditorFactory editorViewFactory, Object tag)
			: base(stName, stDescription, dataObject, category, type, access, lowerBound, upperBound, rendererGuid, null, editorGuid, null, tag)
		{
			this.tags = new Dictionary<string, object>();

			// The base constructor was given null for both factories, so these fields are the only
			// place the view factories live.
			this._rendererViewFactory = rendererViewFactory;
			this._editorViewFactory = editorViewFactory;
		}
		#endregion

		#region IPropertyViewItem Members
		/// <summary>
		/// Access and Type hide the base members but read and write the same base storage, so both
		/// views of the item always agree.
		/// </summary>
		public new PropertyViewAccess Access
		{
			set
			{
				base.Access = value;
			}

			get
			{
				return base.Access;
			}
		}

		public new PropertyViewType Type
		{
			set
			{
				base.Type = value;
			}

			get
			{
				return base.Type;
			}
		}

		IPropertyViewObjectWrapper _viewWrapper;
		public IPropertyViewObjectWrapper ObjectWrapper
		{
			set
			{
				// A null value is ignored, so the previous view wrapper and base adapter stay in
				// place; the wrapper cannot be cleared through this setter.
				if(value != null)
				{
					this._viewWrapper = value;
					// The extended adapter is used when the view wrapper supports
					// IsAllowedValueObject, so base code sees IPropertyObjectWrapper2 too.
					if (this._viewWrapper is IPropertyViewObjectWrapper2)
					{
						base.ObjectWrapper = new GenericPropertyViewToObjectWrapper2(this._viewWrapper as IPropertyViewObjectWrapper2);
					}
					else
					{
						base.ObjectWrapper = new GenericPropertyViewToObjectWrapper(this._viewWrapper);
					}
				}
			}

			get
			{
				// Returns the view wrapper as set, not the adapter held by the base.
				return this._viewWrapper;
			}
		}

		private IPropertyViewRendererFactory _rendererViewFactory;
		public IPropertyViewRendererFactory RendererFactory
		{
			set
			{
				this._rendererViewFactory = value;
			}

			get
			{
				return this._rendererViewFactory;
			}
		}

		private IPropertyViewEditorFactory _editorViewFactory;
		public IPropertyViewEditorFactory EditorFactory
		{
			set
			{
				this._editorViewFactory = value;
			}

			get
			{
				return this._editorViewFactory;
			}
		}

        private string _onlineHelpURL;
        public string OnlineHelpURL
        {
            set
            {
                this._onlineHelpURL = value;
            }
            get
            {
                return this._onlineHelpURL;
            }
        }

        private string _onlineHelpKeyword;
        public string OnlineHelpKeyword
        {
            set
            {
                this._onlineHelpKeyword = value;
            }
            get
            {
                return this._onlineHelpKeyword;
            }
        }

        /// <summary>
        /// The field initializer gives items made with the parameterless constructor an empty
        /// dictionary; Tags hands out this same instance, so callers edit it in place.
        /// </summary>
        private Dictionary<string, object> tags = new Dictionary<string, object>();
        public IDictionary<string, object> Tags
        {
            get 
            {
                return this.tags;
            }
        }
		#endregion
	}
	#endregion
}
