using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
  using ProjectCompare;
  /// <summary>
  /// Factory for St-snippet-interaction
  /// </summary>
  [TypeGuid("{77767C4A-B032-4BA8-89DC-9FE161F04793}")]
  public class STSnippetInputActionFactory:
#pragma warning disable 618
      IInputActionFactory2, 
#pragma warning restore 618
    ISTSnippetInputActionCreator,
    IInputActionFactoryProvidingDiffGeneric
  {
    #region IInputActionFactory Member
    /// <summary>
    /// Always return true
    /// </summary>
    /// <param name="elem">IVisualElem</param>
    /// <param name="stEvent">PRESSED, RELEASED, CHANGED</param>
    /// <returns>True</returns>
    public bool IsAvailable(IVisualElem elem, string stEvent)
    {
      // The action can be used for every element and event.
      return true;
    }

    /// <summary>
    /// Gets the displaying large icon />
    /// </summary>
    public Icon LargeIcon
    {
      get
      {
        return SmallIcon;
      }
    }

    /// <summary>
    /// Gets the displayed description />
    /// </summary>
    public string Description
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "STSnippetInput_Description");
      }
    }

    /// <summary>
    /// Gets the displayed name />
    /// </summary>
    public string Name
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "STSnippetInput_Name");
      }
    }

    /// <summary>
    /// Gets category />
    /// </summary>
    public string Category
    {
      get
      {
        // An empty category puts the action at the top level.
        return string.Empty ;
      }
    }

    /// <summary>
    /// Create STSnippetInputActionControl /> 
    /// </summary>
    /// <returns>STSnippetInputActionControl</returns>
    public Control CreateControl()
    {
      return new STSnippetInputActionControl();
    }

    /// <summary>
    /// Create STSnippetInputAction />
    /// </summary>
    /// <returns>New instance of StScriptInputAction</returns>
    public IInputAction CreateInputAction()
    {
      // A snippet preset through ISTSnippetInputActionCreator becomes the initial text; when
      // unset, the action starts with an empty snippet.
      if (_stSnippet != null)
      {
        return new STSnippetInputAction(_stSnippet);
      }
      else
      {
        return new STSnippetInputAction();
      }
    }

    /// <summary>
    /// Gets the displaying small icon />
    /// </summary>
    public Icon SmallIcon
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.VisualElem.Resources.ExecuteSmall.ico");
      }
    }
    #endregion

    #region IInputActionFactory2 Member
    /// <summary>
    /// Always return true
    /// </summary>
    /// <param name="elem">IVisualElem</param>
    /// <param name="condition">RESSED, RELEASED, CHANGED</param>
    /// <param name="stEvent">Functions-name</param>
    /// <returns>True</returns>
    public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
    {
      return true;
    }

    /// <summary>
    /// Gets the type of the action, that is created by this factory.
    /// </summary>
    /// <returns>The action type.</returns>
    public Type GetActionType()
    {
      return typeof(STSnippetInputAction);
    }
    #endregion

    #region ISTSnippetInputActionCreator Member
    /// <summary>
    /// Gets or sets snippet
    /// </summary>
    public string STSnippet
    {
      get
      {
        return _stSnippet;
      }

      set
      {
        // Null is allowed here and means no preset; CreateInputAction then uses the default
        // constructor.
        _stSnippet = value;
      }
    }
    #endregion

    #region InputActionDiffStringValue nodes
    private string _stSnippet = null;

    public STSnippetInputActionFactory()
    {
    }
    /// <summary>
    /// Provide diff nodes for comparing.
    /// </summary>
    /// <param name="provider">Diff content provider.</param>
    /// <param name="ctx">Visual element context.</param>
    /// <param name="action">Input action instance to provide diff nodes for.</param>
    /// <returns>Collection of diff nodes.</returns>
    public IEnumerable<IDiffGenericNode> ProvideDiffNodes(ProjectCompare.IDiffGenericContentProviderBase provider
      , ProjectCompare.IDiffGenericSnippetContext ctx, IInputAction action)
    {
      if (provider == null)
        throw new ArgumentNullException("provider");

      // Only the input-action diff provider can build the node used below, so any other provider
      // is rejected.
      InputActionsDiffSnippetProviderBase oDiffSnippetProviderBase = provider as InputActionsDiffSnippetProviderBase;
      if (oDiffSnippetProviderBase == null)
        throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
      
      if (action == null)
        throw new ArgumentNullException("action");

      STSnippetInputAction oSTSnippetInputAction = action as STSnippetInputAction;
      if (oSTSnippetInputAction == null)
        throw new InvalidOperationException("Instance of STSnippetInputAction expected");

      // One diff node covers the whole snippet. Assignment writes through the Snippet setter,
      // which throws on null.
      yield return new InputActionSimpleValueAssignmentNodeFormattable(oDiffSnippetProviderBase, ctx, oSTSnippetInputAction.Snippet
        , new InputActionValueAssignment((actToModify, value) =>
          ((STSnippetInputAction)actToModify).Snippet = (string)value)
        , new InputActionValueFormat(value => ((string)value).Replace('\n',' ').Replace("\r","")));
    }
    #endregion
  }
}
