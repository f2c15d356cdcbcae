using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    /// <summary>
    /// This class is an concrete implementation of the IPropertyViewEditorFactory interface.
    /// This instance provides a generic object selection editor by using the MultiSelectionDialog.
    /// </summary>
    internal sealed class MultiSelectionDialogEditorFactory: IPropertyViewEditorFactory
    {
        /// <summary>
        /// One editor instance is shared by every CreatePropertyViewEditor call. That editor keeps
        /// no per-edit state apart from what each BeginEdit call reads fresh.
        /// </summary>
        private MultiSelectionDialogEditor _editor;

        /// <summary>
        /// The contructor.
        /// </summary>
        /// <param name="typeForDialog">The object type, whose objects will be selected.</param>
        /// <param name="icon">The icon for the type, whose objects will be selected.</param>
        /// <param name="stTypeName">The name of the type whose objects will be selected.</param>
        /// <param name="iProjectHandle">The project handle of the project, whose objects will be selected.</param>
        /// <param name="owningObjectGuid">The parent VisuElem object to find the visualization manager, which contains
        ///   the visualization and the possible Applications.</param>
        /// <param name="genericVisualElem">he most current GenericVisualElem used to get the type of the selected Application
        ///   to compute possible Applications from any library.</param>
        /// <param name="stAdditionalParameters">The length of the array must be one or two.
        /// Index 0: if not null, the value is used for the title of the MultiSelectionDialog.
        /// Index 1: if value equals "SingleSelection", only one item can be selected in the
        ///          MultiSelectionDialog.</param>
        internal MultiSelectionDialogEditorFactory(Type typeForDialog, Icon icon, string stTypeName, int iProjectHandle,
            Guid owningObjectGuid, GenericVisualElem genericVisualElem, string[] stAdditionalParameters,
            bool bOptionalDataSource, string stRequiredFeatureInDatasource)
        {
            // The arguments are passed through unchanged. Validation of the EditorType string is
            // done beforehand by MultiSelectionDialogHelper.
            _editor = new MultiSelectionDialogEditor(typeForDialog, icon, stTypeName, iProjectHandle,
                owningObjectGuid, genericVisualElem, stAdditionalParameters, bOptionalDataSource, stRequiredFeatureInDatasource);
        }

        #region Interface members: IPropertyViewEditorFactory

        /// <summary>
        /// This method returns a MultiSelectionDialogEditor in every case.
        /// </summary>
        /// <returns>IPropertyViewEditor</returns>
        /// <implements>IPropertyViewEditorFactory.CreatePropertyViewEditor</implements>
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            // The guid argument is ignored, and the same editor is returned every time.
            return _editor;
        }
        #endregion
    }
}
