using System.ComponentModel;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
	public enum actionType { WR, EXEC, RDCMP }

	public enum topologyType { line, ring }

	[System.SerializableAttribute()]
	public class stringLcId { }

	[System.SerializableAttribute()]
	public class variableType { }

	[System.SerializableAttribute()]
	public class connection { }

	[System.SerializableAttribute()]
	public class processMapping { }

	[System.SerializableAttribute()]
	public class FSPTypeVersion { }

	[System.SerializableAttribute()]
	public class SCPclassification { }

	[System.SerializableAttribute()]
	public class idnListType { }

	[System.SerializableAttribute()]
	public class genericParameters { }

	[System.SerializableAttribute()]
	public class idnList { }

	[System.SerializableAttribute()]
	public class consumeridnList { }
}
