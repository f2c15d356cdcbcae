/*
 * Supplies the change-visualization input action. It reports itself as available for every element
 * and event, builds its editor control, and turns the values pushed in through the Type, Assign
 * and AssignExpression setters into a ChangeVisuInputAction. Those setters only store state in
 * three fields, and CreateInputAction reads that state afterwards, so the setters have to run
 * first. For project comparison, ProvideDiffNodes splits an existing action into three category
 * nodes whose child nodes can write changed values back. Two helpers translate between
 * ChangeVisuType values and localized texts for that purpose.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ElreviaAPI;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{63A2CC67-9085-41BD-BF46-97F0908EFD56}")]
    public class ChangeVisuInputActionFactory : IInputActionFactory2, IChangeVisuInputActionCreator, IInputActionFactoryProvidingDiffGeneric
    {
        /// <summary>
        /// Written by the Type setter and read only by CreateInputAction, together with the two
        /// strings below.
        /// </summary>
        private ChangeType _type;
        private string _stAssign;
        private string _stAssignExpression;
        #region IInputActionFactory Members

        /// <summary>
        /// Availability does not depend on the element or the event: this overload and the
        /// three-argument one below both return true for every request.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            return true;
        }

        /// <summary>
        /// Reuses the small icon, so both sizes show the same resource.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get 
            {
                return this.SmallIcon;                    
            }
        }

        public string Description
        {
            get 
            {
                return Strings.ChangeVisu_Description;                    
            }
        }

        public string Name
        {
            get 
            {
                return Strings.ChangeVisu_Name;                    
            }
        }

        #endregion
        #region IInputActionCreator Members

        public Control CreateControl()
        {
            return new ChangeVisuInputActionControl();
        }

        /// <summary>
        /// Returns the configured action unless both strings are null or empty and the type is
        /// neither NextVisu nor PreviousVisu; in that case it returns a default-constructed action.
        /// Example: NextVisu with empty strings still gets the configured action, while any other
        /// non-Previous type with both strings empty gets the default one.
        /// </summary>
        public IInputAction CreateInputAction()
        {
            if (!(string.IsNullOrEmpty (_stAssignExpression) && string.IsNullOrEmpty (_stAssign) 
                && _type != ChangeType.NextVisu) || _type == ChangeType.PreviousVisu)
            {
                return new ChangeVisuInputAction(_type, _stAssign, _stAssignExpression);
            }
            return new ChangeVisuInputAction();
        }

        public System.Drawing.Icon SmallIcon
        {
            get 
            {
                // The icon is loaded on every read, by resource name relative to this type.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico");
            }
        }

        public string Category
        {
            get { return string.Empty; }
        }

        #endregion

        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            return true;
        }

        public Type GetActionType()
        {
            return typeof(ChangeVisuInputAction);
        }


        public ChangeType Type
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                // The stored value is used at the next CreateInputAction call.
                _type = value;
            }
        }

        public string Assign
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                _stAssign = value;
            }
        }

        public string AssignExpression
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                _stAssignExpression = value;
            }
        }

        /// <summary>
        /// Because this is an iterator, the argument checks run only when enumeration starts, not
        /// at the call itself. Each yielded category carries one assignment node. That node's
        /// delegate casts the target back to ChangeVisuInputAction and writes the new value, so a
        /// target of another type raises InvalidCastException.
        /// </summary>
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            
            var modelProvider = provider as InputActionsDiffSnippetProviderBase;
            if (modelProvider == null)
                throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");

            if (action == null)
                throw new ArgumentNullException("action");
            
            var changeVisuAction = action as ChangeVisuInputAction;
            if (changeVisuAction == null)
                throw new InvalidOperationException("Instance of ChangeVisuInputAction expected");

            var categoryNodeTyp = new InputActionCategoryNode(modelProvider, Strings.Type);

            // The type is shown as localized text and converted back through LocalizedText2Type
            // when a new value is assigned.
            categoryNodeTyp.AddChild(new InputActionSimpleValueAssignmentNode(modelProvider, ctx,
                    Type2LocalizedText(changeVisuAction.Type), (actToModify, value) =>
                        ((ChangeVisuInputAction) actToModify).Type = LocalizedText2Type((string)value)));

            yield return categoryNodeTyp;

            var categoryNodeAssign = new InputActionCategoryNode(modelProvider, Strings.ChangeVisuAssign);

            categoryNodeAssign.AddChild(new InputActionSimpleValueAssignmentNode(modelProvider, ctx,
                    changeVisuAction.Assign, (actToModify, value) =>
                        ((ChangeVisuInputAction) actToModify).Assign = (string) value));

            yield return categoryNodeAssign;

            var categoryNodeAssignExpr = new InputActionCategoryNode(modelProvider, Strings.ChangeVisuAssignExpr);

            categoryNodeAssignExpr.AddChild(new InputActionSimpleValueAssignmentNode(modelProvider, ctx,
                    changeVisuAction.AssignExpr, (actToModify, value) =>
                        ((ChangeVisuInputAction) actToModify).AssignExpr = (string) value));

            yield return categoryNodeAssignExpr;
        }

        /// <summary>
        /// Maps each of the four known types to its localized label. Any other value falls back to
        /// its enum name, which LocalizedText2Type can parse back.
        /// </summary>
        private static String Type2LocalizedText(ChangeVisuType type)
        {
            switch (type)
            {
                case ChangeVisuType.AssignExpression:
                    return Strings.ChangeVisuAssignExpr;
                case ChangeVisuType.Assignment:
                    return Strings.ChangeVisuAssign;
                case ChangeVisuType.Next:
                    return Strings.ChangeVisuNext;
                case ChangeVisuType.Previous:
                    return Strings.ChangeVisuPrevious;
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// Inverse of Type2LocalizedText, comparing against the same localized strings in the same
        /// order. Text that matches none of them is parsed as an enum name, and Enum.Parse throws
        /// ArgumentException if that also fails.
        /// </summary>
        private static ChangeVisuType LocalizedText2Type(String localizedText)
        {
            if (localizedText == Strings.ChangeVisuAssignExpr)
                return ChangeVisuType.AssignExpression;
            if (localizedText == Strings.ChangeVisuAssign)
                return ChangeVisuType.Assignment;
            if (localizedText == Strings.ChangeVisuNext)
                return ChangeVisuType.Next;
            if (localizedText == Strings.ChangeVisuPrevious)
                return ChangeVisuType.Previous;
            return (ChangeVisuType) Enum.Parse(typeof(ChangeVisuType), localizedText);
        }
    }
}
