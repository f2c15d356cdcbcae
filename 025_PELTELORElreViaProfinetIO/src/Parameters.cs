/*
 * Describes named, typed parameters: BaseParameter holds a name, type, visible name, description
 * and unit under an optional father name, and Parameter adds a numeric id that replaces the father
 * in its reference name. The static classes define fixed common and slave parameters, plus id/type
 * pairs for slave, module and diagnosis parameters.
 */
#region Using

using System;
using System.Text;

#endregion

namespace PELTELOR.ElreVia.ProfinetIO
{
	#region BaseParameter

	internal class BaseParameter
	{
		private string _father;
		private string _name;
		private string _visiblename;
		private string _desc;
		private string _type;
		private string _unit;

		public BaseParameter(string father, string name, string type)
			: this(father, name, type, null, null, null) {
		}

		public BaseParameter(string father, string name, string type, string visiblename, string desc, string unit) {
			_father = father;
			_name = name;
			_visiblename = visiblename;
			_desc = desc;
			_type = type;
			_unit = unit;
		}

		public virtual string Father {
			get { return _father ?? string.Empty; }
		}

		/// <summary>
		/// Father, a dot and Name: father "Slave" and name "Input" give "Slave.Input", and a null
		/// father gives ".Input".
		/// </summary>
		public virtual string NameRef {
			get {
				StringBuilder sb = new StringBuilder(Father);
				sb.Append(".");
				sb.Append(Name);
				return sb.ToString();
			}
		}

		public string Name { get { return _name; } }

		/// <summary>
		/// Falls back to Name when no visible name is set, so both null and empty show Name.
		/// </summary>
		public string VisibleName {
			get {
				if (!string.IsNullOrEmpty(_visiblename))
					return _visiblename;
				return Name;
			}
		}

		public bool HasDesc { get { return !string.IsNullOrEmpty(_desc); } }

		public string Desc { get { return _desc; } }

		public bool HasUnit { get { return !string.IsNullOrEmpty(_unit); } }

		public string Unit { get { return _unit; } }

		public string Type { get { return _type; } }
	}

	#endregion

	#region Parameter

	internal class Parameter : BaseParameter
	{
		private int _id;

		/// <summary>
		/// Passes an empty visible name, so VisibleName returns Name.
		/// </summary>
		public Parameter(string name, int id, string type, string desc)
			: this(name, id, type, string.Empty, desc) {
		}

		public Parameter(string name, int id, string type, string visiblename, string desc)
			: base(null, name, type, visiblename, desc, string.Empty) {
			_id = id;
		}

		public int Id { get { return _id; } }

		public override string Father {
			// Throws instead of returning a father. NameRef must therefore be overridden, because
			// the base version reads Father.
			get { throw new InvalidOperationException("Parameters do not have a father"); }
		}

		public override string NameRef {
			// Id 327681 gives "Id327681"; the D format writes the id in decimal.
			get { return string.Format("Id{0:D}", Id); }
		}
	}

	#endregion

	#region Parameter Definitions

	internal abstract class CommonParams
	{
		public static readonly Parameter NumberOfInputs = new Parameter("NumberOfInputs", 0, StdTypes.Word, "Number of input channels");
		/// <summary>
		/// Type and description are null, so HasDesc is false and Type returns null.
		/// </summary>
		public static readonly Parameter Input = new Parameter("Input", 1, null, null);
		public static readonly Parameter NumberOfOutputs = new Parameter("NumberOfOutputs", 65536, StdTypes.Word, "Number of output channels");
		public static readonly Parameter Output = new Parameter("Output", 65537, null, null);
	}

	internal abstract class SlaveParams
	{
		/// <summary>
		/// These fields refer to the same Parameter objects as CommonParams, not to copies.
		/// </summary>
		public static readonly Parameter NumberOfInputs = CommonParams.NumberOfInputs;
		public static readonly Parameter Input = CommonParams.Input;
		public static readonly Parameter NumberOfOutputs = CommonParams.NumberOfOutputs;
		public static readonly Parameter Output = CommonParams.Output;
		public static readonly Parameter SlavePrmData = new Parameter("SlavePrmData", 327680, "TSlavePrmData", "Configuration telegram of the Profinet IO slave");
		public static readonly Parameter IPAddress = new Parameter("IPAddress", 327681, StdTypes.BuildArrayType(BaseTypes.Byte, 4), "IP address of the slave");
		public static readonly Parameter SubnetMask = new Parameter("SubnetMask", 327682, StdTypes.BuildArrayType(BaseTypes.Byte, 4), "Subnet mask of the slave");
		public static readonly Parameter StationName = new Parameter("StationName", 327683, StdTypes.String, "Station name of the slave");
		/// <summary>
		/// The name string is "SlaveParams" while the field is SlavePrmSet; NameRef uses only the
		/// id.
		/// </summary>
		public static readonly Parameter SlavePrmSet = new Parameter("SlaveParams", 327684, "TSlavePrmSet", "Parameter set of a single Profinet IO slave");
	}

	/// <summary>
	/// A bare type-name and id pair, with public mutable fields and no name.
	/// </summary>
	internal class MyParameter
	{
		public string Type;
		public int Id;

		public MyParameter(string type, int id) {
			Type = type;
			Id = id;
		}
	}

	internal abstract class Parameters
	{
		public static readonly MyParameter SlaveParameters = new MyParameter(Types.TSlaveParameter, 512);
		public static readonly MyParameter ModuleParameters = new MyParameter(Types.TModuleParameter, 513);
		public static readonly MyParameter SlaveDiagParameter = new MyParameter(Types.TSlaveDiag, 327936);
		/// <summary>
		/// Uses a literal "BOOL" type name, while the other entries take theirs from Types.
		/// </summary>
		public static readonly MyParameter SlaveDiagAckParameter = new MyParameter("BOOL", 327937);
	}

	#endregion
}
