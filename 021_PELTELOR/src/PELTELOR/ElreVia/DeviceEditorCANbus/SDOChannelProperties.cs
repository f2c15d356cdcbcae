/*
 * Holds the settings of one SDO channel, with a copy constructor and an equality check that
 * compares all four fields.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class SDOChannelProperties
    {
      /// <summary> Authorization to edit</summary>
		public bool bReadOnly;

		/// <summary> Channel number</summary>
		public byte byChannel;

		/// <summary> Channel enabled</summary>
		public bool bEnabled;

		/// <summary> ID of corresponding client  </summary>
		public ushort usNodeID;

	  public SDOChannelProperties() { }

	  /// <summary>
	  /// Copies each of the four fields from obj, so a null obj throws NullReferenceException.
	  /// </summary>
	  public SDOChannelProperties(SDOChannelProperties obj)
	  {
		bReadOnly = obj.bReadOnly;
		byChannel = obj.byChannel;
		bEnabled = obj.bEnabled;
		usNodeID = obj.usNodeID;
	  }

	  /// <summary>
	  /// Returns true only when obj is an SDOChannelProperties, or a subclass of it, whose four
	  /// fields all match this one; null or any other type gives false.
	  /// </summary>
	  public override bool Equals(object obj)
	  {
		SDOChannelProperties objET = obj as SDOChannelProperties;
		if (objET != null)
		{
		  if (objET.bEnabled == bEnabled
			&& objET.bReadOnly == bReadOnly
			&& objET.byChannel == byChannel
			&& objET.usNodeID == usNodeID)
			return true;
		  else
			return false;
		}
		else
		  return false;
	  }
	  public override int GetHashCode()
	  {
		return base.GetHashCode();
	  }
    }
}
