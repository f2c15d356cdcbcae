using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Bardisplay
{
    /// <summary>
    /// <para>Class to change the member value for orientation of the visu element.</para>
    /// </summary>
    [TypeGuid("{7642D8F5-A03B-449b-B584-4B4713EF82B6}")]
    internal sealed class OrientationComplexPropertyChangeListener : IComplexPropertyChangeListener
    {
        #region IComplexPropertyChangeListener Member

        public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, System.Guid guidOwningObject, 
            IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, 
            ref object currentValue)
        {
            bool bResult = false;
            //get the value from the changed node
            if (currentValue is int)
            {
                //gets the orientation value
                int iOrientationValue = (int)currentValue;
                // sets the visible attribute of the orientation element, 0 means hotizontal 1 vertical.
                bool bActiveHorizontal = double.Equals(iOrientationValue, 0);
                // attributes for each orientation type node
                TypeNodeAttributes attributesHorizontal = null;
                // gets the running direction node.
                IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember("m_Bar", false, null);
                // Works only if the "m_Bar" member already exists; it is not created here.
                if (null != visualElemMember && null != visualElemMember.Value && visualElemMember.Value is ITypeNode)
                {
                    //gets the runnning direction node.
                    ITypeNode runningDirectionTypeNode = (ITypeNode)visualElemMember.Value;
                    // gets the type node with attribute RunningDirectionHorizontal
                    ITypeNode[] arRunningDirectionNodes = Utilities.FindTypeNodesByAttribute(runningDirectionTypeNode, "RunningDirectionHorizontal");
                    //checks if node exists
                    if (null != arRunningDirectionNodes && 0 < arRunningDirectionNodes.Length)
                    {
                        //sets the visible status of RunningDirectionHorizontal attribute
                        attributesHorizontal = arRunningDirectionNodes[0].Attributes as TypeNodeAttributes;
                        if (bActiveHorizontal)
                        {
                            // Removing the Visible attribute makes the option visible by default;
                            // adding Visible=false hides it.
                            attributesHorizontal.RemoveAttribute("Visible");
                        }
                        else
                        {
                            attributesHorizontal.AddAttribute("Visible", "false");
                        }
                    }
                    // gets the type node with attribute RunningDirectionVertical
                    arRunningDirectionNodes = Utilities.FindTypeNodesByAttribute(runningDirectionTypeNode, "RunningDirectionVertical");
                    //checks if node exists
                    if (null != arRunningDirectionNodes && 0 < arRunningDirectionNodes.Length)
                    {
                        //sets the visible status of RunningDirectionVertical attribute
                        attributesHorizontal = arRunningDirectionNodes[0].Attributes as TypeNodeAttributes;
                        if (bActiveHorizontal)
                        {
                            attributesHorizontal.AddAttribute("Visible", "false");
                        }
                        else
                        {
                            attributesHorizontal.RemoveAttribute("Visible");
                        }
                    }
                    // True whenever the bar node was found, even if neither direction node exists.
                    bResult = true;
                } // end if
            }
            return bResult;
        }

        public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, System.Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
        {
            //nothing to do here
        }

        #endregion
    }
}
