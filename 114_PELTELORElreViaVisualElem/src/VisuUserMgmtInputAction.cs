using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Maintains all information for UserManagement input action. 
	/// </summary>
	[TypeGuid("{90722319-5366-4489-810A-357C35644546}")]
	[StorageVersion("3.5.2.0")]
	public class VisuUserMgmtInputAction : GenericObject2, IInputAction, IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputAction4, IInputActionReferencesVisualizations, IInputActionHasDeclaration2, IInputActionHasDeclaration3, IInputActionVisuUserMgmt, IFindReplace
	{
		[DefaultSerialization("Type"), StorageVersion("3.5.2.0"), DefaultDuplication(DuplicationMethod.CopyValue)]
		private VisuUserMgmtDialogType _type = VisuUserMgmtDialogType.Login;
		/// <summary>
		/// Initializes a new instance of the <see cref="VisuUserMgmtInputAction"/> class.
		/// </summary>
		public VisuUserMgmtInputAction()
		{
		}

		#region overridden methods (GenericObject2, IGenericObject)
		/// <summary>
		/// Returns the type of UserManagement input action.
		/// </summary>
		public override string ToString()
		{
			return this._type.ToString();
		}
		#endregion

		#region IInputAction Members

		/// <summary>
		/// Gets or sets the type of UserManagement input action.
		/// </summary>
		internal VisuUserMgmtDialogType Type
		{
			get { return this._type; }
			set { this._type = value; }
		}

		/// <summary>
		/// Loads object's data into the given control.
		/// </summary>
		/// <param name="control">The control to load object data into.</param>
		/// <param name="elem">The <see cref="IVisualElem"/>, housing this object.</param>
		public void Load(Control control, IVisualElem elem)
		{
			if (elem == null)
				throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");

			// The control is always loaded against the primary project and the element's owning
			// object.
			this.Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
		}

		/// <summary>
		/// Saves data from the given control into the underlying object.
		/// </summary>
		/// <param name="control">The control to read data from.</param>
		public void Save(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			// Load and Save accept only the control type this action provides; any other control
			// is rejected.
			if (!(control is VisuUserMgmtInputActionControl))
				throw new ArgumentException("control");

			VisuUserMgmtInputActionControl cntr = (VisuUserMgmtInputActionControl)control;

			// Only the dialog type is read back from the control; handle and GUID set in Load are
			// not stored.
			this._type = cntr.TypeOf;
		}

		/// <summary>
		/// Return generated ST code of UserManagement input action.
		/// </summary>
		/// <param name="data"></param>
		/// <returns>The ST code of the UserManagement input action.</returns>
		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			const string ClientData = "pClientData";
			string clientDataVariable = ClientData;
			string clientVariableInstace = string.Empty;

			// Without the extended data interface the fixed name "pClientData" is used as the
			// client data variable.
			IInputCodeGenerationData2 data2 = data as IInputCodeGenerationData2;
			if (data2 != null)
			{
				clientDataVariable = data2.SpecialVariables.ClientDataVariable;
				if (CompilerVersions.GE_V35_6_20)
				{
					// Only the first name of the first declared variable is used, matching the
					// single POINTER variable returned by GetVariablesToDeclare.
					if (data2.DeclaredVariables.Length > 0)
						clientVariableInstace = data2.DeclaredVariables[0].VariableNames[0];
				}
			}

			
			ILibraryIdentifiers libraryStandard = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
			Debug.Assert(libraryStandard != null);

			StringBuilder strBuilder = new StringBuilder(200);
			strBuilder.Append("{implicit on}\r\n");
			if (CompilerVersions.GE_V35_4)
				strBuilder.AppendLine("{IF defined(variable:Visu__VisualManager__GVL__3.__VisuUserMgmt_Exist)}");
			string winLocType = string.Empty;
			if (CompilerVersions.GE_V35_6_20)
			{
				// A client instance pointer is set only when a declared variable exists and the
				// dialog is not Logout; logout opens no dialog, so it needs no window location and
				// keeps winLocType empty.
				if (!string.IsNullOrEmpty(clientVariableInstace) && VisuUserMgmtDialogType.Logout != this._type)
				{
					strBuilder.AppendLine(string.Format("{0} := m_pParentVisu;", clientVariableInstace));
					// The window location passed to the newer dialog functions is the element
					// instance reached through the client pointer, e.g. "pClient^.Elem1" for
					// instance variable "pClient" and element instance "Elem1".
					winLocType = string.Format("{0}^.{1}", clientVariableInstace, data.Element.InstanceName);
				}
			}
			// From 3.5.9 on an empty location is replaced by "0", so the two-argument dialog calls
			// never receive an empty second argument.
			if (CompilerVersions.GE_V35_9)
			{
				if (string.IsNullOrEmpty(winLocType))
					winLocType = "0";
			}

			switch (this._type)
			{
				case VisuUserMgmtDialogType.Login:
					{
						string simple = string.Format("VisuUserManagement.OpenLoginDialog({0});\r\n", clientDataVariable);
						if (CompilerVersions.GE_V35_6_20)
						{
							// The two-argument login call is used only when the library defines
							// it; otherwise the one-argument call is kept as fallback.
							strBuilder.AppendLine("{IF defined(pou:VisuUserManagement.OpenLoginDialog2)}");
							strBuilder.AppendFormat("VisuUserManagement.OpenLoginDialog2({0}, {1});\r\n", clientDataVariable, winLocType);
							strBuilder.AppendLine("{ELSE}");
							strBuilder.Append(simple);
							strBuilder.AppendLine("{END_IF}");
						}
						else
						{
							strBuilder.Append(simple);
						}

						break;
					}
				case VisuUserMgmtDialogType.Logout:
					strBuilder.AppendFormat("{0}({1});\r\n", libraryStandard.Visu_FctLogoutUser, clientDataVariable);
					break;
				case VisuUserMgmtDialogType.ChangeUserPassword:
					{
						string simple = string.Format("VisuUserManagement.OpenChangePasswordDialog({0});\r\n", clientDataVariable);
						if (CompilerVersions.GE_V35_6_20)
						{
							if (CompilerVersions.GE_V35_7)
							{
								// The newest entry point is tried first, then the two-argument
								// library call, then the one-argument call, so the code compiles
								// against whichever function the project defines.
								strBuilder.AppendLine("{IF defined(pou:__VisuShowChangePasswordDialog)}");
								strBuilder.AppendFormat("__VisuShowChangePasswordDialog({0}, {1});\r\n", clientDataVariable, winLocType);
								strBuilder.AppendLine("{ELSE}");
								strBuilder.AppendLine("{IF defined(pou:VisuUserManagement.OpenChangePasswordDialog2)}");
								strBuilder.AppendFormat("VisuUserManagement.OpenChangePasswordDialog2({0}, {1});\r\n", clientDataVariable, winLocType);
								strBuilder.AppendLine("{ELSE}");
								strBuilder.Append(simple);
								strBuilder.AppendLine("{END_IF}");
								strBuilder.AppendLine("{END_IF}");
							}
							else
							{
								strBuilder.AppendLine("{IF defined(pou:VisuUserManagement.OpenChangePasswordDialog2)}");
								strBuilder.AppendFormat("VisuUserManagement.OpenChangePasswordDialog2({0}, {1});\r\n", clientDataVariable, winLocType);
								strBuilder.AppendLine("{ELSE}");
								strBuilder.Append(simple);
								strBuilder.AppendLine("{END_IF}");
							}
						}
						else
						{
							strBuilder.Append(simple);
						}

						break;
					}
				case VisuUserMgmtDialogType.OpenUserConfiguration:
					{
						string simple = string.Format("VisuUserManagement.OpenUserManagementDialog({0});\r\n", clientDataVariable);
						if (CompilerVersions.GE_V35_6_20)
						{
							if (CompilerVersions.GE_V35_7)
							{
								// Same three-level fallback as for the password dialog; the nested
								// IF blocks need two END_IF lines.
								strBuilder.AppendLine("{IF defined(pou:__VisuShowChangeConfigDialog)}");
								strBuilder.AppendFormat("__VisuShowChangeConfigDialog({0}, {1});\r\n", clientDataVariable, winLocType);
								strBuilder.AppendLine("{ELSE}");
								strBuilder.AppendLine("{IF defined(pou:VisuUserManagement.OpenUserManagementDialog2)}");
								strBuilder.AppendFormat("VisuUserManagement.OpenUserManagementDialog2({0}, {1});\r\n", clientDataVariable, winLocType);
								strBuilder.AppendLine("{ELSE}");
								strBuilder.Append(simple);
								strBuilder.AppendLine("{END_IF}");
								strBuilder.AppendLine("{END_IF}");
							}
							else
							{
								strBuilder.AppendLine("{IF defined(pou:VisuUserManagement.OpenUserManagementDialog2)}");
								strBuilder.AppendFormat("VisuUserManagement.OpenUserManagementDialog2({0}, {1});\r\n", clientDataVariable, winLocType);
								strBuilder.AppendLine("{ELSE}");
								strBuilder.Append(simple);
								strBuilder.AppendLine("{END_IF}");
							}
						}
						else
						{
							strBuilder.Append(simple);
						}

						break;
					}
			}
			// Closes the IF opened before the switch: when the user management is not present, the
			// generated code compiles to a visible warning instead of the dialog call.
			if (CompilerVersions.GE_V35_4)
			{
				strBuilder.AppendLine("{ELSE}");
				string warningMessage = Strings.Warning_UserMgmtDeleted;
				strBuilder.AppendLine(string.Format("{{warning '{0}' show_compile}}", warningMessage));
				strBuilder.AppendLine("{END_IF}");
			}
			strBuilder.Append("{implicit off}\r\n");
			return strBuilder.ToString();
		}

		private string GetNameWithoutAppSpec(string st)
		{
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
				return st;
			else
			{
				string[] sts = st.Split('.');
				// A two-part name is kept whole; any other count keeps only the part after the
				// last dot.
				if (sts.Length == 0)
					return string.Empty;
				else if (sts.Length == 2)
					return st;
				else
					return sts[sts.Length - 1];
			}
		}
		#endregion

		#region IIntegratedVisuInputAction Members

		/// <summary>
		/// Initializes this instance so that final checks and execution can be performed in a later phase.
		/// Some of the initialization tasks can be performed without the GUI, like loading plug-ins or
		/// loading plc image information. During GUI Editing this information should be gained when needed,
		/// but in Emulation or Runtime it is more efficient to do some of the work early.
		/// </summary>
		/// <param name="visualElem">The <see cref="IVisualElem"/> containing this input action.</param>
		/// <param name="variablePreprocessor">The <see cref="IVariablePreprocessor"/> being able to preprocess a variable name.</param>
		/// <param name="guidApplication">The <see cref="Guid"/> of the application at runtime where the plc should be connecetd to.</param>
		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
		}

		/// <summary>
		/// Gets the run-time availability of integrated visualization input action.
		/// </summary>
		/// <value>Availability.</value>
		public IIntegratedVisuInputActionAvailability Available
		{
			// The action needs no run-time preparation, so it is always ready with an empty
			// message and no variables.
			get { return IIntegratedVisuInputActionAvailability.Ready; }
		}

		/// <summary>
		/// Gets the availability message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Gets the input variables with which this input action should be executed.
		/// </summary>
		/// <param name="visualElem">The visual element being the owner for the action.</param>
		/// <param name="variablePreprocessor">The <see cref="IVariablePreprocessor"/> being able to preprocess a variable name.</param>
		/// <param name="guidApplication">The <see cref="Guid"/> of the application at runtime where the plc should be connecetd to.</param>
		/// <returns>All variables which should be passed to the execution of the input action.</returns>
		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			return null;
		}

		/// <summary>
		/// Performs all remaining not plc dependend checks.
		/// </summary>
		/// <param name="variables">The variables to work with,
		/// which are usually the ones returned by <see cref="GetVariables"/>.</param>
		/// <param name="variablePreprocessor">The <see cref="IVariablePreprocessor"/> being able to preprocess a variable name.</param>
		/// <returns>
		/// True if the checks have passed otherwise false.
		/// </returns>
		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			return false;
		}

		/// <summary>
		/// Executes the input action.
		/// </summary>
		/// <param name="arguments">
		/// Context dependend arguments for executing, like mouse pointer position as in the following:
		/// MouseDown, MouseUp, MouseUpClicked, MouseDownMove, MouseExecuteList, TouchDown, TouchUp… (see <see cref="IInputActionEvents"/>)
		/// </param>
		/// <param name="variables">The variables to work with,
		/// which are usually the ones returned by <see cref="GetVariables"/>.</param>
		/// <param name="variablePreprocessor">The <see cref="IVariablePreprocessor"/> being able to preprocess a variable name.</param>
		/// <param name="onlineManager">The <see cref="IIntegratedVisuOnlineManager"/> giving advise on Online Commands (login, writing values, etc).</param>
		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
		}
		#endregion

		#region IInputAction Members

		/// <summary>
		/// Loads object's data into the given control.
		/// </summary>		
		/// <param name="control">The control to load object data into.</param>
		/// <param name="nProjectHandle">The <see cref="int"/> containing the project handle, being the owner for the given <see cref="IVisualElem"/> object.</param>
		/// <param name="gdOwningObject">The <see cref="Guid"/> containing the GUID of the owning object, being the owner for the given <see cref="IVisualElem"/> object.</param>
		/// <param name="elem">The <see cref="IVisualElem"/>, housing this object.</param>
		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (!(control is VisuUserMgmtInputActionControl))
				throw new ArgumentException("control");

			VisuUserMgmtInputActionControl cntr = (VisuUserMgmtInputActionControl)control;

			cntr.ObjectGuid = gdOwningObject;
			cntr.ProjectHandle = nProjectHandle;
			cntr.TypeOf = this._type;
		}

		/// <summary>
		/// Gets the localized name of this input action.
		/// </summary>
		public string LocalizedName
		{
			get { return Strings.VisuUserMgmt_Name; }
		}

		/// <summary>
		/// Returns if the input action requires an element instance, otherwise it can not run.
		/// </summary>
		/// <value>Whether element instance is required to run.</value>
		public bool RequiresElementInstance
		{
			get { return false; }
		}

		/// <summary>
		/// Appends the configuration XML snippet. 
		/// </summary>
		/// <param name="visualElem">The visual element the input action is contained by.</param>
		/// <param name="xmlGenerator">The XML generator. Use this for example to create links to variables.</param>
		/// <param name="xmlwriter">The <see cref="XmlTextWriter"/> data should be stored to.</param>
		/// <returns>
		/// A collection of class names of all screen objects which inputs must be rerouted through the input sink (<see cref="IWebVisuInputSink"/>)
		/// of that input action, e.g. for script extensions.
		/// </returns>
		public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
		{
			// Only the dialog type name is written to the configuration XML; returning null
			// reports no rerouted screen objects.
			xmlwriter.WriteElementString("Type", this._type.ToString());
			return null;
		}

		/// <summary>
		/// Returns an empty collection in case this input action does not contain any ST code snippets.
		/// </summary>
		public IEnumerable<IInputCodeSnippet> STSnippets
		{
			get { return new IInputCodeSnippet[0]; }
		}

		/// <summary>
		/// This input action has no ST snippets, so no snippet value is ever updated.
		/// </summary>
		/// <param name="stSnippet">The st snippet.</param>
		/// <param name="btTag">The bt tag.</param>
		/// <returns>
		/// 	Always <see langword="false" />.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Either of <paramref name="stSnippet"/> arguments is 
		/// <c>null</c>.
		/// </exception>
		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			// Null is rejected even though no snippet exists, so callers see the same argument
			// checks as in other actions.
			if (stSnippet == null)
				throw new ArgumentNullException("stSnippet");
			return false;
		}
		#endregion

		#region IInputActionReferencesVisualizations Members

		/// <summary>
		/// Gets the names of referenced visualizations defined by this InputAction.
		/// </summary>
		public string[] ReferencedVisuNames
		{
			get
			{
				// Each dialog type references the visualization that shows it; Logout has none and
				// yields an empty array.
				switch (this._type)
				{
					case VisuUserMgmtDialogType.Login:
						return new string[] { "VisuUserManagement.VUM_Login" };
					case VisuUserMgmtDialogType.ChangeUserPassword:
						return new string[] { "VisuUserManagement.VUM_ChangePassword" };
					case VisuUserMgmtDialogType.OpenUserConfiguration:
						return new string[] { "VisuUserManagement.VUM_UserManagement" };
					default:
						return new string[0];
				}
			}
		}

		#endregion

		#region IInputActionHasDeclaration2 Members


		public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
		{
			// Passing -1 and Guid.Empty makes the three-argument overload skip the object lookup
			// and declare nothing.
			return this.GetVariablesToDeclare(-1, Guid.Empty, elem);
		}
		#endregion

		#region IInputActionHasDeclaration3 Members

		public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			if (CompilerVersions.GE_V35_6_20)
			{

				string clientName = null;
				// A handle below zero or an empty GUID means no owning object is known, as in the
				// overload that passes -1 and Guid.Empty; no pointer variable is declared then.
				if (0 <= nProjectHandle && !Guid.Empty.Equals(gdOwningObject))
				{
					IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdOwningObject);
					// The owning object's name is used only when it is a visualization, since the
					// declared type is derived from that name.
					if (typeof(IVisualObject).IsAssignableFrom(objectStub.ObjectType))
					{
						clientName = objectStub.Name;
					}
				}
				if (!string.IsNullOrEmpty(clientName))
				{
					// For an owning visualization named "Main" this declares a "POINTER TO
					// Main__vis" variable, which GenerateSTCode later assigns from m_pParentVisu.
					return new InputVariableToDeclare[] { new InputVariableToDeclare(string.Format("POINTER TO {0}__vis", clientName)) };
				}
			}
			return new IVariableToDeclare[0];
		}

		#endregion

		#region IFindReplace members

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			SearchableTextBlock[] aTextBlocks = new SearchableTextBlock[0];
			return aTextBlocks;
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
		}

		#endregion
	}
}
