using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// simple wrapper around 'Rectangle', used to remember if a certain
	/// invalid rectangle has been defined during paint.
	/// </summary>
	public class OptionalRectangle
	{
		private System.Drawing.Rectangle	_r;
		private bool				_bValid;

		/// <summary>
		/// Creates a valid instance with the given rectangle
		/// </summary>
		public OptionalRectangle(System.Drawing.Rectangle r)
		{
			_bValid = true;
			_r = r;
		}

		/// <summary>
		/// Creates an invalid instance. Set Rectangle to make it valid
		/// </summary>
		public OptionalRectangle()
		{
			_bValid = false;
		}

		/// <summary>
		/// returns true if the rectangle is valid.
		/// </summary>
		public bool Valid
		{get {return _bValid;}}

		/// <summary>
		/// Invalidates the rectangle.
		/// </summary>
		public void Invalidate()
		{
			_bValid = false;
		}

		/// <summary>
		/// The rectangle stored in this instance.
		/// </summary>
		public System.Drawing.Rectangle Rectangle
		{
			get
			{
				// Reading before a rectangle is set, or after Invalidate, throws instead of
				// returning an empty rectangle.
				if (!_bValid)
					throw new InvalidOperationException("OptionalRectangle.Rectangle accessed while rectangle was not valid");
				return _r;
			}
			set
			{
				// Setting a rectangle also makes it valid again.
				_r = value;
				_bValid = true;
			}
		}
	}
}
