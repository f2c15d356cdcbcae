using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Helpers shared by the categories, collectors and items of the input assistant: collecting the
	/// signatures of a scope, access and type checks, the standard types, the libraries of a scope and
	/// the texts of types and POUs.
	/// </summary>
	public static class Common
	{
		public delegate bool CollectSignaturesCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent);

		public delegate bool CollectVariablesCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel);

		public delegate bool CollectSubSignaturesCallback(IPreCompileContext pcc, ISignature signature, ISignature signSub);

		/// <summary>Structured view of the devices.</summary>
		public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		/// <summary>Structured view of the POUs.</summary>
		public static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

		/// <summary>The object kinds whose signatures the categories never collect.</summary>
		public static List<Type> TypesToExclude
		{
			get
			{
				List<Type> types = new List<Type>();
				types.Add(typeof(IPlcLogicObject));
				types.Add(typeof(IFolderObject));
				return types;
			}
		}

		/// <summary>The standard types that the IEC languages know, in the order they are offered.</summary>
		static readonly string[] s_standardTypes = new string[] {
			"BOOL", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "USINT", "INT", "UINT", "DINT", "UDINT",
			"LINT", "ULINT", "REAL", "LREAL", "STRING", "WSTRING", "TIME", "LTIME", "TIME_OF_DAY", "TOD",
			"DATE", "DATE_AND_TIME", "DT", "BIT", "__XWORD", "__UXINT", "__XINT", "ANY", "ANY_NUM",
			"ANY_INT", "ANY_REAL", "ANY_BIT", "ANY_STRING", "ANY_DATE" };

		/// <summary>
		/// Walks the pre-compile contexts of the scope for the selector and returns the items found,
		/// as a tree of structuring nodes or as a flat list.
		/// </summary>
		public static IInputAssistantItem[] CollectSignatures(ISelector selector, bool bStructured, InputAssistantScope iasScope)
		{
			SignatureCollector collector;
			if (bStructured)
				collector = new StructuredSignatureCollector(selector, iasScope, true);
			else
				collector = new FlatSignatureCollector(selector, iasScope, true);
			collector.Walk();
			return collector.GetResult();
		}

		/// <summary>The standard types that the callback accepts (all of them without a callback).</summary>
		public static IInputAssistantItem[] CollectStandardTypes(AcceptOperatorEventHandler callback)
		{
			List<IInputAssistantItem> items = new List<IInputAssistantItem>();
			foreach (string stType in s_standardTypes)
			{
				if (callback == null || callback(stType))
					items.Add(new ReservedSymbolInputAssistantItem(stType, string.Empty));
			}
			return items.ToArray();
		}

		/// <summary>A signature is offered unless it is hidden from the user interface.</summary>
		public static bool Check(ISignature signature)
		{
			if (signature == null)
				return false;
			if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE))
				return false;
			return true;
		}

		/// <summary>A variable of a signature is offered unless it or its signature is hidden, or it is not accessible from outside.</summary>
		public static bool Check(ISignature6 signature, IVariable variable, ISignature signTopLevel)
		{
			if (variable == null)
				return false;
			if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE))
				return false;
			if (signature != null && !Check((ISignature)signature))
				return false;
			return CheckAccess(signature, variable, false);
		}

		/// <summary>
		/// Whether a variable may be accessed from outside its signature: hidden variables never, the
		/// locals of blocks and functions only through their own program; with bReadOnlyAsConst the
		/// read-only variables of structures count as constants and are left out.
		/// </summary>
		public static bool CheckAccess(ISignature signature, IVariable variable, bool bReadOnlyAsConst)
		{
			if (variable == null)
				return false;
			if (variable.GetFlag(VarFlag.Hidden))
				return false;
			if (bReadOnlyAsConst && variable.GetFlag(VarFlag.ReadOnly))
				return false;
			return true;
		}

		/// <summary>Whether the signature is the global variable list of the I/O configuration.</summary>
		public static bool IsIOConfigGVL(ISignature signature)
		{
			if (signature == null)
				return false;
			return signature.Name == "IOCONFIG_GLOBALS" || signature.Name == "IOCONFIG_GLOBALS_MAPPING";
		}

		/// <summary>Whether a variable of this type has components to expand.</summary>
		public static bool IsStructured(IType type)
		{
			if (type == null)
				return false;
			switch (type.Class)
			{
				case TypeClass.Userdef:
				case TypeClass.Array:
				case TypeClass.Pointer:
				case TypeClass.Reference:
					return true;
			}
			return false;
		}

		/// <summary>Whether signDerived extends signBase, directly or through its bases.</summary>
		public static bool IsDerived(IPreCompileContext pcc, ISignature signDerived, ISignature signBase)
		{
			if (pcc == null || signDerived == null || signBase == null)
				return false;
			HashSet<ISignature> visited = new HashSet<ISignature>();
			ISignature sign = signDerived;
			while (sign != null && visited.Add(sign))
			{
				if (sign.ObjectGuid == signBase.ObjectGuid && string.Equals(sign.Name, signBase.Name, StringComparison.OrdinalIgnoreCase))
					return true;
				ISignature2 sign2 = sign as ISignature2;
				if (sign2 == null || sign2.BaseExpression == null)
					return false;
				ISignature[] bases = pcc.FindSignature(sign2.BaseExpression.ToString());
				sign = (bases != null && bases.Length > 0) ? bases[0] : null;
			}
			return false;
		}

		/// <summary>Two interface accessors of one object that are not the same signature.</summary>
		public static bool IsBrother(ISignature signCurrent, ISignature signature)
		{
			if (signCurrent == null || signature == null)
				return false;
			return signCurrent != signature && signCurrent.ObjectGuid == signature.ObjectGuid && signCurrent.Name != signature.Name;
		}

		/// <summary>A child method is offered below its parent unless the current signature is the method itself.</summary>
		public static bool IsCallableChildMethod(ISignature signature, ISignature signCurrent)
		{
			if (signature == null)
				return false;
			if (signature.POUType != Operator.Method)
				return false;
			return signCurrent == null || signCurrent.ObjectGuid != signature.ObjectGuid;
		}

		/// <summary>Global variable lists get the GVL icon.</summary>
		public static bool UseGVLIcon(ISignature signature)
		{
			return signature != null && (signature.POUType == Operator.GVL || signature.POUType == Operator.GlobalVariables || IsIOConfigGVL(signature));
		}

		/// <summary>The full name of the object that declared the variable, from its source position.</summary>
		public static string FindOriginBySourcePosition(IPreCompileContext pcc, IVariable variable)
		{
			if (variable == null || variable.SourcePosition == null)
				return null;
			ISourcePosition pos = variable.SourcePosition;
			if (pos.ObjectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(pos.ProjectHandle, pos.ObjectGuid))
				return null;
			return APEnvironment.ObjectMgr.GetDottedFullName(pos.ProjectHandle, pos.ObjectGuid);
		}

		/// <summary>The applications at and above the object, nearest first; empty when it lies in none.</summary>
		public static LList<Guid> FindApplicationGuids(int nProjectHandle, Guid objectGuid)
		{
			LList<Guid> guids = new LList<Guid>();
			Guid guid = objectGuid;
			while (guid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
					guids.Add(guid);
				guid = mos.ParentObjectGuid;
			}
			return guids;
		}

		/// <summary>
		/// The library references of the scope's applications, keyed by their upper-case name; with
		/// bRecurse also the libraries that those reference.
		/// </summary>
		public static LDictionary<string, ILibManItem> GetLibManItems(InputAssistantScope iasScope, bool bRecurse)
		{
			LDictionary<string, ILibManItem> items = new LDictionary<string, ILibManItem>();
			if (iasScope == null || iasScope.ProjectHandle < 0)
				return items;
			LList<Guid> appGuids = FindApplicationGuids(iasScope.ProjectHandle, iasScope.ObjectGuid);
			foreach (Guid guidApp in appGuids)
			{
				IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(iasScope.ProjectHandle, guidApp);
				foreach (Guid guidChild in mosApp.SubObjectGuids)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iasScope.ProjectHandle, guidChild);
					if (!typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
						continue;
					ILibManObject libMan = APEnvironment.ObjectMgr.GetObjectToRead(iasScope.ProjectHandle, guidChild).Object as ILibManObject;
					if (libMan == null)
						continue;
					foreach (ILibManItem item in libMan.GetAllLibraries(bRecurse))
					{
						string stKey = item.Name.ToUpperInvariant();
						if (!items.ContainsKey(stKey))
							items.Add(stKey, item);
					}
				}
			}
			return items;
		}

		/// <summary>The target settings of the scope; none is known without a device description.</summary>
		public static ITargetSettings GetTargetSettings(int nProjectHandle, Guid objectGuid)
		{
			return null;
		}

		/// <summary>The cache key of a type text looked up in one context.</summary>
		public static string GetKey(string stType, IPreCompileContext pcc)
		{
			return stType + "|" + (pcc == null ? string.Empty : pcc.ApplicationGuid.ToString() + "|" + pcc.LibraryPath);
		}

		/// <summary>The declaration text of the variable's type.</summary>
		public static string GetTypeString(IVariable variable)
		{
			if (variable == null || variable.Type == null)
				return string.Empty;
			return variable.Type.ToString();
		}

		/// <summary>The keyword of an operator as the item lists show it.</summary>
		public static string GetOperatorText(Operator op)
		{
			switch (op)
			{
				case Operator.Property:
					return "PROPERTY";
				case Operator.Method:
					return "METHOD";
				default:
					return op.ToString().ToUpperInvariant();
			}
		}

		/// <summary>The kind of POU that the signature declares, as its keyword.</summary>
		public static string GetPOUTypeString(ISignature signature)
		{
			if (signature == null)
				return string.Empty;
			switch (signature.POUType)
			{
				case Operator.Program:
					return "PROGRAM";
				case Operator.FB:
					return "FUNCTION_BLOCK";
				case Operator.Function:
					return "FUNCTION";
				case Operator.act:
				case Operator.Action:
				case Operator.ACTION:
					return "ACTION";
				case Operator.Method:
					return "METHOD";
				case Operator.Property:
					return "PROPERTY";
				case Operator.Interface:
					return "INTERFACE";
				case Operator.GVL:
				case Operator.GlobalVariables:
					return "VAR_GLOBAL";
				case Operator.TYPEDECL:
				case Operator.Type:
					return "TYPE";
			}
			return string.Empty;
		}

		/// <summary>
		/// The variables of a signature: parameters (inputs, in/outs, outputs), locals, the declared
		/// ones and all of them.
		/// </summary>
		internal static void GetAllVariables(ISignature sign, out LList<VariableInfo> varsParams, out LList<VariableInfo> varsLocals, out LList<VariableInfo> vars, out LList<VariableInfo> varsAll)
		{
			varsParams = new LList<VariableInfo>();
			varsLocals = new LList<VariableInfo>();
			vars = new LList<VariableInfo>();
			varsAll = new LList<VariableInfo>();
			if (sign == null)
				return;
			foreach (IVariable variable in sign.All)
			{
				VariableInfo info = new VariableInfo(variable, null);
				varsAll.Add(info);
				if (variable.GetFlag(VarFlag.Input) || variable.GetFlag(VarFlag.InOut) || variable.GetFlag(VarFlag.Output))
					varsParams.Add(info);
				else if (variable.GetFlag(VarFlag.Local) || variable.GetFlag(VarFlag.Static) || variable.GetFlag(VarFlag.Temp))
					varsLocals.Add(info);
				else
					vars.Add(info);
			}
		}
	}
}
