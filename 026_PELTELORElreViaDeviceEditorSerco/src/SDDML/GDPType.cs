using System.Xml.Serialization;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class GDPType {
		
		private ElectronicLabelType[] electronicLabelField;
		
		private byte[] sERCOSIIIProfileIDField;
		
		private uint sERCOSIIIProfileRevisionNumberField;
		
		private string documentURLField;
		
		private string profileNameField;
		
		public GDPType() {
			this.sERCOSIIIProfileRevisionNumberField = ((uint)(1));
		}
		
		[System.Xml.Serialization.XmlElementAttribute("ElectronicLabel")]
		public ElectronicLabelType[] ElectronicLabel {
			get {
				return this.electronicLabelField;
			}
			set {
				this.electronicLabelField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="hexBinary")]
		public byte[] SERCOSIIIProfileID {
			get {
				return this.sERCOSIIIProfileIDField;
			}
			set {
				this.sERCOSIIIProfileIDField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		[System.ComponentModel.DefaultValueAttribute( typeof(uint), "1")]
		public uint SERCOSIIIProfileRevisionNumber {
			get {
				return this.sERCOSIIIProfileRevisionNumberField;
			}
			set {
				this.sERCOSIIIProfileRevisionNumberField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
		public string DocumentURL {
			get {
				return this.documentURLField;
			}
			set {
				this.documentURLField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute(DataType="Name")]
		public string ProfileName {
			get {
				return this.profileNameField;
			}
			set {
				this.profileNameField = value;
			}
		}
	}

	

}
