using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem
{
  //--------------------------

  /// <summary>
  /// Factory offering all type info and creation functions for the ExecuteCommandInputAction
  /// </summary>
  [TypeGuidAttribute("{3B0725DB-F6C2-404d-9122-55DA535C5065}")]
  public class ExecuteCommandInputActionFactory : IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric
  {
    /// <summary>
    /// Name of the action displayed in the UI.
    /// </summary>
    /// <remarks>
    /// The value must not be null and must not be empty.
    /// </remarks>
    public string Name
    {
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ExecuteCommandInput_Name"); }
    }

    /// <summary>
    /// Description of the action displayed in the UI.
    /// </summary>
    /// <remarks>
    /// The value must not be null. An empty string is valid.
    /// </remarks>
    public string Description
    {
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ExecuteCommandInput_Description"); }
    }

    /// <summary>
    /// Category of the action displayed in the UI.
    /// </summary>
    /// <remarks>
    /// The value must not be null. We suggest to leave the value empty.
    /// </remarks>
    public string Category
    {
      get { return String.Empty; }
    }

    /// <summary>
    /// Small icon of the action displayed in the UI.
    /// </summary>
    /// <remarks>
    /// May be null.
    /// </remarks>
    public Icon SmallIcon
    {
      // The icon is looked up as an embedded resource of this assembly by its full name, so a
      // renamed or moved resource yields no icon.
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico"); }
    }

    /// <summary>
    /// Large icon of the action displayed in the UI.
    /// </summary>
    /// <remarks>
    /// May be null.
    /// </remarks>
    public Icon LargeIcon
    {
      // Both icon sizes share one resource.
      get { return this.SmallIcon; }
    }

    /// <summary>
    /// Checks whether the action is available on the given object.
    /// </summary>
    /// <param name="elem">Object to check.</param>
    /// <param name="stEvent">Event to check.</param>
    /// <returns>True if the action is available.</returns>
    /// <remarks>
    /// The parameter elem may be null which means that the creation of the action to be checked takes
    /// place outside of the context of a visualization element or a an alement in the project.
    /// </remarks>
    public bool IsAvailable(IVisualElem elem, string stEvent)
    {
      // Offered for every element and event, including a null element.
      return true;
    }

    /// <summary>
    /// Creates the UI for editing an instance of the action.
    /// </summary>
    /// <returns>The UI editor of the action.</returns>
    /// <remarks>
    /// Must not return null.
    /// </remarks>
    public System.Windows.Forms.Control CreateControl()
    {
      ExecuteCommandInputActionControl control = new ExecuteCommandInputActionControl();
      return control;
    }

    /// <summary>
    /// Creates an instance of the action.
    /// </summary>
    /// <returns>The instantiated action.</returns>
    /// <remarks>
    /// Must not return null.
    /// </remarks>
    public IInputAction CreateInputAction()
    {
      return new ExecuteCommandInputAction();
    }

    #region IInputActionFactory2 Members

    /// <summary>
    /// Checks whether the action is available.
    /// </summary>
    /// <param name="elem">Visual elemenent to check.</param>
    /// <param name="condition">Condition to check.</param>
    /// <param name="stEvent">Event to check.</param>
    /// <returns>True if the action is available.</returns>
    /// <remarks>
    /// The parameter elem may be null which means that the creation of the action to be checked takes
    /// place outside of the context of a visualization element or a an alement in the project.
    /// Some actions are not available in this situation since they need a the context a visualization element.
    /// If elem is null and the parameter condition is set to filter visualization, any implementation of the
    /// method IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent) should return false.
    /// </remarks>
    public bool IsAvailable(IVisualElem elem, PELTELOR.ElreVia.VisualElem.InputActionCondition condition, string stEvent)
    {
      // Returns true even when elem is null with a visualization filter, so this action is treated
      // as needing no element context.
      return true;
    }

    #endregion

    #region IInputActionFactoryProvidingDiffGeneric Members

    /// <summary>
    /// Returns the Type of this IInputAction. This Type can be found at Runtime via GeneratedAssembly.
    /// Type is e.g. GeneratedAssembly.PageEventActions.[AppTypeGuid].Actions+MyInputAction.
    /// </summary>
    /// <returns>Type of IInputAction instance created by this factory.</returns>
    public Type GetActionType()
    {
      return typeof(ExecuteCommandInputAction);
    }

    /// <summary>
    /// returns IDiffGenericNodes describing the content of an IInputAction instance
    /// </summary>
    /// <param name="provider">Load provider calling this functions.</param>
    /// <param name="ctx">Formating context for textual representation.</param>
    /// <param name="action">Action instance to get infos from.</param>
    /// <returns>IDiffGenericNode result.</returns>
    public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
    {
      // Checks run in order: provider, then its type, then action, then its type, so each
      // exception names the first mismatch.
      if (provider == null) throw new ArgumentNullException("provider");
      InputActionsDiffSnippetProviderBase iaProvider = provider as InputActionsDiffSnippetProviderBase;
      if (iaProvider == null) throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
      if (action == null) throw new ArgumentNullException("action");
      ExecuteCommandInputAction actToShow = action as ExecuteCommandInputAction;
      if (actToShow == null) throw new InvalidOperationException("Instance of InputBoxInputAction expected");

      // structure: Action
      InputExecuteCommandDiffNodeList eclist = new InputExecuteCommandDiffNodeList(iaProvider, ctx);
      // One child node per command in list order, so the index passed to each node matches its
      // position in CommandList.
      for (int i = 0; i < actToShow.CommandList.Count; ++i)
      {
        // Each lambda must capture its own copy of the index; capturing the loop variable would
        // leave every setter pointing at the final value of i once the loop ends.
        int localIndex = i;
        // node
        InputExecuteCommandDiffNode node = new InputExecuteCommandDiffNode(iaProvider, ctx, actToShow.CommandList[localIndex], localIndex);
        eclist.AddChild(node);
        // Parameter categories are numbered from 1 for display, while the command index stays
        // zero-based.
        InputActionCategoryNode paramNode = new InputActionCategoryNode(iaProvider, String.Format(Strings.Parameter_Pattern, 1));
        paramNode.AddChild(new InputExecuteCommandDiffParamNode(iaProvider, ctx, actToShow.CommandList[localIndex].Parameter1,
          (IInputAction actToModify, object value) => ((ExecuteCommandInputAction)actToModify).CommandList[localIndex].Parameter1 = (string)value));
        node.AddChild(paramNode);
        paramNode = new InputActionCategoryNode(iaProvider, String.Format(Strings.Parameter_Pattern, 2));
        paramNode.AddChild(new InputExecuteCommandDiffParamNode(iaProvider, ctx, actToShow.CommandList[localIndex].Parameter2,
          (IInputAction actToModify, object value) => ((ExecuteCommandInputAction)actToModify).CommandList[localIndex].Parameter2 = (string)value));
        node.AddChild(paramNode);
      }
      // Yields exactly one root node; with an empty CommandList it is a list node with no
      // children.
      yield return eclist;
    }
    #endregion
  }
//------------------------
}
