/*
 * Chooses an icon for an identifier. Variables get an embedded resource icon picked from their
 * var-kind flags and attributes, and signatures get the icon the frame returns for the object they
 * belong to. The public GetIcon dispatches on the identifier's flags to one of two private
 * overloads. Both overloads return null for a null argument, and the signature path also returns
 * null when no context is found or the object lookup throws.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using System.Diagnostics;



/// <summary>
/// Only static members; being abstract it cannot be instantiated.
/// </summary>
internal abstract class Common
{
	/// <summary>
	/// Uses the variable overload when the Variable flag is set, otherwise the signature overload
	/// when the Signature flag is set. With both flags set the variable icon wins; with neither the
	/// result is null.
	/// </summary>
	public static Icon GetIcon(IIdentifierInfo iii)
	{
		if(iii == null)
			throw new ArgumentNullException("iii");
		
		if((iii.Flags & IdentifierInfoFlags.Variable) != 0)
			return GetIcon(iii.Variable);
		else if((iii.Flags & IdentifierInfoFlags.Signature) != 0)
			return GetIcon(iii.Signature);
		else
			return null;
	}
	
	private static Icon GetIcon(ISignature signature)
	{
		if(signature == null)
			return null;
		
		// The manager is cast to ILanguageModelManager21, and this call sits outside the try
		// below, so anything it throws reaches the caller.
		IPreCompileContext context;
		((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignature(signature.ObjectGuid, out context);
		
		if(context == null)
			return null;
		
		// Stays -1 when the library path matches no loaded project, and that value is then passed
		// to GetMetaObjectStub.
		int projectHandle = -1;
		
		// A null or empty library path means the primary project; otherwise the project whose Id
		// equals the path, ignoring case, is used.
		if(context.LibraryPath == null || context.LibraryPath.Length == 0)
			projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
		else
		{
			IProject[] projects = APEnvironment.Engine.Projects.Projects;
			Debug.Assert(projects != null);
			foreach(IProject item in projects)
				if(String.Compare(item.Id, context.LibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
				{
					projectHandle = item.Handle;
					break;
				}
		}
		
		// Any exception from the stub or icon lookup is caught here and gives a null icon.
		try
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, signature.ObjectGuid);
			Debug.Assert(stub != null);
			
			// Asks for the icon with false first and retries with true only when that returns
			// null.
			Icon result = APEnvironment.Engine.Frame.GetIconForObject(stub, false);
			if(result == null)
				result = APEnvironment.Engine.Frame.GetIconForObject(stub, true);
			return result;
		}
		catch
		{
			return null;
		}
	}
	
	/// <summary>
	/// Tests the variable's flags in a fixed order and the first match wins: input, output, in-out,
	/// static, temp, enum, then the property attribute. For example, a variable flagged both
	/// VAR_INPUT and VAR_STAT gets the input icon. Anything else gets the plain variable icon.
	/// </summary>
	private static Icon GetIcon(IVariable variable)
	{
		if(variable == null)
			return null;
		
		if(variable.GetFlag(VarFlag.VAR_INPUT))
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarInputSmall.ico");
		if(variable.GetFlag(VarFlag.VAR_OUTPUT))
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarOutputSmall.ico");
		if(variable.GetFlag(VarFlag.VAR_IN_OUT))
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarInOutSmall.ico");
		if(variable.GetFlag(VarFlag.VAR_STAT))
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarStatSmall.ico");
		else if(variable.GetFlag(VarFlag.VAR_TEMP))
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarTempSmall.ico");
		else if(variable.GetFlag(VarFlag.ENUM))
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.EnumSmall.ico");
		else if(variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
		{
			// Among properties, those that also carry the transition attribute get the transition
			// icon.
			if(variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.TransitionSmall.ico");
			else
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.PropertySmall.ico");
		}
		else
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.IECTextEditor.Resources.VarSmall.ico");
	}
}
}
