/*
 * A label renderer that draws a row in bold when it sits at the top level of the view and its
 * model node has children, which is how parameter groups holding at least one parameter stand out.
 * NormalString exposes one shared instance, which ParamSelectModel assigns to its name column.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class ParamSelectRenderer : LabelTreeTableViewRenderer
    {
        public ParamSelectRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
            
        }
        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (node != null)
            {
                // Parameter rows and empty groups fail the HasChildren test and keep the base
                // style; child rows fail the Parent test.
                if ( (node.Parent == null) && (node.View.GetModelNode(node).HasChildren) )
                {
                    return base.GetFontStyle(node, nColumnIndex) | FontStyle.Bold;
                }
            }
            return base.GetFontStyle(node, nColumnIndex);
        }
        
        /// <summary>
        /// One shared instance with path ellipses turned off, created once for the whole type.
        /// </summary>
        private static ITreeTableViewRenderer s_normalString = new ParamSelectRenderer(false);
        public static ITreeTableViewRenderer NormalString
        {
            get
            {
                return s_normalString;
            }
        }
      }
}
