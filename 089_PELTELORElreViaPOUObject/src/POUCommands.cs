/*
 * Provides the project-tree command that adds missing interface method stubs to a selected
 * function block, plus the compare, merge and name-ordering helpers for POU objects. The command
 * finds the POU through the primary project's first selected node and reads its signature from a
 * precompile context. That signature decides whether the command is enabled or visible. When the
 * command runs from the context menu, it asks for an implementation language and hands the POU to
 * InterfaceHelper. The comparer and merger only filter by object type and pass the real work to
 * the generic embedded-object services.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CSourceCodeObject;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.POUObject
{
	#region ImplementInterfacesCommand
	[TypeGuidAttribute("{33A0DD76-F43A-4e2c-BBC6-113810643A0A}")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_implementing_interface.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core.ObjectCommands.Objects.chm::/Implement_interfaces.htm")]
	public class ImplementInterfacesCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand2
	{
		#region Helperfunctions
		public void AddedToUI()
		{
		}
		public void RemovedFromUI()
		{
		}
		/// <summary>
		/// Batch path for this command. CreateBatchArguments pairs it with exactly one argument,
		/// the invocation flag as text.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "object", "implementinterfaces" };

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		private static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");

		/// <returns>Technischer Name (GUID) der Kommandokategorie</returns>
		public Guid Category
		{
			get
			{
				return GUID_OBJECTCOMMANDCATEGORY;
			}
		}

		/// <returns>Beschreibungstext für das Kommando (wird z.B. in der Statuszeile angezeigt)</returns>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_ImplementInterfaces_Description");
			}
		}

		/// <summary>
		/// Checks the argument count before parsing, so both null and wrong-length inputs are
		/// rejected before any UI is touched. A false flag passes all checks and then does nothing.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);

			bool bInvokedFromContextMenu = false;
			try
			{
				// Boolean.Parse accepts the "True"/"False" text that CreateBatchArguments
				// produces, ignoring case. Any other text, such as "1", is rethrown as a
				// wrong-argument-type error for index 0.
				bInvokedFromContextMenu = Boolean.Parse(arguments[0]);
			}
			catch
			{
				throw new BatchWrongArgumentTypeException(this.BatchCommand, 0, typeof(Boolean).FullName);
			}
			// A frame is required because the following steps open a modal dialog owned by the
			// main form.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			if (bInvokedFromContextMenu)
			{
				IMetaObjectStub mos = CurrentPOUMetaObjectStub;
				if (mos != null)
				{
					SelectImplementationLanguageDialog slDlg = new SelectImplementationLanguageDialog(false);
					//Language selected?
					if (slDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK && slDlg.Factory != null)
					{
						// A false result is shown to the user as a "no methods found" notice. The
						// passed-in stub is the POU resolved from the current selection.
						if (!InterfaceHelper.CompleteInterfaceMethods(null, slDlg.Factory, mos))
						{
							String sNoMethodFound = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoMethodsFound");
							APEnvironment.MessageService.Information(sNoMethodFound, "NoMethodsFound");

						}
					}
				}
			}
		}

		/// <summary>
		/// SmallIcon is null, so both icon sizes are null.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_ImplementInterfaces_Name");
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <returns>Gibt an, ob das Kommando momentan verwendet werden kann</returns>
		public bool Enabled											// Enabled-Status des Kommandos
		{
			// True only when the selected object is a POU, its signature resolves, it is a
			// function block, and it has a base expression or at least one interface expression.
			// An FB with an empty interface array and no base stays disabled.
			get
			{
				IMetaObjectStub mos = CurrentPOUMetaObjectStub;
				if (mos != null)
				{
					ISignature2 sign = GetPOUSignature(mos);
					if (sign != null)
					{
						//Function Block
						if (sign.POUType == Operator.FB)
						{
							IExpression[] eInterfaceExpressions = sign.InterfaceExpressions;
							IExpression eBaseExpression = sign.BaseExpression;
							if ((eInterfaceExpressions != null && eInterfaceExpressions.Length > 0) || eBaseExpression != null)
								return (true);
						}
					}
				}
				return (false);
			}
		}

		/// <returns>Gibt an, ob das Kommando im Contextmenu sichtbar ist</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// Visibility applies the same interface/base test as Enabled but does not require the
			// POU to be a function block. Outside the context menu the command is never visible.
			if (bContextMenu)
			{
				ISignature2 sign = GetPOUSignature(CurrentPOUMetaObjectStub);
				if (sign != null)
				{
					IExpression[] eInterfaceExpressions = sign.InterfaceExpressions;
					IExpression eBaseExpression = sign.BaseExpression;
					if ((eInterfaceExpressions != null && eInterfaceExpressions.Length > 0) || eBaseExpression != null)
						return (true);
				}
			}
			return (false);
		}

		public string[] CreateBatchArguments()
		{
			// The default flag is false, so a batch run built from these arguments performs only
			// the argument and frame checks.
			return CreateBatchArguments(false);
		}

		public string[] CreateBatchArguments(bool bInvokedFromContextMenu)
		{
			return new string[] { bInvokedFromContextMenu.ToString() };
		}

		private IMetaObjectStub CurrentPOUMetaObjectStub
		{
			get
			{
				// Considers only the first selected node of the primary project. No project, an
				// empty selection or a folder all yield null.
				IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
				if (proj == null)
					return null;
				ISVNode[] sourceNodes = proj.SelectedSVNodes;
				if ((sourceNodes == null) || (sourceNodes.Length == 0))
					return null;
				if (sourceNodes[0].IsFolder)
					return null;

				// Non-POU objects yield null here, so callers only ever receive POU stubs or null.
				IMetaObjectStub mos = sourceNodes[0].GetMetaObjectStub();
				if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
					return (mos);
				else
					return null;
			}
		}

		private ISignature2 GetPOUSignature(IMetaObjectStub mos)
		{
			if ((mos != null) && (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType)))
			{
				//Local library may be inserted to an application object or directly to the project.
				//In reverse, signatures declared in global scope may be accessed from a managed library object
				//so we need to precompile with the parent application object if any is existing.

				Guid parentAppObjectGuid = Guid.Empty;
				// If the parent is an application or PLC logic object, its GUID selects the
				// precompile context. Any other parent, or no parent, leaves parentAppObjectGuid
				// at Guid.Empty, and that value is what gets passed on.
				if (mos.ParentObjectGuid != Guid.Empty)
				{
					IMetaObjectStub parentMOS = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
					Debug.Assert(parentMOS != null);
					if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(parentMOS.ObjectType))
						parentAppObjectGuid = parentMOS.ObjectGuid;
					else if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(parentMOS.ObjectType))
						parentAppObjectGuid = parentMOS.ObjectGuid;
				}

				IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(parentAppObjectGuid);

				// The cast with "as" yields null for a signature that is not an ISignature2, which
				// callers treat the same as "no signature".
				if (precompileContext != null)
					return precompileContext.GetSignature(mos.ObjectGuid) as ISignature2;
			}
			return null;
		}

		#endregion		
	}
	#endregion

	#region POU Comparer
	/// <summary>
	/// ObjectComparer for POUObjects
	/// </summary>
	[TypeGuidAttribute("{9F0012A7-22EC-46db-9195-4510C127B700}")]
	public class POUObjectComparer : PELTELOR.ElreVia.ProjectCompare.IObjectComparer
	{
		/// <summary>
		/// Requires exactly two embedded types in a fixed order: variable declaration first,
		/// implementation second. The same pair in reverse order, or a third embedded type, is
		/// rejected.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return objectType != null
				&& typeof(IPOUObject).IsAssignableFrom(objectType)
				&& embeddedObjectTypes != null && embeddedObjectTypes.Length == 2
				&& typeof(PELTELOR.ElreVia.VarDeclObject.IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0])
				&& typeof(PELTELOR.ElreVia.ImplementationObject.IImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]);
		}

		/// <summary>
		/// Equality, including the whitespace, comment and property options, is decided entirely by
		/// the generic embedded-object comparer.
		/// </summary>
		public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			return APEnvironment.GenericEmbeddedObjectComparer
				.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
		}
	}
	#endregion

	#region POU three-way merger
	/// <summary>
	/// Three-way merger for POUObjects
	/// </summary>
	[TypeGuidAttribute("{9ef8e786-0fee-43f9-b97f-13698b6a2702}")]
	public class POUObject3WayMerger : PELTELOR.ElreVia.ProjectCompare.IObject3WayMerger
	{
		/// <summary>
		/// Unlike the comparer, this checks against the concrete POUObject class and lets the
		/// generic merger judge the embedded types.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return objectType != null && typeof(POUObject).IsAssignableFrom(objectType)
				&& APEnvironment.GenericEmbeddedObject3WayMerger.AcceptsObjectType(embeddedObjectTypes);
		}

		public ProjectCompare.MergeFlags GetSupportedMergeFlags(Type objectType, Type[] embeddedObjectTypes)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(embeddedObjectTypes);
		}

		public ProjectCompare.MergeResult Merge(ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IObject destinationObject, IObject baseObject, IObject incomingObject)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject);
		}

		/// <summary>
		/// This overload adds an older revision to the base, incoming and destination objects. Both
		/// overloads pass every argument unchanged to the generic merger.
		/// </summary>
		public ProjectCompare.MergeResult Merge(ProjectCompare.MergeFlags flags, PELTELOR.ElreVia.Core.Objects.IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject, olderObject);
		}
	}
	#endregion

	#region Child object comparer
	/// <summary>
	/// Orders child stubs by name, ignoring case, for sorting lists of children.
	/// </summary>
	internal class ChildObjectComparer : IComparer<IMetaObjectStub>
	{
		/// <summary>
		/// The comparer keeps no state, so one shared instance serves all callers.
		/// </summary>
		public static readonly ChildObjectComparer Singleton = new ChildObjectComparer();

		/// <summary>
		/// Uses ordinal comparison without culture rules, so "Abc" and "ABC" compare equal (0) and
		/// "a" sorts before "B". A null Name sorts before any non-null name, and a null stub throws
		/// when its Name is read.
		/// </summary>
		public int Compare(IMetaObjectStub x, IMetaObjectStub y)
		{
			return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
		}
	}
	#endregion	
}
