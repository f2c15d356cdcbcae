using System.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Provides data for events about a selection crossing an external.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnSelectionCrossesExternalEventArgs : HandledEventArgs
	{
		private readonly ISvnObjectInfo _firstObject;
		private readonly ISvnObjectInfo _SecondObject;

		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="firstObject">first object in conflict situation</param>
		/// <param name="secondObject">second object in conflict situation</param>
		public SvnSelectionCrossesExternalEventArgs(ISvnObjectInfo firstObject, ISvnObjectInfo secondObject)
		{
			// Neither object is checked, and the order given here is the order FirstObject and
			// SecondObject report.
			_firstObject = firstObject;
			_SecondObject = secondObject;
		}

		/// <summary>
		/// The first object in a crossing situation. 
		/// </summary>
		public ISvnObjectInfo FirstObject
		{
			get { return _firstObject; }
		}

		/// <summary>
		/// The second object in a crossing situation. Most likely read only object. 
		/// </summary>
		public ISvnObjectInfo SecondObject
		{
			get { return _SecondObject; }
		}
	}
}
