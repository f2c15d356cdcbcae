/*
 * Maps the mandatoryRingParameters XML element, which holds a single commCycleTime value. Its
 * Specified flag starts true, so the element is always written, as 0 when never set.
 * MakeSchemaCompliant has no body.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
	#region declarations
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="mandatoryRingParameters")]
	[System.SerializableAttribute()]
	public class mandatoryRingParameters
	{
		[XmlElement(ElementName="commCycleTime", DataType="unsignedInt", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public uint __commCycleTime;

		[XmlIgnoreAttribute()]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __commCycleTimeSpecified = true;

	    [XmlIgnore]
		public uint commCycleTime
		{
			get { return __commCycleTime; }
			set
			{
				__commCycleTime = value; 
				__commCycleTimeSpecified = true;
			}
		}

		public void MakeSchemaCompliant()
		{
		}
	}
	#endregion
}
