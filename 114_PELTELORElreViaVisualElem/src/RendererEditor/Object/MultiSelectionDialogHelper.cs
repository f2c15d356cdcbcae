using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    /// <summary>
    /// This class provides tool methods for parsing the String representation of the EditorType attribute,
    /// which has the from 'MultiSelectionDialog;type guid;additional parameters'
    /// </summary>
    internal static class MultiSelectionDialogHelper
    {
        /// <summary>
        /// Returns if the specified string representation is valid and contains a type guid.
        /// The out parameters are null, if false is returned.
        /// </summary>
        /// <param name="stEditorType">The string representation of the attribute EditorType.</param>
        /// <param name="node">This parameter will not used in this method.</param>
        /// <param name="iProjectHandle">This parameter is used for creating the MultiSelectionDialogEditor.</param>
        /// <param name="owningObjectGuid">This parameter is used for creating the MultiSelectionDialogEditor.</param>
        /// <param name="genericVisualElem">This parameter is used for creating the MultiSelectionDialogEditor.</param>
        /// <param name="bOptionalDataSource">indicates if datasource should be used to select allowed objects</param>
        /// <param name="stRequiredFeatureInDatasource">name of feature that' s required to support in datasource</param>
        /// <param name="editorFactory">The new created MultiSelectionDialogEditorFactory.</param>
        /// <param name="rendererFactory">The new created ObjectRendererFactory.</param>
        /// <returns>True, if the string representation is recognized correct; otherwise, false.</returns>
        internal static bool HasMultiSelectionDialogEditor(string stEditorType, ITypeNode node, int iProjectHandle, Guid owningObjectGuid,
            GenericVisualElem genericVisualElem, bool bOptionalDataSource, string stRequiredFeatureInDatasource, out IPropertyViewEditorFactory editorFactory, out IPropertyViewRendererFactory rendererFactory)
        {
            editorFactory = null;
            rendererFactory = null;

            // The prefix check is case-sensitive and includes the trailing semicolon, so
            // "MultiSelectionDialog" alone is not recognized and returns false without reporting
            // an error.
            if (stEditorType.StartsWith("MultiSelectionDialog;"))
            {
                bool bSuccess = true;
                string stTypeGuid = null;
                string[] parsedArguments = null;
                if (bSuccess)
                {
                    // For example, "MultiSelectionDialog;X;Title;SingleSelection" gives the parts
                    // ["X", "Title", "SingleSelection"]. The first part is the type guid, and the
                    // whole array becomes the editor's additional parameters, with the guid at
                    // index 0.
                    stTypeGuid = stEditorType.Substring("MultiSelectionDialog;".Length);
                    parsedArguments = stTypeGuid.Split(new char[] { ';' });
                    stTypeGuid = parsedArguments[0];
                    bSuccess = !string.IsNullOrEmpty(stTypeGuid);
                    if (bSuccess)
                    {
                        // Wraps the text in braces so the guid constructor receives the braced
                        // form. Text that already has braces would end up with two sets and fail
                        // below with a FormatException.
                        stTypeGuid = string.Format("{{{0}}}", stTypeGuid);
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(Strings.MultiSelectionDialogNoGuid_Error, string.Empty);
                    }
                }

                Guid guidFactory = Guid.Empty;
                if (bSuccess)
                {
                    try
                    {
                        guidFactory = new Guid(stTypeGuid);
                    }
                    catch (FormatException)
                    {
                        APEnvironment.MessageService.Error(Strings.MultiSelectionDialogNoGuid_Error, string.Empty);
                        bSuccess = false;
                    }
                }

                object obj = null;
                if (bSuccess)
                {
                    try
                    {
                        // Only TypeNotFoundException is caught. Any other exception from creating
                        // the object is passed on to the caller.
                        obj = APEnvironment.Create(guidFactory);
                    }
                    catch (TypeNotFoundException)
                    {
                        bSuccess = false;
                        APEnvironment.MessageService.Error(
                            string.Format(Strings.MultiSelectionDialogTypeNotFound_Error, stTypeGuid, string.Empty, null), string.Empty);
                    }
                }

                IObjectFactory factory = null;
                if (bSuccess)
                {
                    factory = obj as IObjectFactory;
                    if (factory == null)
                    {
                        bSuccess = false;
                        APEnvironment.MessageService.Error(
                            string.Format(Strings.MultiSelectionDialogTypeNoIObjectFactory_Error, stTypeGuid), string.Empty);
                    }
                }

                Icon smallIcon = null;
                Type objectType = null;
                if (bSuccess)
                {
                    smallIcon = factory.SmallIcon;
                    Type factoryType = factory.ObjectType;
                    Type[] interfaces = factoryType.GetInterfaces();
                    bool bFound = false;
                    int iIndex = 0;
                    Type iobjectType = typeof(IObject);
                    // Picks the first interface derived from IObject, other than IObject itself,
                    // as the selectable object type. The order comes from GetInterfaces, so if
                    // several such interfaces exist, the choice follows that order.
                    while (!bFound && iIndex < interfaces.Length)
                    {
                        if (iobjectType.IsAssignableFrom(interfaces[iIndex])
                            && !interfaces[iIndex].Equals(iobjectType))
                        {
                            bFound = true;
                            objectType = interfaces[iIndex];
                        }
                        else
                        {
                            ++iIndex;
                        }
                    }
                    bSuccess = bFound;
                    if (!bSuccess)
                    {
                        APEnvironment.MessageService.Error(
                            string.Format(Strings.MultiSelectionDialogTypeNoIObject_Error, stTypeGuid), string.Empty);
                    }
                }

                // Create factory and renderer:
                if (bSuccess)
                {
                    string stDataType = factory.Name;
                    // parsedArguments always has at least one entry here, because the first part
                    // was checked to be non-empty.
                    editorFactory = new MultiSelectionDialogEditorFactory(objectType, smallIcon, stDataType, iProjectHandle, owningObjectGuid, genericVisualElem, parsedArguments, bOptionalDataSource, stRequiredFeatureInDatasource);
                    rendererFactory = new ObjectRendererFactory(smallIcon);
                }

                return bSuccess;
            }

            return false;
        }
    }
}
