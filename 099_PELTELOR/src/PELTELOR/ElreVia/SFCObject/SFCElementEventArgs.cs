using System;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The element that was added to or removed from an SFC element list.
	/// </summary>
	public class SFCElementEventArgs : EventArgs
	{
		private ISFCElement _element;

		public SFCElementEventArgs(ISFCElement element)
		{
			_element = element;
		}

		public ISFCElement Element
		{
			get { return _element; }
		}
	}

}
