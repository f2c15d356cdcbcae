using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace EvreZo.Common.Plugin.CustomControls
{
    public class ToolboxItem : ContentControl
    {
        /// <summary>
        /// Press position relative to this item; null means no drag is pending.
        /// </summary>
        private Point? dragStartPoint = null;

        static ToolboxItem()
        {
            // Addeding the DefaultStyleKeyProperty override is crucial for two reasons:
            // the type won't actually regester the style, and you also wouldn't be able to define it inside a theme dictionary.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem),
                new FrameworkPropertyMetadata(typeof(ToolboxItem)));
        }

        public ToolboxItem()
        {
            // Not neccessary for every type, but there's no harm in initializing the type directly.
            DataTemplate dataTemplate = this.ContentTemplate;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Recorded on the tunnelling pass so the start point is kept even if a child handles
            // the press.
            dragStartPoint = e.GetPosition(this);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Releasing the left button cancels any pending drag.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                this.dragStartPoint = null;
            }

            if (this.dragStartPoint.HasValue)
            {
                var diff = e.GetPosition(this);
                // A drag starts only after the pointer moves the system minimum drag distance on
                // either axis, so a plain click never starts one.
                if (SystemParameters.MinimumHorizontalDragDistance <= Math.Abs(diff.X - this.dragStartPoint.Value.X) ||
                    SystemParameters.MinimumVerticalDragDistance <= Math.Abs(diff.Y - this.dragStartPoint.Value.Y))
                {
                    // Invoke the DoDragDrop method and provide the data to transfer, 
                    // as well as the type of DragDropEffects if supported by the drop target.
                    string xaml = XamlWriter.Save(this.DataContext);
                    DragObject dragData = new DragObject();
                    // The data context travels as XAML text, so the drop target can rebuild its
                    // own copy.
                    dragData.Xaml = xaml;
                    if (dragData != null)
                    {
                        // Blocks until the drop ends; only Copy is offered, so the toolbox keeps
                        // its item.
                        DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy);
                    }
                }

                // Only set while a press is tracked.
                e.Handled = true;
            }
        }
    }
}
