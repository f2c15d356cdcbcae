/*
 * Chooses the WPF style for a diagram item by testing which proxy interface it implements, and
 * returns null for anything that matches none of them.
 */
using EvreZo.Common.Plugin.DriveCustomization.Models;
using System.Windows;
using System.Windows.Controls;

namespace EvreZo.Common.Plugin.Resources.NewDiagrams
{
    public class DiagramStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The checks run in order, so an item that implements both the parameter-list and the
            // parameter interfaces gets ParameterListStyle.
            if (item is IParameterListDiagramItemProxy)
                return ParameterListStyle;
            else if (item is IParameterDiagramItemProxy)
                return ParameterStyle;
            else if (item is IPictureDiagramItemProxy)
                return PictureStyle;
            else if (item is ICommentDiagramItemProxy)
                return CommentStyle;
            else if (item is ITerminalDiagramItemProxy)
                return TerminalStyle;
            else
                return null;
        }

        #region Properties

        public Style CommentStyle { get; set; }
        public Style ParameterStyle { get; set; }
        public Style ParameterListStyle { get; set; }
        public Style PictureStyle { get; set; }
        public Style TerminalStyle { get; set; }

        #endregion
    }
}
