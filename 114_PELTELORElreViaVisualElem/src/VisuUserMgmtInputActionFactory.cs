/*
 * Describes the user management input action to the action framework: its name, description and
 * icon, whether it may be offered, the editor control and the action object it creates.
 * Availability is checked against a visual element, or at design time against the meta object or
 * object guid stored earlier. SetObjectAsMetaObject and SetObjectGuid must therefore run before
 * the three-argument IsAvailable. For project comparison, the action's dialog type is exposed as
 * one editable node. Its value travels as localized text and is converted back to the enum on
 * write.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{EC0C0850-AB5B-4C6A-AB3F-23F58576051D}")]
    public class VisuUserMgmtInputActionFactory : IInputActionFactory2, IInputActionFactory, IActionFactoryAdditional2, IActionFactoryAdditional, IInputActionFactoryProvidingDiffGeneric
    {
        #region private Data
        // Guid of the Actions Parent (VisualStyleElement or VisualStyle)
        private Guid _objGuid = Guid.Empty;
        /// <summary>
        /// Kept only when it wraps an IVisualManagerObject6, and it takes precedence over _objGuid
        /// in design-time availability checks.
        /// </summary>
        private IMetaObject _metaObj = null;
        #endregion

        #region IInputActionFactory2 Members

        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            // Checks by the element's type name and owning object guid, with the final argument
            // false, unlike the design-time overload below.
            return VisualElem.Utilities.VisuUsermanagementExists(elem.TypeName, elem.OwningObjectGuid, false);
        }

        public Icon LargeIcon
        {
            // The same small icon serves as the large one.
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.VisuUserMgmt_Description; }
        }

        public string Name
        {
            get { return Strings.VisuUserMgmt_Name; }
        }

        public Control CreateControl()
        {
            return new VisuUserMgmtInputActionControl();
        }

        public IInputAction CreateInputAction()
        {
            return new VisuUserMgmtInputAction();
        }

        public Icon SmallIcon
        {
            get
            {
                IEngine engine = (IEngine)APEnvironment.Engine;
                return engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico");
            }
        }

        #endregion

        #region IInputActionFactoryAdditional Members

        public string Category
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The condition and event are not consulted; the answer depends only on what the two
        /// setters stored.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            // at design time, there is no visu element!
            if (_metaObj != null)
            {
                return VisualElem.Utilities.VisuUsermanagementExists(_metaObj);
            }
            else
            {
                // Without a meta object, only the stored guid is passed, together with an empty
                // type name and the final argument true.
                return VisualElem.Utilities.VisuUsermanagementExists(string.Empty, _objGuid, true);
            }
        }


        #endregion

        #region IActionFactoryAdditional2 Members

        public Type GetActionType()
        {
            return typeof(VisuUserMgmtInputAction);
        }

        #endregion

        #region IActionFactory2 Members

        public void SetObjectGuid(Guid objGuid)
        {
            _objGuid = objGuid;
        }

        public void SetObjectAsMetaObject(IMetaObject MetaObject)
        {
            // A null or different meta object clears the stored one, so a later availability check
            // falls back to the guid.
            if (MetaObject != null && MetaObject.Object is IVisualManagerObject6)
            {
                _metaObj = MetaObject;
            }
            else
            {
                _metaObj = null;
            }
        }

        #endregion

        #region IInputActionFactoryProvidingDiffGeneric Members

        /// <summary>
        /// Because this method is an iterator, the argument checks below run only when enumeration
        /// starts, not when the method is called.
        /// </summary>
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            InputActionsDiffSnippetProviderBase iaProvider = provider as InputActionsDiffSnippetProviderBase;
            if (iaProvider == null)
                throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");

            if (action == null)
                throw new ArgumentNullException("action");
            VisuUserMgmtInputAction thisAction = action as VisuUserMgmtInputAction;
            if (thisAction == null)
                throw new InvalidOperationException("Instance of VisuUserMgmtInputAction expected");

            // The single node shows the action's type as localized text. Its write delegate
            // converts edited text back; for example, Strings.Logout becomes Logout and is
            // assigned to the modified action's Type.
            yield return new InputActionSimpleValueAssignmentNode(
                iaProvider,
                ctx,
                Type2LocalizedText(thisAction.Type),
                delegate(IInputAction actToModify, object value)
                {
                    ((VisuUserMgmtInputAction)actToModify).Type = LocalizedText2Type((string)value);
                });
        }

        private static string Type2LocalizedText(VisuUserMgmtDialogType type)
        {
            switch (type)
            {
                case VisuUserMgmtDialogType.ChangeUserPassword:
                    return Strings.ChangePassword;
                case VisuUserMgmtDialogType.Login:
                    return Strings.Login;
                case VisuUserMgmtDialogType.Logout:
                    return Strings.Logout;
                case VisuUserMgmtDialogType.OpenUserConfiguration:
                    return Strings.ChangeUserConfig;
                default:
                    // Values outside the four named cases fall back to the enum name, which
                    // LocalizedText2Type can parse back.
                    return type.ToString();
            }
        }

        private static VisuUserMgmtDialogType LocalizedText2Type(string localizedText)
        {
            // The four localized strings are tried first, in this order. Any other text must be an
            // enum member name, or Enum.Parse throws.
            if (localizedText == Strings.ChangePassword)
                return VisuUserMgmtDialogType.ChangeUserPassword;
            else if (localizedText == Strings.Login)
                return VisuUserMgmtDialogType.Login;
            else if (localizedText == Strings.Logout)
                return VisuUserMgmtDialogType.Logout;
            else if (localizedText == Strings.ChangeUserConfig)
                return VisuUserMgmtDialogType.OpenUserConfiguration;
            else
                return (VisuUserMgmtDialogType)Enum.Parse(typeof(VisuUserMgmtDialogType), localizedText);
        }
       
      

        #endregion
    }
}
