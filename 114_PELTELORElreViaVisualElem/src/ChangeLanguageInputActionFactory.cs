/*
 * Registers the change-language action with the input-action framework: it supplies name,
 * description, icon, editing control and new ChangeLanguageInputAction instances. It reports the
 * action as available for every element, event and condition. For project comparison it produces
 * one diff node carrying the action's language string, and that node writes a chosen value back
 * through the internal Language property.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{3DBB0386-31B1-4f27-8FF8-C6C6653F90A8}")]
    public class ChangeLanguageInputActionFactory : IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric
    {
        #region IInputActionFactory Members

        public string Name
        {
            get
            {
                return Strings.ChangeLanguageInput_Name;
            }
        }
        public string Description
        {
            get
            {
                return Strings.ChangeLanguageInput_Description;
            }
        }
        public string Category
        {
            get
            {
                return string.Empty;
            }
        }
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // Loads the icon by resource name from this type's assembly; LargeIcon returns the
                // same icon.
                return ((PELTELOR.ElreVia.Core.IEngine)VisualElem.APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(),
                  "PELTELOR.ElreVia.VisualElem.Resources.ChangeLanguageSmall.ico");
            }
        }
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            return true;
        }
        public System.Windows.Forms.Control CreateControl()
        {
            ChangeLanguageInputActionControl data = new ChangeLanguageInputActionControl();
            return data;
        }
        public IInputAction CreateInputAction()
        {
            return new ChangeLanguageInputAction();
        }

        #endregion
        #region IInputActionFactory2 Members

        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            return true;
        }

        #endregion
        #region IInputActionFactoryProvidingDiffGeneric Members

        public Type GetActionType()
        {
            return typeof(ChangeLanguageInputAction);
        }
        public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
        {
            // Because this is an iterator, these argument checks run when the sequence is first
            // enumerated, not when ProvideDiffNodes is called.
            if (provider == null)
                throw new ArgumentNullException("provider");
            // The provider must be an InputActionsDiffSnippetProviderBase and the action a
            // ChangeLanguageInputAction; a null argument raises ArgumentNullException and any
            // other type raises InvalidOperationException.
            InputActionsDiffSnippetProviderBase snippetProvider = provider as InputActionsDiffSnippetProviderBase;
            if (snippetProvider == null)
                throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
            
            if (action == null)
                throw new ArgumentNullException("action");
            ChangeLanguageInputAction translatedAct = action as ChangeLanguageInputAction;
            if (translatedAct == null)
                throw new InvalidOperationException("Instance of ChangeLanguageInputAction expected");

            // The single node carries the current language and a delegate that casts the target
            // action and assigns the new string to its Language.
            yield return new InputActionSimpleValueAssignmentNode(snippetProvider, ctx, translatedAct.Language,
                delegate(IInputAction actToModify, object value) { 
                    ((ChangeLanguageInputAction) actToModify).Language = (string)value; }
                );

        }

        #endregion

    }
}
