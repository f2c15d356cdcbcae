using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Instances of this class define events passed to the renderer
	/// </summary>
	public class EventDescription
	{
		/// <summary>
		/// Typically, the index of the STRING constant
		/// to be displayed as tooltip. For monitoring mode, use Constants.EV_MONITORING.dwTag.
		/// </summary>
		public uint		dwTag;

		/// <summary>
		/// The two event params are typically the global-relative offset
		/// (i.e. "GLOBALS_RELATIVE") and the area size of the Fast-Change-Area,
		/// which is to be invalidated on the given event.
		/// </summary>
		public uint		dwParam1;

		/// <summary>
		/// see dwParam1
		/// </summary>
		public uint		dwParam2;

		/// <summary>
		/// The ID of the OPC client, who has subscribed to the tag with OPC UA.
		/// </summary>
		public uint		dwClientId;

		/// <summary>
		/// Data sent by the online engine, which is passed on to the customer code API
		/// </summary>
		public AdditionalEventData 	addData;

		/// <summary>
		/// The rectangle, where invalidation was requested: Typically, this is the Value Changed elements rectangle
		/// </summary>
		public VisuSimpleRect	rOptInvalidRect;

		/// <summary>
		/// Invalidate for engine monitoring
		/// </summary>
		public static EventDescription Monitoring
		{
			// Returns a fresh instance per call, so callers may change it without affecting
			// others.
			get {return new EventDescription(){dwTag = 1u};}
		}
	
		/// <summary>
		/// Invalidate no matter what happens
		/// </summary>
		public static EventDescription Invalidating
		{
			// A new instance each time; only dwTag is set, the params stay 0 and the data and
			// rectangle stay null.
			get {return new EventDescription(){dwTag = 0x100000u};}
		}
	}

}
