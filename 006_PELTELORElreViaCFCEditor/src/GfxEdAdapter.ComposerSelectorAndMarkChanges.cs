/*
 * Keeps CFC editor elements consistent after user edits and inserts boxes from custom toolbox
 * items. The composer and selector handlers read a struct type name from the element's texts and
 * look up its signature. They drop pins whose names are not visible struct members and insert pins
 * for members that are missing. Each of these runs between BeginUpdate/Host.BeginCompoundAction
 * and their matching end calls. The connection mark handlers carry a rename between a source mark
 * and the sink marks that share its name. InsertNewCustomObject builds a five-text box, places it
 * on a page area and inserts it through Host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Adapter that exposes the ICFCViewModel interface to the outside world.
	/// </summary>
	partial class GfxEdAdapter : ICFCViewModel, IDisposable
	{
		// property change handlers

		/// <summary>
		/// Handles composer type changed.
		/// </summary>
		/// <param name="composerId">The composer id.</param>
		private void HandleComposerTypeChanged( long composerId )
		{
			try
			{
				BeginUpdate(true);



				Host.BeginCompoundAction();
				ICFCElement composer = Host.ImplementationObject.Find(composerId) as ICFCElement;
				System.Diagnostics.Debug.Assert(composer != null);
																				
                // Composer texts hold one input name per input pin, followed by the type name, so
                // with 3 inputs the type name is Texts[3].
                string structTypeName = ((ICFCText)composer.Texts[composer.Inputs.Count]).Text;

				string definition = structTypeName;

                // If no signature matches the name, the whole sync is skipped and the existing
                // pins stay untouched.
                IEnumerable<ISignature2> structSignatures = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, definition, true);  

                if (structSignatures != null && structSignatures.Any())
                {
                    // Only the first matching signature is used when several are returned.
                    IVariable2[] structVariables = Common.LMM4_GetAllVariables(structSignatures.First(), true);

                    IVariable[] oldCurrentStructVariables = Array.ConvertAll<IVariable2, IVariable>(structVariables, (IVariable2 variable) => { return variable; });

                    // Used as a case-insensitive set of member names; after the removal loop it
                    // holds only the members that still lack a pin.
                    LDictionary<string, string> newCurrentStructVariables = new LDictionary<string, string>(CaseInsensitiveEqualityComparer.Singleton);
				    foreach (IVariable variable in oldCurrentStructVariables) 
				    {
					    //Ignore hidden variables
                        if (!Common.IsHidden(variable))
					    {
						    newCurrentStructVariables[variable.OrgName] = variable.OrgName;
					    }
				    }

				    //remove unneeded inputs
                    for (int i = composer.Inputs.Count - 1; i >= 0; i--)
				    {	
                        string iName = ((ICFCText)composer.Texts[i]).Text;
					    // A pin whose name is a visible member is kept and taken out of the set;
					    // any other pin is removed. With members a, b, c and inputs b, x, input x
					    // goes and the set is left as {a, c}.
					    if (newCurrentStructVariables.ContainsKey(iName))
					    {
						    newCurrentStructVariables.Remove(iName);
					    }
					    else
						    RemoveInputFromComplexElement(composerId, i, true);
				    }

				    //insert new inputs
				    int iIndex = 0;

					// Names that appear in the refactoring context's old signature go here. The
					// insert loop neither adds a pin for them nor counts them in iIndex.
					LList<string> itemRemoved = new LList<string>();
				    foreach(KeyValuePair<string,string> kvp in newCurrentStructVariables)
				    {
						// Skip inputs that belong to the original definition of the refactoring operation
						if (RefactoringUpdatePinsContext != null && RefactoringUpdatePinsContext.OldSignature != null &&
								RefactoringUpdatePinsContext.OldSignature.All.Any(p => p.OrgName.Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase)))
						{
							itemRemoved.Add(kvp.Key);
						}
                    }

                    // Walks the members in declaration order, and iIndex is the slot of each
                    // visible member. This assumes the kept pins already sit in member order. With
                    // members a, b, c and kept pin b: a is inserted at 0, b advances iIndex to 2,
                    // and c is inserted at 2, giving a, b, c.
                    foreach (IVariable variable in oldCurrentStructVariables)
                    {
                        //Ignore hidden variables
                        if (!Common.IsHidden(variable) && !itemRemoved.Any(p => p.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase)))
                        {

                            if (newCurrentStructVariables.ContainsKey(variable.OrgName))
                            {
                                // The new input takes the Retain flag of its struct member, and
                                // its text is then set to the member name.
                                AddInputToComplexElement(composerId, iIndex, variable.GetFlag( PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Retain), true, false);

                                ChangeInputTextOfComplexElement(composerId, iIndex, variable.OrgName, true/*silent*/, true);
                            }
                            ++iIndex;
                        }
                    }
                }
			}
			finally
			{
				// Runs even after an exception, so the compound action and the update are always
				// ended.
				Host.EndCompoundAction();
				EndUpdate(true);
			}
		}

		/// <summary>
		/// Handles selector type changed.
		/// </summary>
		/// <param name="selectorId">The selector id.</param>
		private void HandleSelectorTypeChanged( long selectorId )
		{
			try
			{
				BeginUpdate(true);

				Host.BeginCompoundAction();
				ICFCElement selector = Host.ImplementationObject.Find(selectorId) as ICFCElement;
				System.Diagnostics.Debug.Assert(selector != null);
																				
				// Selector texts start with the type name, so output i's name is at Texts[i + 1].
				string structTypeName = ((ICFCText)selector.Texts[0]).Text;
			
				string definition = structTypeName;

                IEnumerable<ISignature2> structSignatures = Common.FindSignaturesByName(Host.ProjectHandle, Host.ObjectGuid, definition, true);  
				if (structSignatures != null && structSignatures.Any())
				{
                    IVariable2[] structVariables = Common.LMM4_GetAllVariables(structSignatures.First(), true);

                    IVariable[] oldCurrentStructVariables = Array.ConvertAll<IVariable2, IVariable>(structVariables, (IVariable2 variable) => { return variable; });

                    LDictionary<string, string> newCurrentStructVariables = new LDictionary<string, string>(CaseInsensitiveEqualityComparer.Singleton);

				    foreach (IVariable variable in oldCurrentStructVariables) 
				    {
					    //Ignore hidden variables
                        if ( !Common.IsHidden(variable))
					    {
						    newCurrentStructVariables[variable.OrgName] = variable.OrgName;
					    }
				    }

				    //remove unneeded outputs
				    for(int i = selector.Outputs.Count-1; i >= 0; --i)
				    {	
					    string iName = ((ICFCText)selector.Texts[i+1]).Text;
					    if (newCurrentStructVariables.ContainsKey(iName))
					    {
						    newCurrentStructVariables.Remove(iName);
					    }
					    else
						    RemoveOutputFromComplexElement(selectorId, i, true);
				    }
				
				    //insert new outputs

				    int iIndex = 0;

				    LList<string> itemRemoved = new LList<string>();
				    foreach(KeyValuePair<string,string> kvp in newCurrentStructVariables)
				    {
					    // Skip outputs that belong to the original definition of the refactoring operation
						if (RefactoringUpdatePinsContext != null && RefactoringUpdatePinsContext.OldSignature != null &&
								RefactoringUpdatePinsContext.OldSignature.All.Any(p => p.OrgName.Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase)))
					    {
						    itemRemoved.Add(kvp.Key);
					    }
				    }
				
					// Same positional insert as the composer, except outputs get no Retain flag.
					foreach (IVariable variable in oldCurrentStructVariables)
					{
						//Ignore hidden variables
						if ( !Common.IsHidden(variable) && !itemRemoved.Any(p => p.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase)))
						{
							if (newCurrentStructVariables.ContainsKey(variable.OrgName))
							{
								AddOutputToComplexElement(selectorId, iIndex, true);
								ChangeOutputTextOfComplexElement(selectorId, iIndex, variable.OrgName, true/*silent*/, true);
							}
							++iIndex;
						}
				    }
                }
			}
			finally
			{
				Host.EndCompoundAction();
				EndUpdate(true);
			}
		}
	
		/// <summary>
		/// Handles source connection mark changed.
		/// </summary>
		/// <param name="sourceConnectionMarkId">The source connection mark id.</param>
		/// <param name="oldName">Old name.</param>
		private void HandleSourceConnectionMarkChanged( long sourceConnectionMarkId, string oldName )
		{
			ICFCElement element	= Host.ImplementationObject.Find(sourceConnectionMarkId) as ICFCElement;
			System.Diagnostics.Debug.Assert(TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid);
			System.Diagnostics.Debug.Assert(element.Texts != null);
			System.Diagnostics.Debug.Assert(element.Texts.Count == 1);
			// The element text already holds the new name when this handler runs.
			string newName = ((ICFCText)element.Texts[0]).Text;

			//Create an unique name
			bool typeMismatch;
			// This lookup excludes the edited mark by its id. If another source mark already uses
			// the name, the mark gets a unique name through an action on Host and the user is
			// warned. typeMismatch is not used.
			if(Common.GetSourceConnectionMark(Host.ImplementationObject, newName, sourceConnectionMarkId, out typeMismatch) != null)
			{
				string oldChangedName = newName;
				newName = Common.GetUniqueConnectionMarkName(Host.ImplementationObject, oldChangedName, false);
				Host.PerformAction(new ChangeTextAction(Host, element.Texts[0].Id, newName, true), true, false, true);
				
				APEnvironment.MessageService.Warning( string.Format(Strings.ChangedSourceConnectionName, newName, oldChangedName), "CFCEditorWarningSourceConnectionNameChanged", null);
			}

			//Change the names of all sink connection marks with the old name to the new name.
			foreach(ICFCItem sinkConnectionMark in Common.GetSinkConnectionMarks(Host.ImplementationObject, oldName))
			{
				ICFCElement sinkElement = sinkConnectionMark as ICFCElement;
				System.Diagnostics.Debug.Assert(sinkElement != null);
				System.Diagnostics.Debug.Assert(TypeGuidAttribute.FromObject(sinkElement).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid);
				System.Diagnostics.Debug.Assert(sinkElement.Texts != null);
				System.Diagnostics.Debug.Assert(sinkElement.Texts.Count == 1);
				Host.PerformAction(new ChangeTextAction(Host, sinkElement.Texts[0].Id, newName, true),	true, false, true);
			}					
		}

		/// <summary>
		/// Handles sink connection mark changed.
		/// </summary>
		/// <param name="sinkConnectionMarkId">The sink connection mark id.</param>
		/// <param name="oldName">Old name.</param>
		private void HandleSinkConnectionMarkChanged( long sinkConnectionMarkId, string oldName )
		{
			ICFCElement element = Host.ImplementationObject.Find(sinkConnectionMarkId) as ICFCElement;
			System.Diagnostics.Debug.Assert(TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid);
			System.Diagnostics.Debug.Assert(element.Texts != null);
			System.Diagnostics.Debug.Assert(element.Texts.Count == 1);
			string newName = ((ICFCText)element.Texts[0]).Text;

			//Exists a source connection mark with the new name? -> no change of the sink symbol.
			bool typeMismatch;
			// If the new name already belongs to a source mark, the sink simply refers to that
			// source and nothing else changes.
			ICFCElement newSource = Common.GetSourceConnectionMark(Host.ImplementationObject, newName, null, out typeMismatch);
			if(newSource != null)
			{
				return;
			}

			//Exists a source connection mark with the old name? -> change the name of the sink connection mark symbol + the name of all other sink connection marks 
			ICFCElement oldSource = Common.GetSourceConnectionMark(Host.ImplementationObject, oldName, null,out typeMismatch);
			// If no source carries the old name, only this sink keeps its new text.
			if(oldSource == null)
				return;

			System.Diagnostics.Debug.Assert(TypeGuidAttribute.FromObject(oldSource).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid);
			System.Diagnostics.Debug.Assert(oldSource.Texts != null);
			System.Diagnostics.Debug.Assert(oldSource.Texts.Count == 1);

			// Otherwise the old source is renamed to the sink's new name, and so are all sinks
			// still using the old name. Renaming one sink therefore renames the whole group.
			Host.PerformAction(new ChangeTextAction(Host, oldSource.Texts[0].Id, newName, true),	true, false, true);

			//Change the names of all sink connection marks with the old name to the new name.
			foreach(ICFCItem sinkConnectionMark in Common.GetSinkConnectionMarks(Host.ImplementationObject, oldName))
			{
				element = sinkConnectionMark as ICFCElement;
				System.Diagnostics.Debug.Assert(element != null);
				System.Diagnostics.Debug.Assert(TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid);
				System.Diagnostics.Debug.Assert(element.Texts != null);
				System.Diagnostics.Debug.Assert(element.Texts.Count == 1);
				Host.PerformAction(new ChangeTextAction(Host, element.Texts[0].Id, newName, true),	true, false, true);
			}
		}

		/// <summary>
		/// Inserts new custom object
		/// </summary>
		private long? InsertNewCustomObject(ICFCCustomToolBoxItem customToolBoxItem, Point pointControl, out ICFCText primaryText)
		{
			// Assigned first so the out parameter is set on every early return and on the
			// exception path.
			primaryText = null;

			try
			{
				// Returns null when the object cannot be modified.
				if (!Host.AttemptToModify())
					return null;

				// A null page selection is allowed. Any non-null selection must contain exactly
				// one page.
				if (Host.SelectedPageIds != null)
				{
					if (Host.SelectedPageIds.Length != 1)
						return null;
				}

				//calculate "canvas" position
				Point point = Control.PointToCanvas(pointControl);

				// openEditor stays true, so pins are always rebuilt after insertion.
				ICFCElement cfcBox = null;

				bool openEditor = true;

				cfcBox = APEnvironment.CreateCFCBoxElement();
				ICFCInputPin inputPin1 = APEnvironment.CreateCFCInputPin();
				ICFCInputPin inputPin2 = APEnvironment.CreateCFCInputPin();

				ICFCOutputPin outputPin = APEnvironment.CreateCFCOutputPin();

				// The texts are added in a fixed order: execution, input, output, type, instance.
				// Other code can rely on these indices.
				ICFCText executionText = APEnvironment.CreateCFCText();
				executionText.Modifiable = false;
				executionText.Text = string.Empty;

				ICFCText inputText = APEnvironment.CreateCFCText();
				inputText.Modifiable = false;
				inputText.Text = string.Empty;

				ICFCText outputText = APEnvironment.CreateCFCText();
				outputText.Modifiable = false;
				outputText.Text = string.Empty;

				ICFCText typeText = APEnvironment.CreateCFCText();
				typeText.Modifiable = true;
				// The type text shows "???" when the toolbox item has no default type; it is the
				// one returned as primaryText.
				typeText.Text = string.IsNullOrEmpty(customToolBoxItem.DefaultBoxType) ? "???" : customToolBoxItem.DefaultBoxType;
				primaryText = typeText;

				ICFCText instText = APEnvironment.CreateCFCText();
				ICFCCustomToolBoxItem2 cf3item = customToolBoxItem as ICFCCustomToolBoxItem2;
				// The instance text is editable and filled only when the item implements
				// ICFCCustomToolBoxItem2 and supplies a non-empty default instance.
				instText.Modifiable = cf3item != null && !string.IsNullOrEmpty(cf3item.DefaultBoxInstance);
				instText.Text = cf3item != null && !string.IsNullOrEmpty(cf3item.DefaultBoxInstance) ? cf3item.DefaultBoxInstance : string.Empty;


				cfcBox.Inputs.Add(inputPin1);
				cfcBox.Inputs.Add(inputPin2);

				cfcBox.Outputs.Add(outputPin);

				cfcBox.Texts.Add(executionText);
				cfcBox.Texts.Add(inputText);
				cfcBox.Texts.Add(outputText);
				cfcBox.Texts.Add(typeText);
				cfcBox.Texts.Add(instText);

				if (cfcBox != null)
				{
					// A zero-size rectangle at the canvas point gives the box's grid position. Its
					// real size comes later, from the pin update.
					Rectangle pixelControlBounds = new Rectangle(point, Size.Empty);
					Rectangle gridBounds = PixelToGrid(pixelControlBounds);
					cfcBox.Bounds = gridBounds;

					if (cfcBox is ICFCElement2)
					{
						// With no dangling-cells area, or a point inside it, the box goes to the
						// main area. A point at or left of the area's left edge goes to the
						// dangling area at grid column 1. Every other point goes to the comment
						// area.
						if (Control.DanglingCellsArea == null)
							( (ICFCElement2)cfcBox ).PageArea = PageArea.Main;
						else
						{
							//is the insert position inside the DanglingCellsArea?
							if (Control.DanglingCellsArea.Rectangle.Contains(point))
								( (ICFCElement2)cfcBox ).PageArea = PageArea.Main;
							else
							{
								if (point.X <= Control.DanglingCellsArea.Rectangle.Left)
								{
									( (ICFCElement2)cfcBox ).PageArea = PageArea.Dangling;
									cfcBox.Bounds = new Rectangle(1, cfcBox.Bounds.Y, cfcBox.Bounds.Width, cfcBox.Bounds.Height);
								}
								else
								{
									( (ICFCElement2)cfcBox ).PageArea = PageArea.Comment;
									// Integer grid column just past the printable width. For
									// example, page width 1000, margin 100 and GridSize 10 give
									// 900 / 10 + 1 = 91.
									cfcBox.Bounds = new Rectangle((_pageSize.Width - _pageMarginWidth) / GridSize + 1, cfcBox.Bounds.Y, cfcBox.Bounds.Width, cfcBox.Bounds.Height);
								}
							}
						}
					}

					// The box is inserted before HandleBoxTypeChanged runs, because that call
					// finds the box by its id.
					Host.PerformAction(new TopologicalInsertAction(Host, cfcBox, false, false), true, false, true);

                    if (openEditor)
                    {
                        HandleBoxTypeChanged(cfcBox.Id, false); //update box input and output pins
                    }
				}
				

				if (cfcBox != null)
				{
					// Auto-declare runs only when it is enabled and the box has a default instance
					// name. The name and the default box type are passed to the service.
					if (SmartCodingOptionsHelper.EnableAutoDeclare && !String.IsNullOrEmpty(instText.Text))
					{
						IAutoDeclareService4 autoDeclareService = APEnvironment.CreateAutoDeclareService() as IAutoDeclareService4;
						System.Diagnostics.Debug.Assert(autoDeclareService != null);
						IAutoDeclare[] autoDeclarationInfo = 
                            autoDeclareService.Invoke2( Host.ProjectHandle, Host.ObjectGuid, instText.Text, false, customToolBoxItem.DefaultBoxType, null );
						// The instance is renamed only when the service returns exactly one
						// declaration whose name differs case-insensitively from the current text.
						if ((autoDeclarationInfo != null) && (autoDeclarationInfo.Length == 1) && (autoDeclarationInfo[0] != null) && (!autoDeclarationInfo[0].Name.Equals(instText.Text, StringComparison.InvariantCultureIgnoreCase)))
						{
							ChangeInstanceTextOfBox(cfcBox.Id, autoDeclarationInfo[0].Name, true/*silent*/, true);
						}
					}
					return cfcBox.Id;
				}
				return null;
			}
			catch( Exception ex )
			{
				// Any failure is reported through the message service and ends in null, so callers
				// receive no id.
				APEnvironment.MessageService.Error(ex.Message, "CFCEditorExceptionDruingInsertOfNewCustomToolboxItem", ex );
				return null;
			}
		}
	}
}
