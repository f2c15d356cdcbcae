/*
 * Supplies the image pool editor with a "<default>" IntelliSense entry, and defines an item class
 * that keeps that entry ahead of all others. The three-argument constructor builds the default
 * item and the editor at once. With the parameterless constructor, _defaultListItem and
 * _descriptionTree stay null, and CreatePropertyViewEditor builds the editor lazily for the
 * primary project and the given guid. Once an editor exists, that same instance is returned for
 * every guid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// factory for editors that select from global Imagepool and Imagepools.
    /// </summary>
    [TypeGuid("{D919E079-E78F-45A7-871A-6FD2904BC14D}")]
    public class InputAssistantImagePoolWithDefaultEditorFactory : IPropertyViewEditorFactory
    {
        /// <summary>
        /// Cached editor, shared by every CreatePropertyViewEditor call.
        /// </summary>
        private InputAssistantImagePoolTreeTableViewEditor _editor = null;
        private ITypeNodeTree _descriptionTree = null;
        private IntelliSenseItemDefault _defaultListItem = null;
       
        
        public InputAssistantImagePoolWithDefaultEditorFactory()
        {
        }

        public InputAssistantImagePoolWithDefaultEditorFactory(int nProjectHandle, Guid owningObjectGuid, ITypeNodeTree DescriptionTree)
        {
            _descriptionTree = DescriptionTree;
            // Must run before the editor is built so that the editor receives a non-null default
            // item.
            FindDefaultEntryForImageIntellisenseList();
            _editor = new InputAssistantImagePoolDefaultValueTreeTableViewEditor(nProjectHandle, owningObjectGuid, _defaultListItem, _descriptionTree);
        }

        #region IPropertyViewEditorFactory Members

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            if (_editor == null)
            {
                // Only reached when no editor was built yet; assumes a primary project is loaded.
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                _editor = new InputAssistantImagePoolDefaultValueTreeTableViewEditor(nProjectHandle, guid, _defaultListItem, _descriptionTree);
            }
            return _editor;
        }

        private void FindDefaultEntryForImageIntellisenseList()
        {
            Icon defaultListItemIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TextListDefaultSmall.ico");
            // Its main text "<default>" is the marker IntelliSenseItemDefault.CompareTo checks to
            // keep this entry on top.
            _defaultListItem = new IntelliSenseItemDefault(defaultListItemIcon, "<default>", "style image", String.Empty, String.Empty);
        }
        #endregion
    }

    /// <summary>
    /// Helper for writing default value to first place in Intellisense window
    /// </summary>
    public class IntelliSenseItemDefault : IntelliSenseItem
    {
        public IntelliSenseItemDefault(Icon icon, string mainText, string description)
            : base(icon, mainText, description)
        {
        }

        public IntelliSenseItemDefault(Icon icon, string mainText, string decorationText, string insertionText, string description)
            : base(icon, mainText, decorationText, insertionText, description)
        {
        }

        /// <summary>
        /// default entry stays on top of intellisense window
        /// </summary>
        public override int CompareTo(object obj)
        {
            // Null main texts compare as empty strings; obj is cast to IntelliSenseItem, so it
            // must be one.
            string mainText = this.MainText == null ? String.Empty : this.MainText;
            string mainTextOfArg = ((IntelliSenseItem)obj).MainText == null ? String.Empty : ((IntelliSenseItem)obj).MainText;
            // The receiver wins first, so comparing "<default>" with itself also returns -1.
            if (mainText.Equals("<default>"))
                return -1;

            if (mainTextOfArg.Equals("<default>"))
                return 1;

            // All other entries fall back to plain string ordering of their main texts.
            return mainText.CompareTo(mainTextOfArg);
        }
    }
}
