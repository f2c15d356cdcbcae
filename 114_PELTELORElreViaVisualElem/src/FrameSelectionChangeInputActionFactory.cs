using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Implementation for IInputActionFactory supporting the FrameSelectionChangeInputAction
    /// </summary>
    [TypeGuid("{93D9172B-13C9-4BDB-A583-6601CC4E36C7}")]
    public class FrameSelectionChangeInputActionFactory : IInputActionFactory2, IFrameSelectionChangeInputActionCreator, IInputActionFactoryProvidingDiffGeneric
    {
        private FrameSelectionType _type;
        private ILocalFrameSelectionChange _localConfiguration = null;
        private IGlobalFrameSelectionChange _globalConfiguration = null;

        /// <summary>
        /// Implementation of IInputActionFactory interface method IsAvailable
        /// </summary>
        /// <param name="elem">containing the event and the event values specifing where to start when selecting a new frame. Table actions may not be edited</param>
        /// <param name="stEvent">the event for which an action should be added. Table actions may not be edited</param>
        /// <returns>returns always true</returns>
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            // This overload offers the action for every element and event; filtering by condition
            // happens in the three-argument overload.
            return true;
        }

        /// <summary>
        /// Implementation of IInputActionFactory interface property LargeIcon
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                // No separate large icon exists; the small icon is reused.
                return this.SmallIcon;
            }
        }

        /// <summary>
        /// Implementation of IInputActionFactory interface property Description
        /// </summary>
        public string Description
        {
            get
            {
                return Strings.FrameSelectionInput_Description;
            }
        }
 
        /// <summary>
        /// Implementation of IInputActionFactory interface property Name
        /// </summary>
        public string Name
        {
            get
            {
                return Strings.FrameSelectionInput_Name;
            }
        }

        /// <summary>
        /// Implementation of IInputActionFactory interface property Category
        /// </summary>
        public string Category
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Implementation of IInputActionFactory interface method CreateControl
        /// </summary>
        public Control CreateControl()
        {
            return new FrameSelectionControl();
        }

        /// <summary>
        /// Implementation of IInputActionFactory interface method CreateInputAction
        /// </summary>
        public IInputAction CreateInputAction()
        {
            // The parameterized constructor is used only when a local or global configuration has
            // been supplied through the creator properties; with both null the action is built
            // with its defaults and the stored Type is not passed on.
            if (this._localConfiguration != null || this._globalConfiguration != null)
            {
                return new FrameSelectionChangeInputAction(this._type, this._localConfiguration, this._globalConfiguration);
            }
            return new FrameSelectionChangeInputAction();
        }

        /// <summary>
        /// Implementation of IInputActionFactory interface property SmallIcon
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                // The icon is looked up by resource name relative to this type's assembly;
                // renaming the resource file breaks this lookup.
                return (APEnvironment.Engine as IEngine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico");
            }
        }

        /// <summary>
        /// Implementation of IInputActionFactory interface method IsAvailable
        /// </summary>
        /// <param name="elem">containing the event and the event values specifing where to start when selecting a new frame. Table actions may not be edited</param>
        /// <param name="stEvent">the event for which an action should be added. Table actions may not be edited</param>
        /// <param name="condition">Specifies the event condition. For the input action of the visualization frame selection the enabled conditions are
        /// Execute = true, Enter = true, Exit = true and the not enabled condition is Exec = false</param>
        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            // Entry and Exit are both allowed, as is Execute; Exec and any unknown condition are
            // not offered for this action.
            switch (condition)
            {
                case InputActionCondition.Execute:
                case InputActionCondition.Entry:
                case InputActionCondition.Exit:
                    return true;
                case InputActionCondition.Exec:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Implementation of IInputActionCreator interface method GetActionType
        /// </summary>
        public Type GetActionType()
        {
            return typeof(FrameSelectionChangeInputAction);
        }

        /// <summary>
        /// Implementation of IFrameSelectionChangeInputActionCreator interface property Type
        /// </summary>
        public FrameSelectionType Type
        {
            get
            {
                return this._type;
            }
            set
            {
                // The equality check only skips redundant assignments; no change notification is
                // raised either way.
                if (this._type != value)
                {
                    this._type = value;
                }
            }
        }

        /// <summary>
        /// Implementation of IFrameSelectionChangeInputActionCreator interface property LocalConfiguration
        /// </summary>
        public ILocalFrameSelectionChange LocalConfiguration
        {
            get
            {
                return this._localConfiguration;
            }
            set
            {
                // Reference comparison only; an equal but distinct configuration object still
                // replaces the stored one.
                if (this._localConfiguration != value)
                {
                    this._localConfiguration = value;
                }
            }
        }

        /// <summary>
        /// Implementation of IFrameSelectionChangeInputActionCreator interface property GlobalConfiguration
        /// </summary>
        public IGlobalFrameSelectionChange GlobalConfiguration
        {
            get
            {
                return this._globalConfiguration;
            }
            set
            {
                if (this._globalConfiguration != value)
                {
                    this._globalConfiguration = value;
                }
            }
        }

        /// <summary>
        /// Implementation for <code>IInputActionFactoryProvidingDiffGeneric.ProvideDiffNodes</code>.
        /// </summary>
        /// <param name="provider">The provider to create all nodes with.</param>
        /// <param name="ctx">The current strings context</param>
        /// <param name="action">The frame selection input action</param>
        /// <returns>The created diff nodes</returns>
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            // The provider and action are checked before the first yield, but because this is an
            // iterator, these exceptions surface only when enumeration starts, not when the method
            // is called.
            if (provider == null)
                throw new ArgumentNullException("provider");

            // Nodes require the concrete snippet provider base, so any other provider
            // implementation is rejected.
            InputActionsDiffSnippetProviderBase p = provider as InputActionsDiffSnippetProviderBase;
            if (p == null)
                throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");

            if (action == null)
                throw new ArgumentNullException("action");
            FrameSelectionChangeInputAction fsa = action as FrameSelectionChangeInputAction;
            if (fsa == null)
                throw new InvalidOperationException("Instance of FrameSelectionChangeInputAction expected");

            //Category Type
            InputActionCategoryNode cat = new InputActionCategoryNode(p, Strings.Type);
            // The type is stored in the diff as localized text, so the setter maps it back through
            // LocalizedText2FSType; both conversions must stay symmetric or merging a diff would
            // assign a wrong or unparsable type.
            cat.AddChild(new InputActionSimpleValueAssignmentNode(p, ctx, FSType2LocalizedText(fsa.Type),
                new InputActionValueAssignment((actToModify, value) => ((FrameSelectionChangeInputAction)actToModify).Type = LocalizedText2FSType((string)value))));
            yield return cat;

            //Category LocalConfig
            SelectedFrameInfo local = fsa.SelectedFrameInfo;
            cat = new InputActionCategoryNode(p, Strings.ChangeFrameVisuSelectionLocally);
            // The setter writes through the SelectedFrameInfo instance of the action being
            // modified, so the assignment takes effect on that action's local settings rather than
            // on a new object.
            cat.AddChild(new InputActionSimpleValueAssignmentNode(p, ctx, local.FrameElement,
                new InputActionValueAssignment((actToModify, value) => ((FrameSelectionChangeInputAction)actToModify).SelectedFrameInfo.FrameElement = (Guid)value)));
            cat.AddChild(new InputActionSimpleValueAssignmentNode(p, ctx, local.SelectedIndex,
                new InputActionValueAssignment((actToModify, value) => ((FrameSelectionChangeInputAction)actToModify).SelectedFrameInfo.SelectedIndex = (int)value)));
            yield return cat;

            //Category GlobalConfig
            GlobalFrameSelection global = fsa.GlobalFrameSelection;
            cat = new InputActionCategoryNode(p, Strings.ChangeFrameVisuSelectionGlobally);
            // All global fields are emitted regardless of the chosen type, so a diff shows changes
            // to the unused configuration as well.
            cat.AddChild(new InputActionSimpleValueAssignmentNode(p, ctx, GAType2LocalizedText(global.Type),
                new InputActionValueAssignment((actToModify, value) => ((FrameSelectionChangeInputAction)actToModify).GlobalFrameSelection.Type = LocalizedText2GAType((string)value))));
            cat.AddChild(new InputActionSimpleValueAssignmentNode(p, ctx, global.AssignDirectly,
                new InputActionValueAssignment((actToModify, value) => ((FrameSelectionChangeInputAction)actToModify).GlobalFrameSelection.AssignDirectly = (string)value)));
            cat.AddChild(new InputActionSimpleValueAssignmentNode(p, ctx, global.AssignExpression,
                new InputActionValueAssignment((actToModify, value) => ((FrameSelectionChangeInputAction)actToModify).GlobalFrameSelection.AssignExpression = (string)value)));
            cat.AddChild(new InputActionSimpleValueAssignmentNode(p, ctx, global.IndexExpression,
                new InputActionValueAssignment((actToModify, value) => ((FrameSelectionChangeInputAction)actToModify).GlobalFrameSelection.IndexExpression = (string)value)));
            yield return cat;
        }
        
        #region private methods

        private static string FSType2LocalizedText(FrameSelectionConfigurationType type)
        {
            switch (type)
            {
                case FrameSelectionConfigurationType.Locally:
                    return Strings.ChangeFrameLocally;
                case FrameSelectionConfigurationType.Globally:
                    return Strings.ChangeFrameGlobally;
                default:
                    // Values without a localized label fall back to the enum name so that
                    // LocalizedText2FSType can still parse them back.
                    return type.ToString();
            }
        }

        /// <summary>
        /// Inverse of FSType2LocalizedText. Text that matches neither localized string is passed to
        /// Enum.Parse, which accepts the plain enum name produced by the default branch and throws
        /// ArgumentException for anything else, including text localized in another UI language.
        /// </summary>
        private static FrameSelectionConfigurationType LocalizedText2FSType(string localizedText)
        {
            if (localizedText == Strings.ChangeFrameLocally)
                return FrameSelectionConfigurationType.Locally;
            else if (localizedText == Strings.ChangeFrameGlobally)
                return FrameSelectionConfigurationType.Globally;
            else
                return (FrameSelectionConfigurationType)Enum.Parse(typeof(FrameSelectionConfigurationType), localizedText);
        }

        private static string GAType2LocalizedText(GlobalAssignType type)
        {
            switch (type)
            {
                case GlobalAssignType.Direct:
                    return Strings.ChangeFrameGloballyDirectly;
                case GlobalAssignType.Indirect:
                    return Strings.ChangeFrameGloballyExpression;
                default:
                    // Same fallback as FSType2LocalizedText, keeping the round trip through
                    // LocalizedText2GAType possible for unlabeled values.
                    return type.ToString();
            }
        }

        /// <summary>
        /// Inverse of GAType2LocalizedText with the same fallback: unknown text is parsed as an
        /// enum name and Enum.Parse throws if it is not one.
        /// </summary>
        private static GlobalAssignType LocalizedText2GAType(string localizedText)
        {
            if (localizedText == Strings.ChangeFrameGloballyDirectly)
                return GlobalAssignType.Direct;
            else if (localizedText == Strings.ChangeFrameGloballyExpression)
                return GlobalAssignType.Indirect;
            else
                return (GlobalAssignType)Enum.Parse(typeof(GlobalAssignType), localizedText);
        }

        #endregion
    }
}
