using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyView
{
	#region GenericPropertyObjectToViewWrapper
	/// <summary>
	/// Wrapper to convert an <see cref="IPropertyObjectWrapper"/> to a <see cref="IPropertyViewObjectWrapper"/>.
	/// </summary>
	public class GenericPropertyObjectToViewWrapper : IPropertyViewObjectWrapper
	{
		#region Construction
		private IPropertyObjectWrapper _wrapper;

		/// <summary>
		/// Create a new instance of <see cref="GenericPropertyObjectToViewWrapper"/>.
		/// </summary>
		/// <param name="wrapper"><see cref="IPropertyObjectWrapper"/> for which this wrapper is.</param>
		public GenericPropertyObjectToViewWrapper(IPropertyObjectWrapper wrapper)
		{
			// Every member is passed straight on, so the wrapped object must not be null.
			this._wrapper = wrapper;
		}
		#endregion

		#region IPropertyViewObjectWrapper Members
		public ArrayList ArrayListObject
		{
			set
			{
				this._wrapper.ArrayListObject = value;
			}

			get
			{
				return this._wrapper.ArrayListObject;
			}
		}

		public object StandardObject
		{
			set
			{
				this._wrapper.StandardObject = value;
			}

			get
			{
				return this._wrapper.StandardObject;
			}
		}

		public object ConvertToStandardObject(ArrayList arrayObject)
		{
			return this._wrapper.ConvertToStandardObject(arrayObject);
		}

		public ArrayList ConvertToArrayObject(object standardObject)
		{
			return this._wrapper.ConvertToArrayObject(standardObject);
		}
		#endregion
	}
	#endregion

	#region GenericPropertyViewToObjectWrapper
	/// <summary>
	/// Wrapper to convert a <see cref="IPropertyViewObjectWrapper"/> to an <see cref="IPropertyObjectWrapper"/>.
	/// </summary>
	public class GenericPropertyViewToObjectWrapper : IPropertyObjectWrapper
	{
		#region Construction
		private IPropertyViewObjectWrapper _wrapper;

		/// <summary>
		/// Create a new instance of <see cref="GenericPropertyViewToObjectWrapper"/>.
		/// </summary>
		/// <param name="wrapper"><see cref="IPropertyViewObjectWrapper"/> for which this wrapper is.</param>
		public GenericPropertyViewToObjectWrapper(IPropertyViewObjectWrapper wrapper)
		{
			// Every member is passed straight on to the view wrapper; a null wrapper fails on
			// first use.
			this._wrapper = wrapper;
		}
		#endregion

		#region IPropertyObjectWrapper Members
		public ArrayList ArrayListObject
		{
			set
			{
				this._wrapper.ArrayListObject = value;
			}

			get
			{
				return this._wrapper.ArrayListObject;
			}
		}

		public object StandardObject
		{
			set
			{
				this._wrapper.StandardObject = value;
			}

			get
			{
				return this._wrapper.StandardObject;
			}
		}

		public object ConvertToStandardObject(ArrayList arrayObject)
		{
			return this._wrapper.ConvertToStandardObject(arrayObject);
		}

		public ArrayList ConvertToArrayObject(object standardObject)
		{
			return this._wrapper.ConvertToArrayObject(standardObject);
		}
		#endregion

	}
	#endregion

	#region GenericPropertyViewToObjectWrapper2
	/// <summary>
	/// Extended <see cref="GenericPropertyViewToObjectWrapper"/> that supports new functions of <see cref="IPropertyObjectWrapper2"/>.
	/// </summary>
	public class GenericPropertyViewToObjectWrapper2 : GenericPropertyViewToObjectWrapper, IPropertyObjectWrapper2
	{
		#region Construction
		private IPropertyViewObjectWrapper2 _wrapper2;

		/// <summary>
		/// Create a new instance of <see cref="GenericPropertyViewToObjectWrapper2"/>.
		/// </summary>
		/// <param name="wrapper"><see cref="IPropertyViewObjectWrapper2"/> for which this wrapper is.</param>
		public GenericPropertyViewToObjectWrapper2(IPropertyViewObjectWrapper2 wrapper)
			: base(wrapper)
		{
			// Stored separately from the base field so the extended call needs no cast.
			this._wrapper2 = wrapper;
		}
		#endregion

		#region IPropertyObjectWrapper2 Members

		public bool IsAllowedValueObject(object value)
		{
			return this._wrapper2.IsAllowedValueObject(value);
		}

		#endregion
	}
	#endregion
}
