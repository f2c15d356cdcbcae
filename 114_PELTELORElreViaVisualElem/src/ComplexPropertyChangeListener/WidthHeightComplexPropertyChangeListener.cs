using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.ComplexPropertyChangeListener
{
    /// <summary>
    /// <para>Class to change the member value for orientation of the visu element.</para>
    /// </summary>
    [TypeGuid("{AEF0ADFC-5918-4a69-9DED-D5857F5CF29C}")]
    internal sealed class WidthHeightComplexPropertyChangeListener : IComplexPropertyChangeListener
    {
        #region IComplexPropertyChangeListener Member

        public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
        {
            bool bResult = false;
            string stWidthPath = null;
            string stHeightPath = null;
            // Determines the width and height member path.
            ITypeNode[] arrTypeNodes = Utilities.FindTypeNodesByAttribute(typeNodeTree, "StaticElementPosition");
            // Paths are resolved only if exactly one position node and exactly one width and one
            // height node exist; otherwise nothing is changed and false is returned.
            if (arrTypeNodes != null && 1 == arrTypeNodes.Length)
            {
                ITypeNode[] arrSizeTypeNodes = Utilities.FindTypeNodesByAttribute(arrTypeNodes[0], "StaticElementWidth");
                if (arrSizeTypeNodes != null && 1 == arrSizeTypeNodes.Length)
                {
                    stWidthPath = arrSizeTypeNodes[0].CompletePath;
                }
                arrSizeTypeNodes = Utilities.FindTypeNodesByAttribute(arrTypeNodes[0], "StaticElementHeight");
                if (arrSizeTypeNodes != null && 1 == arrSizeTypeNodes.Length)
                {
                    stHeightPath = arrSizeTypeNodes[0].CompletePath;
                }
            }
            // Checks if paths are not empty.
            if (!string.IsNullOrEmpty(stWidthPath) && !string.IsNullOrEmpty(stHeightPath))
            {
                // Gets the member values for width and height.
                int iWidth = GetVisualElemMemberValue(visualElemMemberProvider, stWidthPath, typeNode, currentValue);
                int iHeight = GetVisualElemMemberValue(visualElemMemberProvider, stHeightPath, typeNode, currentValue);
                if (visualElemMemberProvider is GenericVisualElem)
                {
                    GenericVisualElem genericVisuElem = (GenericVisualElem)visualElemMemberProvider;
                    bResult = AdjustOrientationMember(genericVisuElem, iWidth, iHeight);
                }
            }
            return bResult;
        }

        public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
        {
            //nothing to do here
        }

        /// <summary>
        /// Gets the value for the visu element member.
        /// </summary>
        /// <param name="visualElemMemberProvider">visual element member provider<see cref="IVisualElemMemberProvider"/></param>
        /// <param name="stPath">the visu element member path</param>
        /// <param name="typeNode">the type node<see cref="ITypeNode"/></param>
        /// <param name="currentValue">current value of type node</param>
        /// <returns>the value of visu element member</returns>
        private int GetVisualElemMemberValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, ITypeNode typeNode, object currentValue)
        {
            // Initiating the value
            int iResult = default(int);
            object objValue = null;
            // Checks if path and complete paths are equals.
            if (stPath.Equals(typeNode.CompletePath))
            {
                objValue = currentValue;
            }
            else
            {
                // Get the visu element member instance.
                IVisualElemMember visuElemMember = visualElemMemberProvider.GetVisualElemMember(stPath, true, currentValue);
                if (null != visuElemMember && null != visuElemMember.Value)
                {
                    objValue = visuElemMember.Value;
                }
            }
            // Try to conver the value into an integer.
            if (null != objValue)
            {
                // Only short and int values are read; any other type, or no value at all, counts
                // as 0.
                if (objValue is short)
                {
                    iResult = (short)objValue;
                }
                else if (objValue is int)
                {
                    iResult = (int)objValue;
                }
            }
            return iResult;
        }

        /// <summary>
        /// check which orientation should used and set the orientation member if its necessary.
        /// </summary>
        /// <param name="genericVisualElem">generic visu element.</param>
        /// <param name="iWidth">width of visu element.</param>
        /// <param name="iHeight">height of visu element.</param>
        /// <returns>true for using orientation member, otherwise false.</returns>
        internal static bool AdjustOrientationMember(GenericVisualElem genericVisualElem, int iWidth, int iHeight)
        {
            bool bResult = false;
            // Checks the arguments
            if (null != genericVisualElem)
            {
                // Checks for orientation
                string stElemOrientation = "HORIZONTAL";
                // Equal sizes count as horizontal; for example, 100 x 100 gives HORIZONTAL and 80
                // wide x 120 high gives VERTICAL.
                if (iHeight > iWidth)
                {
                    stElemOrientation = "VERTICAL";
                }
                // Gets the description tree
                ITypeNode[] arrTypeNodes = null;
                if (null != genericVisualElem.DescriptionTree)
                    arrTypeNodes = genericVisualElem.DescriptionTree.TypeNodes;
                ITypeNode[] arOrientationTypeNodes = null;
                IVisualElemMember visuElemMember = null;
                // Checks if the tree nodes are present.
                if (null != arrTypeNodes && 0 != arrTypeNodes.Length)
                {
                    // Checks for each type node for attribute
                    for (int i = 0; i < arrTypeNodes.Length; i++)
                    {
                        // Gets the type node with orientation attribute.
                        arOrientationTypeNodes = Utilities.FindTypeNodesByAttribute(arrTypeNodes[i], "ElementOrientation");
                        if (null != arOrientationTypeNodes && 0 != arOrientationTypeNodes.Length)
                        {
                            // Set the orientation value for each type node with the orientation attribute.
                            for (int j = 0; j < arOrientationTypeNodes.Length; j++)
                            {
                                if (arOrientationTypeNodes[j] is IBasicTypeNode)
                                {
                                    // Set the member value.
                                    ((IBasicTypeNode)arOrientationTypeNodes[j]).Value = stElemOrientation;
                                    // Gets the type node value for setting member value too.
                                    visuElemMember = genericVisualElem.GetVisualElemMember(arOrientationTypeNodes[j].CompletePath, true, stElemOrientation);
                                    if (null != visuElemMember)
                                    {
                                        visuElemMember.Value = stElemOrientation;
                                    }
                                    // True if at least one orientation node was set, even if the
                                    // member lookup returned null.
                                    bResult = true;
                                }
                            }
                        }
                    }
                }
            }
            return bResult;
        }
        #endregion
    }
}
