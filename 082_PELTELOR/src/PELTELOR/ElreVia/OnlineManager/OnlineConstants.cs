using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Tag ids that several services of the runtime share.
	/// </summary>
	internal enum ServiceTags : ushort
	{
		/// <summary>The reply of a service that the device does not know, with the error code.</summary>
		ERROR = 65407
	}

	/// <summary>
	/// Results of the flow control service of an application.
	/// </summary>
	internal enum eControlResult : ushort
	{
		Ok = 0,
		NoAccessToDataarea = 1,
		IllegalCalculating = 2
	}

	/// <summary>
	/// Compile attributes that the online manager looks for on signatures.
	/// </summary>
	internal static class Attributes
	{
		internal static readonly CompileAttribute RegisterInRuntime = new CompileAttribute("register_in_runtime");

		internal sealed class CompileAttribute
		{
			internal CompileAttribute(string stName)
			{
				Name = stName;
			}

			internal string Name { get; private set; }
		}
	}

	/// <summary>
	/// Type helpers.
	/// </summary>
	internal static class TH
	{
		internal static bool IsSignedInteger(TypeClass tc)
		{
			return tc == TypeClass.SINT || tc == TypeClass.INT || tc == TypeClass.DINT || tc == TypeClass.LINT;
		}
	}
}
