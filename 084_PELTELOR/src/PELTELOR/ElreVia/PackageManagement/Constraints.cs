/*
 * Validates the package held by Manager.Package. CheckContraints clears the shared Messages list,
 * runs the id uniqueness checks, and then walks the package, its target directory definitions and
 * the component tree with its dependencies, items and post-install actions. Most per-object checks
 * go through CheckMandatoryProperties. It reads properties marked with Mandatory by reflection and
 * tests each by its check type, including file and directory existence relative to
 * Manager.Package.BaseDirectory. Every problem is recorded as an error in Messages, and the
 * overall verdict comes from the error count, not from the check methods' return values. When a
 * TreeView was given, CreateMessage appends the text of the tree node whose Tag is the offending
 * object or its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	class Constraints
	{
		#region Private Members
		/// <summary>
		/// Null when the parameterless constructor is used; messages then carry no node text.
		/// </summary>
		private TreeView _tree;
		#endregion

		#region Constructors
		/// <summary>
		/// Basic constructor.
		/// </summary>
		public Constraints()
		{
		}

		/// <summary>
		/// Public constructor.
		/// </summary>
		/// <param name="tree">The <see cref="TreeView"/>. It is used for mapping child nodes to a node to show the node in the error message.</param>
		public Constraints(TreeView tree)
		{
			_tree = tree;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Check all constraints for the current package of the <see cref="Manager"/>.
		/// </summary>
		/// <param name="bShowValidMessage">If this flag is true, the message 'Valid package' is shown when no constraint issues are found for the current package.</param>
		/// <returns>True if no issues are found. False if constraint issues are found.</returns>
		public bool CheckContraints(bool bShowValidMessage)
		{
			bool result = false;

			// Messages is shared state, so clearing it first keeps issues from an earlier run out
			// of the error count below.
			Messages.Clear();

			// The return values of these checks are ignored, because each reports problems only by
			// adding to Messages. They run in this order, so messages appear grouped by check.
			this.CheckUniqueStringIdConstraint();
			this.CheckUniqueIdConstraint();
			this.CheckPackageContraints();
			this.CheckTargetDirectoryDefinitionContraints();
			this.CheckComponentContraints(Manager.Package.Components);

			if (Messages.ErrorMessagesCount == 0)
			{
				// The information message is optional; result is true either way when no errors
				// were counted.
				if (bShowValidMessage)
				{
					Messages.AddMessage(Severity.Information, PackageManagement.Properties.Resources.ValidPackage);
				}
				result = true;
			}
			// Messages are shown on every run, whether or not errors were found.
			Messages.ShowMessages();

			return result;
		}

		/// <summary>
		/// Make sure that file item IDs and string table entries are unique.
		/// </summary>
		/// <returns>The result of the duplicate id check.</returns>
		private bool CheckUniqueStringIdConstraint()
		{
			bool result = false;
			// File table ids and string table ids are passed as one combined list, so
			// CheckDuplicateStringId sees the ids of both tables together rather than table by
			// table.
			List<string> idList = Manager.Package.FileTable.GetIdList().ToList();
			idList.AddRange(Manager.Package.StringTable.GetIdList().ToList());
			string errorMessage = null;
			result = Manager.CheckDuplicateStringId(idList, out errorMessage);

			// An error is recorded only when the call returns true and also supplies a non-empty
			// message.
			if (result && !string.IsNullOrEmpty(errorMessage))
			{
				Messages.AddMessage(Severity.Error, errorMessage);
			}

			return result;
		}

		/// <summary>
		/// Checks the constraints for a list of components.
		/// </summary>
		/// <param name="components">The list components to be checked.</param>
		/// <returns>Always true.</returns>
		private bool CheckComponentContraints(IComponent[] components)
		{
			// result is never changed, so callers always get true; problems surface only through
			// Messages.
			bool result = true;
			if (components != null && components.Length > 0)
			{
				for (int i = 0; i < components.Length; i++)
				{
					IComponent component = components[i];
					// A component's own properties, dependencies, items and post-install actions
					// are checked before its children, which gives a depth-first, parent-first
					// message order.
					CheckMandatoryProperties(component, null, null);
					CheckDependencyContraints(component.Dependencies);
					CheckItemsConstraints(component.Items);
					CheckPostInstallActionsConstraints(((Component)component).PostInstallActions);
					if (component.ChildComponents != null && component.ChildComponents.Length > 0)
					{
						CheckComponentContraints(component.ChildComponents);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Checks the constraints for a list of items.
		/// </summary>
		/// <param name="items">The list of items to be checked.</param>
		/// <returns>Always true.</returns>
		private bool CheckItemsConstraints(IItem[] items)
		{
			// Holds at most one type-specific error for the current item. It is reported and reset
			// at the end of each iteration, so it never carries over to the next item.
			string specialErrorMessage = null;

			if (items != null)
			{
				foreach (IItem item in items)
				{
					// The branches are tested in order and only the first matching type is
					// handled, so an item matching several of these types gets only that branch's
					// checks.
					if (item is AddMenuCommandItem)
					{
						CheckMandatoryProperties(item, item.Kind.ToString(), null);
						// The parent item is passed along so that an error on the insertion path
						// can be located through the item's tree node when the path has no node of
						// its own.
						CheckMandatoryProperties(((AddMenuCommandItem)item).InsertionPath2, PackageManagement.Properties.Resources.InsertionPath2Popup, item);

						if (((AddMenuCommandItem)item).InsertionPath2.Popups != null)
						{
							foreach (var popup in ((AddMenuCommandItem)item).InsertionPath2.Popups)
							{
								CheckMandatoryProperties(popup, null, item);
								if (popup.InsertionPosition != null)
								{
									// A popup placed at Top or After needs an anchor. An error is
									// set when it has neither a command Guid nor a popup name.
									if (popup.InsertionPosition.Where == Where.Top ||
										popup.InsertionPosition.Where == Where.After)
									{
										if (popup.InsertionPosition.CommandGuid == Guid.Empty &&
											popup.InsertionPosition.PopupName == null)
										{
											specialErrorMessage = PackageManagement.Properties.Resources.AddMenuCommandPopupNoCommandOrName;
										}
									}
								}
							}
						}

						// The same anchor rule applies to the item's own insertion position. If
						// this also fails, its message replaces the popup message, so one special
						// error per item is reported.
						if (((AddMenuCommandItem)item).InsertionPosition.CommandGuid == Guid.Empty &&
							(((AddMenuCommandItem)item).InsertionPosition.Where == Where.Top ||
							((AddMenuCommandItem)item).InsertionPosition.Where == Where.After))
						{
							specialErrorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoGuid, PackageManagement.Properties.Resources.AddMenuCommandInsertionPosition);
						}
					}
					else if (item is AddToolbarCommandItem)
					{
						CheckMandatoryProperties(item, item.Kind.ToString(), null);
						if (((AddToolbarCommandItem)item).InsertionPosition.CommandGuid == Guid.Empty &&
							(((AddToolbarCommandItem)item).InsertionPosition.Where == Where.Top ||
							((AddToolbarCommandItem)item).InsertionPosition.Where == Where.After))
						{
							specialErrorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoGuid, PackageManagement.Properties.Resources.AddToolbarCommandInsertionPosition);
						}
					}
					else if (item is IExternalCallItem)
					{
						// Installation and uninstallation are optional, and each one present is
						// checked. Its environment variable list is passed whole; if it is an
						// array, CheckMandatoryProperties checks each element.
						if (((IExternalCallItem)item).Installation != null)
						{
							CheckMandatoryProperties(((IExternalCallItem)item).Installation, PackageManagement.Properties.Resources.ExternalCallInstallation, null);
							if (((ProcessInfo)((IExternalCallItem)item).Installation).EnvironmentVariablesList != null)
							{
								CheckMandatoryProperties(((ProcessInfo)((IExternalCallItem)item).Installation).EnvironmentVariablesList, PackageManagement.Properties.Resources.InstallationEnvironmentVariable, null);
							}
						}
						if (((IExternalCallItem)item).Uninstallation != null)
						{
							CheckMandatoryProperties(((IExternalCallItem)item).Uninstallation, PackageManagement.Properties.Resources.ExternalCallUninstallation, null);
							if (((ProcessInfo)((IExternalCallItem)item).Uninstallation).EnvironmentVariablesList != null)
							{
								CheckMandatoryProperties(((ProcessInfo)((IExternalCallItem)item).Uninstallation).EnvironmentVariablesList, PackageManagement.Properties.Resources.UninstallationEnvironmentVariable, null);
							}
						}
					}
					else if (item is IPlugInItem)
					{
						if (((IFileBasedItem)item).Path != null)
						{
							// The flag is set only around the assembly reference check and cleared
							// in finally, so it does not stay set if the check throws.
							Common.DuringPackageInstallation = true;
							try
							{
								Common.CheckAssemblyReferences(item, ((IFileBasedItem)item).Path.ExtractedLocalPath, false, false);
							}
							finally
							{
								Common.DuringPackageInstallation = false;
							}
						}
						// Mandatory properties are checked even when Path is null.
						CheckMandatoryProperties(item, item.Kind.ToString(), null);
					}
					else
					{
						CheckMandatoryProperties(item, item.Kind.ToString(), null);
					}

					if (!string.IsNullOrEmpty(specialErrorMessage))
					{
						Messages.AddMessage(Severity.Error, CreateMessage(specialErrorMessage, item, null));
						specialErrorMessage = null;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Checks the constraints for a list of post install actions.
		/// </summary>
		/// <param name="actions">The list of post install actions to be checked.</param>
		/// <returns>Always true.</returns>
		private bool CheckPostInstallActionsConstraints(IPostInstallAction[] actions)
		{
			// Same pattern as for items: at most one type-specific error per action, reported and
			// reset at the end of each iteration.
			string specialErrorMessage = null;

			if (actions != null)
			{
				foreach (IPostInstallAction action in actions)
				{
					if (action is OpenProjectPostInstallAction)
					{
						CheckMandatoryProperties(action, action.Kind.ToString(), null);

						OpenProjectPostInstallAction openProjectPostInstallAction = (OpenProjectPostInstallAction)action;
						// A null FileItemId counts as linked because there is nothing to resolve.
						// A set id is linked only when the action has a Component that finds a
						// file item with that id. Example: FileItemId 5 on a component without
						// file item 5 yields an error naming the action's type.
						bool fileItemIdLinked = false;
						if (openProjectPostInstallAction.FileItemId != null)
						{
							if (openProjectPostInstallAction.Component != null)
							{
								if (openProjectPostInstallAction.Component.FindFileItem((int)openProjectPostInstallAction.FileItemId) != null)
								{
									fileItemIdLinked = true;
								}
							}
						}
						else
						{
							fileItemIdLinked = true;
						}

						if (fileItemIdLinked == false)
						{
							specialErrorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoValidFileItemId, action.GetType().Name);
						}
					}
					else
					{
						CheckMandatoryProperties(action, action.Kind.ToString(), null);
					}

					if (!string.IsNullOrEmpty(specialErrorMessage))
					{
						Messages.AddMessage(Severity.Error, CreateMessage(specialErrorMessage, action, null));
						specialErrorMessage = null;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Checks the constraints for a list of dependencies.
		/// </summary>
		/// <param name="dependencies">The list of dependencies to be checked.</param>
		/// <returns>Always true.</returns>
		private bool CheckDependencyContraints(IDependency[] dependencies)
		{
			bool result = true;

			if (dependencies != null)
			{
				foreach (IDependency dependency in dependencies)
				{
					if (dependency is IMinimumPlugInVersionDependency)
					{
						// Each dependency kind is cast to its concrete class and checked; a
						// dependency matching none of these interfaces is not checked.
						CheckMandatoryProperties((MinimumPlugInVersionDependency)dependency, null, null);
					}
					else if (dependency is IMinimumProfileDependency)
					{
						CheckMandatoryProperties((MinimumProfileDependency)dependency, null, null);
					}
					else if (dependency is IExternalDependency)
					{
						ExternalDependency extDep = (ExternalDependency)dependency;
						// For external dependencies only the ExternalCode object is checked,
						// labelled with the ExternalDependency type name.
						CheckMandatoryProperties(((ExternalDependency)dependency).ExternalCode, typeof(ExternalDependency).Name, null);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Checks the constraints for the target directory definitions.
		/// </summary>
		/// <returns>Always true.</returns>
		private bool CheckTargetDirectoryDefinitionContraints()
		{
			bool result = true;
			ITargetDirectoryDefinition[] targetDirectoryDefs = Manager.Package.GetTargetDirectoryDefinitions();
			if (targetDirectoryDefs != null && targetDirectoryDefs.Count() > 0)
			{
				for (int i = 0; i < (int)targetDirectoryDefs.Count(); i++)
				{
					ITargetDirectoryDefinition component = targetDirectoryDefs[i];
					CheckMandatoryProperties((TargetDirectoryDefinition)component, null, null);
				}
			}
			return result;
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		/// <param name="message">The message.</param>
		private void ShowMessage(string message)
		{
		}

		/// <summary>
		/// Checks wether mandatory members are filled for a given object.
		/// Mandatory means they are marked by a mandatory attribute.
		/// </summary>
		/// <param name="objectToCheck">The object for which the mandatory members should be checked.</param>
		/// <param name="stParent">Helper string returning the object type.</param>
		/// <param name="parent">The parent object.</param>
		/// <returns>True if all mandatory members are filled correctly, else false.</returns>
		private bool CheckMandatoryProperties(object objectToCheck, string stParent, object parent)
		{
			bool result = true;
			string errorMessage = null;

			// Arrays are not checked themselves. Each element is checked with the same label and
			// parent, and the array call returns true whatever the elements yield.
			if (objectToCheck is System.Array)
			{
				System.Array array = (System.Array)objectToCheck;
				foreach (object item in array)
				{
					CheckMandatoryProperties(item, stParent, parent);
				}
			}
			else
			{
				// All public properties are gathered and ordered by name, so the errors for one
				// object appear in alphabetical property order. Properties without a Mandatory
				// attribute are skipped below because their attribute array is empty.
				var descriptors =
					from t in
					from p in objectToCheck.GetType().GetProperties()
					where (p.GetCustomAttributes(typeof(Mandatory), true)) != null
					select p
					orderby t.Name
					select t;

				string propName;
				foreach (var desc in descriptors.ToList<System.Reflection.PropertyInfo>())
				{
					var customAttrs = desc.GetCustomAttributes(typeof(Mandatory), true);
					var localizedPropNameAttrs = desc.GetCustomAttributes(typeof(LocalizedDisplayNameAttribute), true);
					// The localized display name is used only when exactly one such attribute is
					// present; otherwise the raw property name appears in messages.
					if (localizedPropNameAttrs != null && localizedPropNameAttrs.Length == 1)
					{
						propName = (localizedPropNameAttrs[0] as LocalizedDisplayNameAttribute).DisplayName;
					}
					else
					{
						propName = desc.Name;
					}

					if (customAttrs != null && customAttrs.Length > 0)
					{
						object propertyValue = desc.GetValue(objectToCheck, null);

						// A property may carry several Mandatory attributes, and each is evaluated
						// and reported separately against the same value.
						for (int i = 0; i < customAttrs.Length; i++)
						{
							if ((customAttrs[i] as Mandatory).Type == MandatoryCheckType.String)
							{
								if (propertyValue == null)
								{
									// A null value is treated as an empty string, so it fails the
									// same way.
									propertyValue = string.Empty;
								}
								result = !string.IsNullOrEmpty(propertyValue.ToString());
								if (result == false)
								{
									errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoSingleAttribute, (stParent != null ? stParent : objectToCheck.GetType().Name), propName, propName);
								}
								//check if ILocalizedstring corresponds to hardcoded text instead of '$ Id'
								else if (propertyValue is ILocalizedString && propertyValue.ToString().StartsWith("$") && Manager.Package.StringTable.GetIdList().Contains(propertyValue.ToString().Substring(1)) == false)
								{
									// The text after '$' must be an id in the string table; for
									// example '$Title' is looked up as 'Title'. Text without '$'
									// is not checked further.
									errorMessage = string.Format(PackageManagement.Properties.Resources.ContraintsReferenceNotDefinedInStringTable, propertyValue.ToString().Substring(1));
								}
							}
							else if ((customAttrs[i] as Mandatory).Type == MandatoryCheckType.Guid)
							{
								// The value is unboxed as a Guid, and only Guid.Empty fails.
								result = (Guid)propertyValue != System.Guid.Empty;
								if (result == false)
								{
									errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoSingleAttribute, (stParent != null ? stParent : objectToCheck.GetType().Name), propName, propName);
								}
							}
							else if ((customAttrs[i] as Mandatory).Type == MandatoryCheckType.Enumeration)
							{
								// Passes only for an array with at least one element.
								result = (Array)propertyValue != null && ((Array)propertyValue).Length > 0;
								if (result == false)
								{
									errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoEnumeration, (stParent != null ? stParent : objectToCheck.GetType().Name), propName, propName);
								}
							}
							else if ((customAttrs[i] as Mandatory).Type == MandatoryCheckType.Null)
							{
								result = propertyValue != null;
								if (result == false)
								{
									errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoSingleAttribute, (stParent != null ? stParent : objectToCheck.GetType().Name), propName, propName);
								}
							}
							else if ((customAttrs[i] as Mandatory).Type == MandatoryCheckType.PathDefined)
							{
								// Requires an IPath whose ArchivePath is non-empty.
								result = propertyValue != null && !string.IsNullOrEmpty(((IPath)propertyValue).ArchivePath);
								if (result == false)
								{
									errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoPath, (stParent != null ? stParent : objectToCheck.GetType().Name), propName, propName);
								}
							}
							else if ((customAttrs[i] as Mandatory).Type == MandatoryCheckType.FileExists)
							{
								// File and directory checks never change result; they only add
								// messages. A null value is skipped.
								if (propertyValue != null)
								{
									// Rooted paths are checked as they stand, and other values are
									// resolved against the package base directory.
									if (System.IO.Path.IsPathRooted(propertyValue.ToString()))
									{
										if (AuthFile.Exists(propertyValue.ToString()) == false)
										{
											errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsFileNotExist, new System.IO.FileInfo(propertyValue.ToString()).Name);
										}
									}
									//The referenced FileTable and StringTable can be checked now.
									else if (propertyValue is ILocalizedPath)
									{
										string path = null;
										// A '$' prefix means the rest is a file table id whose
										// localized paths must all exist.
										if (((ILocalizedPath2)propertyValue).ToString().StartsWith("$"))
										{
											string stIdReference = ((ILocalizedPath2)propertyValue).ToString().Substring(1);
											var localizations = Manager.Package.FileTable.GetLocalizations(stIdReference);

											//Make a check if FileTable Entry is not an empty one.
											if (Manager.Package.FileTable.GetIdList().Contains(stIdReference))
											{
												//neutral language entry must ALWAYS be present
												string neutral = Manager.Package.FileTable.GetNeutralString(stIdReference);
												// Adding the neutral string when it is absent makes
												// sure the neutral file is tested alongside the
												// localized ones.
												if (!localizations.ContainsKey(new NeutralCulture()))
												{
													localizations.Add(new NeutralCulture(), neutral);
												}

												foreach (var localization in localizations)
												{
													path = System.IO.Path.Combine(Manager.Package.BaseDirectory, localization.Value);
													if (AuthFile.Exists(path) == false)
													{
														// Each missing localized file gets its own error
														// here, without node text, since these messages do
														// not go through CreateMessage.
														Messages.AddMessage(Severity.Error, string.Format(PackageManagement.Properties.Resources.ConstraintsFileNotExist, new System.IO.FileInfo(path).Name));
													}
												}
												// Skips the shared message step for this attribute,
												// since the errors were already added above.
												continue;
											}
											else
											{
												errorMessage = string.Format(PackageManagement.Properties.Resources.ContraintsReferenceNotDefinedInFileTable, stIdReference);
											}
										}
										else
										{
											// Without '$', the localized path is taken literally,
											// relative to the base directory.
											path = System.IO.Path.Combine(Manager.Package.BaseDirectory, ((ILocalizedPath2)propertyValue).ToString());
											if (AuthFile.Exists(path) == false)
											{
												errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsFileNotExist, new System.IO.FileInfo(path).Name);
											}
										}
									}
									else if (!string.IsNullOrEmpty(propertyValue.ToString()))
									{
										//"propertyValue" must not be empty
										string path = System.IO.Path.Combine(Manager.Package.BaseDirectory, propertyValue.ToString().Replace("/", "\\"));
										// Forward slashes become backslashes before combining, so
										// 'lib/a.dll' resolves to BaseDirectory\lib\a.dll.
										if (AuthFile.Exists(path) == false)
										{
											errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsFileNotExist, new System.IO.FileInfo(path).Name);
										}
									}
								}
							}
							else if ((customAttrs[i] as Mandatory).Type == MandatoryCheckType.DirectoryExits)
							{
								// Only non-empty string values are checked; a null or non-string
								// value passes without a message.
								if (!string.IsNullOrEmpty(propertyValue as string))
								{
									if (System.IO.Path.IsPathRooted(propertyValue.ToString()))
									{
										if (System.IO.Directory.Exists(propertyValue.ToString()) == false)
										{
											// The message names only the last path segment, taken
											// from FileInfo.Name.
											errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsDirectoryNotExist, new System.IO.FileInfo(propertyValue.ToString()).Name);
										}
									}
									else
									{
										string path = System.IO.Path.Combine(Manager.Package.BaseDirectory, propertyValue.ToString().Replace("/", "\\"));
										if (System.IO.Directory.Exists(path) == false)
										{
											errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsDirectoryNotExist, new System.IO.FileInfo(path).Name);
										}
									}
								}
							}
							else if ((customAttrs[i] as Mandatory).Type == MandatoryCheckType.Version)
							{
								Version dummy;
								// System.Version.TryParse needs at least major and minor parts, so
								// '1.2' passes and '1' fails.
								result = propertyValue != null && System.Version.TryParse(propertyValue.ToString(), out dummy);
								if (result == false)
								{
									// Unlike the other checks, this message always uses the type
									// name, not stParent.
									errorMessage = string.Format(PackageManagement.Properties.Resources.ConstraintsNoSingleAttribute, objectToCheck.GetType().Name, propName, propName);
								}
							}

							// Errors are added per attribute and the variable is reset, so one
							// property can yield several messages.
							if (!string.IsNullOrEmpty(errorMessage))
							{
								Messages.AddMessage(Severity.Error, CreateMessage(errorMessage, objectToCheck, parent));
								errorMessage = null;
							}
						}
					}
				}
			}

			// result holds the outcome of the last String, Guid, Enumeration, Null, PathDefined or
			// Version check evaluated. Earlier failures remain recorded in Messages.
			return result;
		}

		/// <summary>
		/// Creates a <see cref="TreeView"/>-Node-specific constraint issue message.
		/// </summary>
		/// <param name="error">The error message.</param>
		/// <param name="objectToCheck">The related object.</param>
		/// <param name="parent">The parent of the object.</param>
		/// <returns>The complete error message.</returns>
		private string CreateMessage(string error, object objectToCheck, object parent)
		{
			if (_tree != null)
			{
				// Node Tags are compared by reference, so only the exact object instance shown in
				// the tree matches. The parent is tried when the object itself has no node.
				string nodeText = GetNodeTextByTag(objectToCheck, _tree.Nodes);
				if (string.IsNullOrEmpty(nodeText) && parent != null)
				{
					nodeText = GetNodeTextByTag(parent, _tree.Nodes);
				}
				if (string.IsNullOrEmpty(nodeText))
				{
					return error;
				}

				// Appends the localized Node label and the node text in quotes.
				return error + " " + Properties.Resources.Node + ": '" + nodeText + "'";
			}

			return error;
		}

		/// <summary>
		/// Retrieves the <see cref="TreeView"/>-Node-Text for a given object.
		/// </summary>
		/// <param name="objectToCheck">The object which should be searched for.</param>
		/// <param name="nodes">Subordinated <see cref="TreeView"/>-Nodes.</param>
		/// <returns>The node text that corresponds to the specified object.</returns>
		private string GetNodeTextByTag(object objectToCheck, TreeNodeCollection nodes)
		{
			string result = null;
			// Searches depth-first in tree order and returns the first match; null means no node
			// has this object as Tag.
			foreach (TreeNode node in nodes)
			{
				if (node != null && node.Tag != null && node.Tag == objectToCheck)
				{
					return node.Text;
				}
				else if (node.Nodes != null && node.Nodes.Count > 0)
				{
					result = GetNodeTextByTag(objectToCheck, node.Nodes);
					if (!string.IsNullOrEmpty(result))
					{
						return result;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Checks if the current package of the <see cref="Manager"/> has no constraint issues.
		/// </summary>
		/// <returns></returns>
		private bool CheckPackageContraints()
		{
			// Checks the package object's own Mandatory properties; CheckContraints does not use
			// the return value.
			return CheckMandatoryProperties(Manager.Package, null, null);
		}

		/// <summary>
		/// Checks if all Ids are unique.
		/// </summary>
		/// <returns>True if all ids are unique, else false.</returns>
		private bool CheckUniqueIdConstraint()
		{
			bool result = true;
			// Groups component ids by value and keeps those that occur more than once. The query
			// is deferred and is re-evaluated on each Count and ToList call.
			var duplicateIds = from i in Manager.Package.GetComponentIdList()
							   group i by i into g
							   where g.Count() > 1
							   select g.Key;

			if (duplicateIds != null && duplicateIds.Count() > 0)
			{
				result = false;
				StringBuilder sb = new StringBuilder(PELTELOR.ElreVia.PackageManagement.Properties.Resources.DuplicateIdInfoString);

				// A single duplicate is appended as is. Several are each followed by ', ' and the
				// trailing separator is removed, so duplicates 3 and 7 give the prefix followed by
				// '3, 7'.
				if (duplicateIds.Count() == 1)
				{
					duplicateIds.ToList().ForEach(p => { sb.Append(p.ToString()); });
				}
				else
				{
					duplicateIds.ToList().ForEach(p => { sb.Append(p.ToString() + ", "); });
					sb.Remove(sb.Length - 2, 2);
				}

				Messages.AddMessage(Severity.Error, sb.ToString());
			}
			return result;
		}
		#endregion
	}
}
