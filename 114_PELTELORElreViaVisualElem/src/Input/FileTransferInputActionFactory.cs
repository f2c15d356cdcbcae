using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem.Input
{
	[TypeGuid("{81474D03-235C-4EC9-B9D9-4033877271A0}")]
	public class FileTransferInputActionFactory : IInputActionFactory3, IInputActionFactory2, IInputActionFactory, IInputActionFactoryProvidingDiffGeneric
	{
		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory.Category"/>.</summary>
		public string Category
		{
			get
			{
				// An empty category is returned for this action.
				return string.Empty;
			}
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory.Description"/>.</summary>
		public string Description
		{
			get
			{
				return Strings.FileTransferInput_Description;
			}
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory.LargeIcon"/>.</summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				// The small icon is reused as the large icon.
				return SmallIcon;
			}
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory.Name"/>.</summary>
		public string Name
		{
			get
			{
				return Strings.FileTransferInput_Name;
			}
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory.SmallIcon"/>.</summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico");
			}
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory.CreateControl"/>.</summary>
		/// <returns>The created control.</returns>
		public Control CreateControl()
		{
			return new FileTransferInputActionControl();
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory.CreateInputAction"/>.</summary>
		/// <returns>The new instance of the derived IInputAction</returns>
		public IInputAction CreateInputAction()
		{
			return new FileTransferInputAction();
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory.IsAvailable"/>.</summary>
		/// <param name="elem">The element to check for availability.</param>
		/// <param name="stEvent">The name of the event to check for availability.</param>
		/// <returns>Flag whether the action is available on the specified element with specified event.</returns>
		public bool IsAvailable(IVisualElem elem, string stEvent)
		{
			// Availability depends only on the visualization profile flag; the element and event
			// are not consulted.
			return VisualizationProfileVersions.GE_V35_11;
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory2.GetActionType"/>.</summary>
		public System.Type GetActionType()
		{
			return typeof(FileTransferInputAction);
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory2.IsAvailable"/>.</summary>
		/// <param name="elem">The element to check for availability.</param>
		/// <param name="condition">The condition to check for availability.</param>
		/// <param name="stEvent">The name of the event to check for availability.</param>
		/// <returns>Flag whether the action is available on the specified element with specified event and condition.</returns>
		public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
		{
			// The condition is ignored, so this overload gives the same answer as the two-argument
			// one.
			return IsAvailable(elem, stEvent);
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.Core.IInputActionFactory3.IsCompatibleWith"/>.</summary>
		/// <param name="configuredInputActions">Actions in context to test.</param>
		/// <returns><see langword="true"/> if no major errors, otherwise <see langword="false"/></returns>
		public bool IsCompatibleWith(IEnumerable<IInputAction> configuredInputActions)
		{
			// A fresh, unconfigured instance stands in for the action about to be added, so the
			// check only reflects how this action type fits among the actions already configured.
			FileTransferInputAction instance = new FileTransferInputAction();
			IInputActionConsistencyCheckResult result = instance.CheckConsistencyWithOtherActions(configuredInputActions, 0, 0L);
			// A null result means no finding. Any finding whose severity is at or below Feedback
			// in the enum ordering makes the action incompatible; findings ranked above Feedback
			// still allow it.
			if (result != null && result.Severity <= ConsistencyCheckResultSeverity.Feedback)
			{
				return false;
			}
			return true;
		}

		///<summary>Implements the interface <see cref="PELTELOR.ElreVia.ProjectCompare.IInputActionFactoryProvidingDiffGeneric.ProvideDiffNodes"/>.</summary>
		/// <param name="provider">The provider.</param>
		/// <param name="ctx">The context.</param>
		/// <param name="action">The action.</param>
		/// <returns>The diff nodes.</returns>
		public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
		{
			// This method is an iterator, so these argument checks run on the first enumeration of
			// the result, not when the method is called.
			if (provider == null)
			{
				throw new System.ArgumentNullException("provider");
			}
			InputActionsDiffSnippetProviderBase prov = provider as InputActionsDiffSnippetProviderBase;
			if (prov == null)
			{
				throw new System.InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
			}
			else
			{
				if (action == null)
				{
					throw new System.ArgumentNullException("action");
				}
				FileTransferInputAction fileTransferInputAction = action as FileTransferInputAction;
				if (fileTransferInputAction == null)
				{
					throw new System.InvalidOperationException("Instance of ToggleVarInputAction expected");
				}
				else
				{
					// The nodes are yielded in a fixed order: direction, type, object name, active
					// variable, success variable, error code variable. Reordering these blocks
					// changes the order in which the comparison view lists the settings.
					InputActionCategoryNode inputActionCategoryNode = new InputActionCategoryNode(prov, Strings.FileTransferDirection);
					// Each setter casts the target to FileTransferInputAction and the value to the
					// property's type, so it must only be applied to an action of this type with a
					// value of matching type.
					inputActionCategoryNode.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, fileTransferInputAction.TransferDirection, (IInputAction actToModify, object value) => ((FileTransferInputAction)actToModify).TransferDirection = (TransferDirection)value));
					yield return inputActionCategoryNode;

					inputActionCategoryNode = new InputActionCategoryNode(prov, Strings.FileTransferType);
					inputActionCategoryNode.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, fileTransferInputAction.TransferType, (IInputAction actToModify, object value) => ((FileTransferInputAction)actToModify).TransferType = (TransferType)value));
					yield return inputActionCategoryNode;

					// The label follows this action's TransferType: File gets the file caption,
					// and every other type gets the streaming caption. The node therefore keeps
					// the caption of the compared action's own side.
					inputActionCategoryNode = new InputActionCategoryNode(prov, fileTransferInputAction.TransferType == TransferType.File ? Strings.FileTransferPlcObjName_File : Strings.FileTransferPlcObjName_Streaming);
					inputActionCategoryNode.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, fileTransferInputAction.PlcObjectName, (IInputAction actToModify, object value) => ((FileTransferInputAction)actToModify).PlcObjectName = (string)value));
					yield return inputActionCategoryNode;

					inputActionCategoryNode = new InputActionCategoryNode(prov, Strings.FileTransferActiveVar);
					inputActionCategoryNode.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, fileTransferInputAction.TransferActiveVar, (IInputAction actToModify, object value) => ((FileTransferInputAction)actToModify).TransferActiveVar = (string)value));
					yield return inputActionCategoryNode;

					inputActionCategoryNode = new InputActionCategoryNode(prov, Strings.FileTransferSuccessfulVar);
					inputActionCategoryNode.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, fileTransferInputAction.TransferSuccessfulVar, (IInputAction actToModify, object value) => ((FileTransferInputAction)actToModify).TransferSuccessfulVar = (string)value));
					yield return inputActionCategoryNode;

					inputActionCategoryNode = new InputActionCategoryNode(prov, Strings.FileTransferErrorCodeVar);
					inputActionCategoryNode.AddChild(new InputActionSimpleValueAssignmentNode(prov, ctx, fileTransferInputAction.ErrorCodeVar, (IInputAction actToModify, object value) => ((FileTransferInputAction)actToModify).ErrorCodeVar = (string)value));
					yield return inputActionCategoryNode;

					yield break;
				}
			}
		}
	}
}
