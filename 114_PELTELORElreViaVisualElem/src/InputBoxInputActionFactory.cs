/*
 * Supplies the input-box input action to the visualization framework and describes it for the
 * project compare. The factory gives its localized name and description, icon, editor control and
 * new InputBoxInputAction instances. It also decides, per InputActionCondition, whether the action
 * may be offered. ProvideDiffNodes turns one configured action into ten category nodes, each with
 * a value node whose delegate writes a value back into an InputBoxInputAction. The variable
 * setting spans two fields, so it uses the shared sentinel object with FormatVariable and
 * AssignVariable to map between the text output variable flag and an explicit variable name.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The attribute gives this factory type a fixed GUID.
    /// </summary>
    [TypeGuid("{34C88520-F488-4CA7-8382-57B033C01C6F}")]
    public class InputBoxInputActionFactory : IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric
    {
        #region IInputActionFactory2 Member

        /// <summary>
        /// Treats the call as the WithElem condition, so the result is true only when an element is
        /// passed.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            return IsAvailable(elem, InputActionCondition.WithElem, stEvent);
        }

        /// <summary>
        /// There is no separate large icon; both sizes return InputIcons.InputBoxSmallIcon.
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                // Looked up from the resource manager on every read, so the text follows the
                // current resources.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputBoxInput_Description");
            }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputBoxInput_Name");
            }
        }

        /// <summary>
        /// Each call returns a new control; the caller owns it.
        /// </summary>
        public Control CreateControl()
        {
            return new InputBoxInputControl();
        }

        /// <summary>
        /// Each call returns a new, unconfigured action whose type matches GetActionType.
        /// </summary>
        public IInputAction CreateInputAction()
        {
            return new InputBoxInputAction();
        }
        #endregion

        #region IInputActionFactory Member


        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return InputIcons.InputBoxSmallIcon;
            }
        }

        public string Category
        {
            get
            {
                // An empty category places the action in no named group.
                return string.Empty;
            }
        }

        #endregion


        #region IInputActionFactory2 Members

        /// <summary>
        /// With an element the action is offered only when elem is not null; without an element it
        /// is always offered. Internal, InternalCustomEvent and any other value return false. For
        /// example, (null, WithElem) gives false and (null, WithoutElem) gives true.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            switch (condition)        
            {
                case InputActionCondition.WithElem:
                    return elem != null;

                case InputActionCondition.WithoutElem:
                    return true;


                case InputActionCondition.Internal:
                    return false;

                case InputActionCondition.InternalCustomEvent:
                    return false;

                default:
                    return false;
            }

        }

        #endregion

        /// <summary>
        /// Must stay the type that CreateInputAction and the diff delegates cast to.
        /// </summary>
        public Type GetActionType()
        {
            return typeof(InputBoxInputAction);
        }

        #region IInputActionFactoryProvidingDiffGeneric Members

        /// <summary>
        /// As an iterator, this method runs none of its argument checks at the call itself; the
        /// exceptions are raised when enumeration begins. Nodes are yielded in a fixed order: type,
        /// variable, conversion, min, max, title, password, position type, X and Y.
        /// </summary>
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            if( provider == null )
                throw new ArgumentNullException("provider");

            // The category and value nodes are built with the derived provider, so a provider of
            // any other type is rejected.
            InputActionsDiffSnippetProviderBase diffSnippetProvider = provider as InputActionsDiffSnippetProviderBase;
            if (diffSnippetProvider == null)
                throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");


            if (action == null)
                throw new ArgumentNullException("action");

            // The assignment lambdas cast the action they modify to InputBoxInputAction, so the
            // source action must be of that type too.
            InputBoxInputAction configuredAction = action as InputBoxInputAction;
            if( configuredAction == null )
                throw new InvalidOperationException("Instance of InputBoxInputAction expected");


            // type
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.Type)
                                .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                                            configuredAction.Type,
                                            new InputActionValueAssignment(
                                                (actToModify, value) => ((InputBoxInputAction)actToModify).Type = (string)value))); ;


            // variablename
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.Variable)
                        .AddChild(new InputActionSimpleValueAssignmentNodeFormattable(diffSnippetProvider, ctx,
                            configuredAction.UseTextOutputVariable ? s_usingTextOutputVariable : configuredAction.ExplicitVariable, 
                                new InputActionValueAssignment(AssignVariable),
                                new InputActionValueFormat(FormatVariable) ));

            // conversion
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.Conversion)
                        .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                            configuredAction.ExplicitVariableConversion,
                                new InputActionValueAssignment(
                                    (actToModify, value) => ((InputBoxInputAction)actToModify).ExplicitVariableConversion = (string)value) ));

            // minvalue
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.MinValue)
                        .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                            configuredAction.Min,
                                new InputActionValueAssignment(
                                    (actToModify, value) => ((InputBoxInputAction)actToModify).Min = (string)value) ));

            // maxvalue
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.MaxValue)
                        .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                            configuredAction.Max,
                                new InputActionValueAssignment(
                                    (actToModify, value) => ((InputBoxInputAction)actToModify).Max = (string)value) ));

            // title
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.DialogTitle)
                        .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                            configuredAction.DialogTitle,
                                new InputActionValueAssignment(
                                    (actToModify, value) => ((InputBoxInputAction)actToModify).DialogTitle = (string)value) ));

            // passwordinput
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.Password)
                        .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                            configuredAction.PasswordField,
                                new InputActionValueAssignment(
                                    (actToModify, value) => ((InputBoxInputAction)actToModify).PasswordField = (bool)value) ));

            // PositionType
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.DiffDialogPositionType)
                        .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                            configuredAction.DialogPosition,
                                new InputActionValueAssignment(
                                    (actToModify, value) => ((InputBoxInputAction)actToModify).DialogPosition = (DialogPositionSetting)value) ));
            // X
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.DiffOpenDialogPositionX)
                        .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                            configuredAction.PositionX,
                                new InputActionValueAssignment(
                                    (actToModify, value) => ((InputBoxInputAction)actToModify).PositionX = (string)value) ));

            // Y
            yield return new InputActionCategoryNode(diffSnippetProvider, Strings.DiffOpenDialogPositionY)
                        .AddChild(new InputActionSimpleValueAssignmentNode(diffSnippetProvider, ctx,
                            configuredAction.PositionY,
                                new InputActionValueAssignment(
                                    (actToModify, value) => ((InputBoxInputAction)actToModify).PositionY = (string)value) ));
        }

        /// <summary>
        /// Sentinel whose identity means "use the text output variable". It is compared by
        /// reference, so no variable name, not even an empty string, can be mistaken for it. The
        /// variable node receives it when UseTextOutputVariable is set, and otherwise receives
        /// ExplicitVariable.
        /// </summary>
        private static readonly object s_usingTextOutputVariable = new object();

        /// <summary>
        /// Turns the variable node's value into display text. The sentinel becomes the localized
        /// TextOutputVariable label, a string is shown as is, and null becomes an empty string.
        /// </summary>
        private string FormatVariable(object value)
        {
            if (value == s_usingTextOutputVariable)
                return Strings.TextOutputVariable;

            if (value != null)
                return (string)value;

            return string.Empty;
        }

        /// <summary>
        /// Writes the variable node's value back into the action, so actToModify must be an
        /// InputBoxInputAction. The value must be the sentinel, a string or null, or the cast
        /// throws.
        /// </summary>
        private void AssignVariable(IInputAction actToModify, object value) 
        {
            InputBoxInputAction action = actToModify as InputBoxInputAction;
            Debug.Assert(action != null, "action != null");
            // The flag and the explicit name are set together so that at most one of them is in
            // effect. For example, the sentinel gives (true, null) and "Var1" gives (false,
            // "Var1").
            if (value == s_usingTextOutputVariable)
            {
                action.UseTextOutputVariable = true;
                action.ExplicitVariable = null;
            }
            else
            {
                action.UseTextOutputVariable = false;
                action.ExplicitVariable = (string)value;
            }
        }
        #endregion
    }
}
