/*
 * Exposes the interface variables of the project's visualizations as an editable property tree and
 * writes edited declarations back into those visualizations. PropertyRootNodes builds the tree
 * once, on first access, under a hidden sentinel root: one node per visualization, one child per
 * interface variable, and under each variable a single enum child that chooses VAR_INPUT or
 * VAR_IN_OUT. Edits reach the nodes through the property model's ChangedProperties event, which
 * stores the new values in each node's DataObject. SaveChanges walks that same tree and rewrites
 * each visualization's interface text, so PropertyRootNodes has to be read before SaveChanges is
 * called.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// VisualInterfacePropertyModelProvider 
	/// </summary>
	public class VisualInterfacePropertyModelProvider : IPropertyModelProvider
	{
		public VisualInterfacePropertyModelProvider(int nProjectHandle)
		{
			_nProjectHandle = nProjectHandle;
			PropertyModel propertyModel = new PropertyModel();
			propertyModel.PropertyModelProvider = this;
			// Routes edits made through the property model back into the property items via
			// OnPropertiesChanged, so the tree holds the values SaveChanges will write.
			propertyModel.ChangedProperties += new PELTELOR.ElreVia.Controls.Controls.PropertyModelEventHandler(OnPropertiesChanged);
			_propertyModel = propertyModel;
		}

        /// <summary>
        /// Returns the first project object whose type is a visualization and whose name matches
        /// stName exactly and case-sensitively. Returns Guid.Empty if there is none, and
        /// SaveChanges skips such nodes.
        /// </summary>
        private Guid FindVisualObject(string stName)
        {
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(_nProjectHandle))
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, guid);
                if (typeof(IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    if (metaObjectStub.Name.Equals(stName))
                        return guid;
                }
            }
            return Guid.Empty;
        }

		/// <summary>
		/// Saves the changes computed by this property model provider in the corresponding visual objects
		/// </summary>
		public void SaveChanges()
		{
			// Each direct child of the sentinel stands for one visualization and is named after
			// it. The tree must already exist, which means PropertyRootNodes has been read.
			ITreeTableNode visObjs = (ITreeTableNode)(_sentinelNode);
			for(int i = 0; i < visObjs.ChildCount; i++)
			{
				ITreeTableNode visObj = visObjs.GetChild(i);
				string stName = ((IPropertyNode)visObj).PropertyItem.Name;

                Guid visObjGuid = FindVisualObject(stName);
                if (visObjGuid != Guid.Empty)
				{
					// we use GetObjectToModify, because the engine tests if it is modifiable
					// which is not true when it is checked out by somebody else
					// the test should be done later at SetObject
                    IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, visObjGuid);
					// Only objects the object manager reports as modifiable are rewritten; any
					// others are left unchanged.
					if (metaObj != null && APEnvironment.ObjectMgr.IsObjectToModify(metaObj))
					{
						IVisualObject visualObject = (IVisualObject)metaObj.Object;
						LStringBuilder declaration = new LStringBuilder();
						LStringBuilder inOutVariables = new LStringBuilder();
						ITextDocument textDoc = visualObject.Interface;
						declaration.Append("VAR_INPUT\n");
						inOutVariables.Append("VAR_IN_OUT\n");
						for (int j = 0; j < visObj.ChildCount; j++)
						{
							IPropertyNode variable = (IPropertyNode)visObj.GetChild(j);
							// A variable node is written only if it has exactly one child, the
							// VAR_INPUT/VAR_IN_OUT selector. A variable with no selector is left
							// out of the regenerated text.
							if (variable.ChildCount == 1)
							{
								IPropertyNode varInputType = (IPropertyNode)((PropertyNode)variable).GetChild(0);
								if (varInputType.PropertyItem.ObjectWrapper != null)
								{
									// The selector's StandardObject is cast to an int and used as
									// an index into InputTypes: 0 goes to the VAR_INPUT block and
									// 1 to the VAR_IN_OUT block. For example, variable "x" with
									// DataObject "INT" and index 1 adds "x:INT;\n" to the
									// VAR_IN_OUT block.
									int index = (int)varInputType.PropertyItem.ObjectWrapper.StandardObject;
									string stType = InputTypes[index];
									if (stType.Equals(InputTypes[0]))
										declaration.Append(variable.PropertyItem.Name + ":" + variable.PropertyItem.DataObject + ";" + "\n");
									else if (stType.Equals(InputTypes[1]))
										inOutVariables.Append(variable.PropertyItem.Name + ":" + variable.PropertyItem.DataObject + ";" + "\n");
								}
							}
						}
						// Both blocks are always closed and concatenated, even when empty. The
						// interface text is therefore replaced as a whole by
						// "VAR_INPUT\n…END_VAR\nVAR_IN_OUT\n…END_VAR\n", and earlier declarations
						// that are not in the tree are dropped.
						declaration.Append("END_VAR\n");
						inOutVariables.Append("END_VAR\n");
						declaration.Append(inOutVariables.ToString());
						textDoc.Text = declaration.ToString();
						// Commits the modified object. The provider passes itself as the third
						// argument.
						APEnvironment.ObjectMgr.SetObject(metaObj, true, this);
					}
				}
			}
		}

		/// <summary>
        /// Creates a IPropertyItem with the given parameters.
		/// </summary>
		/// <param name="stName">
        ///Property's name
		/// </param>
		/// <param name="bTopLevel">
        ///Determines whether the item is a top level item
		/// </param>
        /// <param name="editorFactory">
        ///The editor factory to use
        /// </param>
        /// <param name="stDataObject"></param>
        /// <returns>
        /// the created IpropertyItem
        /// </returns>
		IPropertyItem CreatePropertyItem(string stName, string stDataObject, bool bTopLevel, ITreeTableViewEditorFactory editorFactory)
		{
			// Every item is read-only. Top-level items (the sentinel and the visualization nodes)
			// get ConfigVariable, and nested items get ConfigVariableGroup.
			IPropertyItem propItem = PropertyHelper.CreatePropertyItem();
			propItem.Name = stName;
			propItem.Description = "";
			propItem.Access = PropertyAccess.ReadOnly;
			propItem.DataObject = stDataObject;
			propItem.EditorFactory = editorFactory;
			if (bTopLevel)
				propItem.Type = PropertyType.ConfigVariable;
			else propItem.Type = PropertyType.ConfigVariableGroup;
			propItem.Category = "";
			return propItem;
		}

		#region IPropertyModelProvider Members

		/// <summary>
		/// The name of this provider
		/// </summary>
		public string ProviderName
		{
			get { return "VisualInterfacePropertyModelProvider"; }
		}

		/// <summary>
		/// Determines the properties of the PropertyModelProvider
		/// </summary>
		public IPropertyNode[] PropertyRootNodes
		{
			get
			{
				LList<IPropertyNode> nodes = new LList<IPropertyNode>();
				IPropertyNode node;
				bool visualProfilesAdded = false;
				// The tree is built only once and cached in _sentinelNode. Later reads return the
				// same nodes, including values edited since, and do not rescan the project.
				if (_sentinelNode == null)
				{
					// iterate over all objects in the project and read their
					// VAR_INPUT declarations when they are visualizations
					Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(_nProjectHandle);
                    _sentinelNode = PropertyHelper.CreatePropertyNode();
                    _sentinelNode.PropertyItem = CreatePropertyItem("Sentinel", String.Empty, true , null);
					foreach (Guid guid in guids)
					{
						IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, guid);
						if (typeof(IVisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							// Profile libraries are added once, just before the first
							// GetObjectToRead on a visualization. If the project has no
							// visualizations, they are never added.
							if (!visualProfilesAdded)
							{
								// add visualization profiles, this must be done before GetObject* is called
								visualProfilesAdded = true;
								APEnvironment.VisualProfileMgr.AddNecessaryLibrariesFromNewestProfile(_nProjectHandle, Guid.Empty);
							}
							IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, guid);
							if (metaObj != null)
							{
								IVisualObject visObj = (IVisualObject)metaObj.Object;
								// Only visualizations whose interface text contains "None" get a
								// node. This is a case-sensitive substring test over the whole
								// declaration text.
								if (visObj.Interface.Text.IndexOf("None") >= 0)
								{
                                    node = PropertyHelper.CreatePropertyNode();
                                    node.PropertyItem = CreatePropertyItem(metaObj.Name, String.Empty, true, null);
                                    _sentinelNode.AppendChild(node);

									// read text declarations
                                    IVisualInterfaceService visObjInterface = APEnvironment.CreateVisualInterfaceService();
                                    visObjInterface.Initialize(visObj);
                                    IVisualInterfaceVariable[] variables = visObjInterface.GetVariables(GetVariablesRequest.VisuElement);
									if (variables.Length != 0)
									{
										foreach (VisualObject.IVisualInterfaceVariable variable in variables)
										{
											// don't add variables of type __XWORD
											if (variable.VariableType == Operator.Adress)
												continue;

                                            string stPropertyName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualInputType");
                                            InputAssistantTextBoxEditorFactory editorFactory = new InputAssistantTextBoxEditorFactory(_nProjectHandle, guid);
											IPropertyNode textNode = PropertyHelper.CreatePropertyNode();									  
											// A declared type of "NONE" is shown as an empty data
											// value. Any other type string is used as the initial
											// DataObject.
											if (variable.Type.Equals("NONE"))
                                                textNode.PropertyItem = CreatePropertyItem(variable.Name, string.Empty, false, editorFactory);
											else
                                                textNode.PropertyItem = CreatePropertyItem(variable.Name, variable.Type, false, editorFactory);
                                            IPropertyNode selectionNode = PropertyHelper.CreatePropertyNode();
                                            // Every selector starts on VAR_IN_OUT (InputTypes[1]).
                                            // The user can switch it to VAR_INPUT through the enum
                                            // wrapper built from InputTypes.
                                            selectionNode.PropertyItem = CreatePropertyItem(stPropertyName, InputTypes[1], false, null);
											selectionNode.PropertyItem.Type = PropertyType.ConfigVariableEnum;
											selectionNode.PropertyItem.ObjectWrapper = new EnumPropertyWrapper(InputTypes);
											selectionNode.PropertyItem.ObjectWrapper.StandardObject = InputTypes[1];
											textNode.AppendChild(selectionNode);
											node.AppendChild(textNode);
										}
									}
								}
							}
						}
					}
				}
				// Returns an empty array when no visualization qualified, so the property view
				// shows no root at all rather than an empty sentinel.
				if (_sentinelNode.ChildCount > 0)
					nodes.Add(_sentinelNode);
				return nodes.ToArray();
			}
		}

		/// <summary>
		/// Returns always null.
		/// </summary>
		public IPropertyComparer PropertyComparer
		{
			get { return null; }
		}

		/// <summary>
		/// Returns always null.
		/// </summary>
		public IPropertyFilter PropertyFilter
		{
			get{ return null; }
		}

		/// <summary>
		/// This PropertyModelProvider's IPropertyModel
		/// </summary>
		public IPropertyModel PropertyModel
		{
			get { return _propertyModel; }
		}

		/// <summary>
		/// properties changed
		/// </summary>
		public event PropertyModelEventHandler ChangedProperties;

		private void PropertiesChanged(PropertyModelEventArgs e)
		{
			// Raising the event only when there are subscribers avoids invoking a null delegate.
			if (ChangedProperties != null)
			{
				ChangedProperties(this, e);
			}
		}
		#endregion

		/// <summary>
		/// handles the changes of the PropertyModel
		/// </summary>
		/// <param name="sender">
		/// sender will always be null
		/// </param>
		/// <param name="e">
		/// contains information about the changed properties
		/// </param>
		void OnPropertiesChanged(object sender, PropertyModelEventArgs e)
		{
			IPropertyNode[] propertyNodes = e.PropertyNodes;
            ArrayList values = e.Values;
			// Pairs nodes and values by position, so e.Values must hold at least as many entries
			// as e.PropertyNodes.
			for(int i = 0; i < propertyNodes.Length; i++)
			{
			  propertyNodes[i].PropertyItem.DataObject = values[i];
			}
		}

		#region private data
		private int _nProjectHandle;
		private IPropertyModel _propertyModel;
		/// <summary>
		/// Hidden root of the visualization tree. It stays null until PropertyRootNodes is first
		/// read.
		/// </summary>
		IPropertyNode _sentinelNode = null;
		/// <summary>
		/// The order of these entries is relied on: SaveChanges maps selector index 0 to VAR_INPUT
		/// and index 1 to VAR_IN_OUT.
		/// </summary>
		static readonly string[] InputTypes = { "VAR_INPUT", "VAR_IN_OUT" };
		#endregion
	}
}
