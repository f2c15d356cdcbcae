/*
 * Describes an input action that closes a dialog: it supplies the action's name, description,
 * icon, editor control and new instances, and offers the action for every element and event. For
 * project comparison it yields a "Dialog" node and then a "Result" node, each holding one
 * value-assignment node. Each assignment node's delegate writes an accepted value back into the
 * compared action.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    #region InputCloseDialogActionFactory

    [TypeGuid("{712169A9-4CFD-40d0-9247-938889F997D4}")]
    public class InputCloseDialogActionFactory : IInputActionFactory, IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric
    {
        #region IInputActionFactory2 Members

        /// <summary>
        /// Ignores the element and the event, so the action is offered everywhere.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            return true;
        }

        #region IInputActionFactory Members

        /// <summary>
        /// No separate large icon exists; the small icon is reused.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.InputCloseDialog_Description; }
        }

        public string Name
        {
            get { return Strings.InputCloseDialog_Name; }
        }

        public Control CreateControl()
        {
            return new InputCloseDialogControl();
        }

        public IInputAction CreateInputAction()
        {
            return new InputCloseDialogAction();
        }

        #endregion IInputActionFactory Members

        public Icon SmallIcon
        {
            // Loads the icon from the resource manager on every read, passing this type with the
            // embedded resource name.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico"); }
        }

        #endregion IInputActionFactory2 Members

        #region IInputActionFactory2 Members

        public string Category
        {
            // An empty category, so the action gets no named category grouping.
            get { return string.Empty; }
        }

        /// <summary>
        /// Ignores the condition as well, so this overload is also always true.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            return true;
        }

        #endregion

        #region IInputActionFactory Members


        public System.Type GetActionType()
        {
            return typeof(InputCloseDialogAction);
        }

        #endregion

        #region IInputActionFactoryProvidingDiffGeneric Members

        /// <summary>
        /// CreateDiffNodes is an iterator, so its argument checks run only when the caller starts
        /// enumerating, not at this call.
        /// </summary>
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            return CreateDiffNodes(provider, ctx, action);
        }

        #endregion

        #region IInputActionFactoryProvidingDiffGeneric Implementation

        /// <summary>
        /// The provider must be an InputActionsDiffSnippetProviderBase and the action an
        /// InputCloseDialogAction; a null gives ArgumentNullException and a wrong type gives
        /// InvalidOperationException.
        /// </summary>
        private IEnumerable<IDiffGenericNode> CreateDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            if (provider == null)
                throw new System.ArgumentNullException("provider");
            InputActionsDiffSnippetProviderBase inputProvider = provider as InputActionsDiffSnippetProviderBase;
            if (inputProvider == null)
                throw new System.InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
            if (action == null)
                throw new System.ArgumentNullException("action");
            InputCloseDialogAction closeAction = action as InputCloseDialogAction;
            if (closeAction == null)
                throw new System.InvalidOperationException("Instance of InputCloseDialogAction expected");
            
            var category = new InputActionCategoryNode(inputProvider, Strings.Dialog);
            // The delegate casts both arguments, so the value applied must be a string and the
            // target must be an InputCloseDialogAction.
            category.AddChild(new InputActionSimpleValueAssignmentNode(inputProvider, ctx, closeAction.Dialog, delegate(IInputAction actToModify, object value)
                {
                    InputCloseDialogAction aact = (InputCloseDialogAction)actToModify;
                    aact.Dialog = (string)value;
                    // A Dialog change also calls SetPad on the action, whereas the Result delegate
                    // below only assigns the value.
                    aact.SetPad();
                }));
            yield return category;
        
            category = new InputActionCategoryNode(inputProvider, Strings.Result);
            category.AddChild(new InputActionSimpleValueAssignmentNode(inputProvider, ctx, closeAction.Result, delegate(IInputAction actToModify, object value)
                {
                    ((InputCloseDialogAction)actToModify).Result = (string)value;
                }));
            yield return category;
        
            yield break;
        }


        #endregion
    }
    #endregion InputCloseDialogActionFactory
}
