/*
 * Draws a function-block diagram for the signature held by an FBHelpViewModel. The diagram is a
 * filled box with the block name centred at the top, input and in-out pins on the left and output
 * pins on the right, each labelled with its name and type. Loaded and DataContextChanged subscribe
 * to the view model's FbGraphicChanged event, and that event invalidates the visual. OnRender then
 * calls temp, which measures every label, sizes the box and draws it. Unloaded unsubscribes and
 * clears the flag, so a later Loaded subscribes again instead of doubling the handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using EvreZo.Inverter.BrilaVia.Model.DocumentationView;
using EvreZo.Inverter.BrilaVia.ViewModel;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Inverter.BrilaVia.View
{
    /// <summary>
    /// Interaction logic for FBGraphicalView.xaml
    /// </summary>
    public partial class FBGraphicalView : UserControl
    {
        private FBHelpViewModel fBHelpViewModel;
        /// <summary>
        /// Fill colour for the block body.
        /// </summary>
        private Color COOL_COLOR = Color.FromArgb(255, 226, 234, 247);
        /// <summary>
        /// Set once the FbGraphicChanged handler is attached, so that Loaded and DataContextChanged
        /// never attach it twice.
        /// </summary>
        private bool initialised = false;
        Typeface tf = new Typeface("Tahoma");
        SolidColorBrush foreground = Brushes.Black;

        /// <summary>
        /// This TextBlock is never shown; its font family, style, weight, stretch and the size of
        /// 11 set in the constructor supply every FormattedText drawn here.
        /// </summary>
        private TextBlock tb = new TextBlock();
        public FBGraphicalView()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(FBGraphicalView_Unloaded);
            this.Loaded +=new RoutedEventHandler(FBGraphicalView_Loaded);
            tb.FontSize = 11;
        }


        void FBGraphicalView_Loaded(object sender, RoutedEventArgs e)
        {
            // Both operands are always evaluated here, and subscription happens only while no
            // handler is attached.
            if (DataContext != null & !initialised)
            {
                // The code after the cast expects DataContext to be an FBHelpViewModel; for any
                // other type the as cast yields null.
                fBHelpViewModel = DataContext as FBHelpViewModel;
                fBHelpViewModel.FbGraphicChanged += fBHelpViewModel_fbGraphicChanged;
                initialised = true;
                // Forces a first render now that the view model is known, because OnRender draws
                // nothing while fBHelpViewModel is null.
                InvalidateVisual();
            }
        }
        private void FBGraphicalView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Does nothing if no view model was attached, so the control can be unloaded before it
            // was ever initialised.
            if (fBHelpViewModel != null)
            {
                fBHelpViewModel.FbGraphicChanged -= fBHelpViewModel_fbGraphicChanged;
                // Resetting the flag lets the next Loaded or DataContextChanged subscribe again.
                initialised = false;
                fBHelpViewModel = null;
            }
        }
        /// <summary>
        /// Same subscription as on Loaded but without InvalidateVisual, so drawing waits for the
        /// next FbGraphicChanged or layout pass.
        /// </summary>
        private void UserControl1_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null & !initialised)
            {
                fBHelpViewModel = DataContext as FBHelpViewModel;
                fBHelpViewModel.FbGraphicChanged += fBHelpViewModel_fbGraphicChanged;
                initialised = true;
            }
        }

        void fBHelpViewModel_fbGraphicChanged(object sender, EventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // Without a subscribed view model only the base rendering happens.
            if (DataContext != null && fBHelpViewModel != null)
            {
                temp(dc);
            }
           
        }

        private void temp(DrawingContext dc)
        {
             // A missing signature, or one hidden for GUIHidingFlags.All, leaves the control
             // blank.
             if (fBHelpViewModel.PouSignature != null && !VisibilityUtil.IsHiddenSignature(fBHelpViewModel.PouSignature, GUIHidingFlags.All))
                {
                    int leftWidth = 0;
                    int rightWidth = 0;
                    int middleWidth = 0;
                    // Both 36 values act as minimums: headerHigt is added to the doubled side
                    // width, and footerHigt is the least body height.
                    int headerHigt = 36;
                    int footerHigt = 36;
                    int rowHeight = 0;
                    int width = 0;
                    int height = 0;

                    IList<VariableInfo> inputs;
                    IList<VariableInfo> outputs;
                    IList<VariableInfo> inOutput;
                    IList<VariableInfo> all;
                    // The four lists are filtered in place right after this call, so hidden
                    // variables count neither in the sizing nor in the drawing.
                    Model.DocumentationView.Common.GetAllVariables(fBHelpViewModel.PouSignature, out inputs, out outputs, out inOutput, out all);
                    RemoveHiddenVariables(inputs);
                    RemoveHiddenVariables(outputs);
                    RemoveHiddenVariables(inOutput);
                    RemoveHiddenVariables(all);
                    // left part
                    foreach (VariableInfo varInfo in inputs)
                    {
                        // Each label is measured as "name: type", which is wider than the name
                        // alone drawn later, leaving room for the type text.
                        string content = string.Format("{0}: {1}",
                               varInfo.Variable.OrgName,
                               varInfo.Variable.Type.ToString());
                        FormattedText txt = new FormattedText(content,
                           CultureInfo.CurrentUICulture,
                           FlowDirection.LeftToRight,
                           new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                           tb.FontSize, foreground);

                        leftWidth = Math.Max(leftWidth, (int)txt.MinWidth);
                        rowHeight = Math.Max(rowHeight, (int)txt.Height);
                    }
                    // right part
                    foreach (VariableInfo varInfo in outputs)
                    {
                        string content = string.Format("{0}: {1}",
                                varInfo.Variable.OrgName,
                                varInfo.Variable.Type.ToString());
                        FormattedText txt = new FormattedText(content,
                            CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                            tb.FontSize, foreground);
                        leftWidth = Math.Max(leftWidth, (int)txt.Width + 16);
                        rowHeight = Math.Max(rowHeight, (int)txt.Height);
                    }
                    // middle part
                    foreach (VariableInfo varInfo in inOutput)
                    {
                        string content = string.Format("{0}: {1}",
                               varInfo.Variable.OrgName,
                               varInfo.Variable.Type.ToString());
                        FormattedText txt = new FormattedText(content,
                            CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                            tb.FontSize, foreground);
                        rightWidth = Math.Max(rightWidth, (int)txt.Width);
                        rowHeight = Math.Max(rowHeight, (int)txt.Height);
                    }
                    // fb name to fill out header
                    FormattedText fbName = new FormattedText(fBHelpViewModel.PouSignature.OrgName,
                        CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                        tb.FontSize, foreground);

                    //fbname header and footer
                    middleWidth = (int)fbName.Width;
                    // Row height also covers the name's height. The width that follows is the
                    // larger of the name width and twice the wider side plus 36; for example, a
                    // left width of 80, a right width of 60 and a name width of 50 give max(50,
                    // 2*80+36) = 196.
                    rowHeight = Math.Max(rowHeight, (int)fbName.Height);
                    //calculate total height and width of function block
                    width = Math.Max(middleWidth, 2 * Math.Max(leftWidth, rightWidth) + headerHigt);
                    // Inputs and in-outs are counted together, and the larger of that sum and the
                    // output count sets the number of rows. The body is at least 36 high, and one
                    // row is added for the header. Example: 3 inputs, 2 outputs, 1 in-out and
                    // rowHeight 15 give max(36, 4*15)+15 = 75.
                    height = Math.Max(footerHigt, Math.Max((inputs.Count + inOutput.Count), outputs.Count) * rowHeight) + rowHeight;

                    // The box is centred horizontally in the control and placed 10 px from the
                    // top; an ActualWidth of 400 with a width of 196 puts its left edge at 102.
                    Rect rc = new Rect(new System.Windows.Point((ActualWidth - width) / 2, 10), new Size(width, height));
                    Color color = COOL_COLOR;
                    SolidColorBrush scb = new SolidColorBrush(color);
                    // The border is drawn one pixel outside the box on every side; a corner radius
                    // of 0 makes it a plain rectangle.
                    dc.DrawRoundedRectangle(scb, new Pen(Brushes.Black, 1), new Rect(rc.X - 1, rc.Y - 1, rc.Width + 2, rc.Height + 2), 0, 0);
                    // Create the shadow for the control
                    DropShadowEffect myDropShadowEffect = new DropShadowEffect();

                    myDropShadowEffect = new DropShadowEffect();
                    myDropShadowEffect.Color = Colors.Gray;

                    myDropShadowEffect.Direction = -45;
                    // The shadow is applied to the whole control as an effect rather than drawn
                    // into the DrawingContext.
                    Effect = myDropShadowEffect;

                    // draw header
                    fbName = new FormattedText(fBHelpViewModel.PouSignature.OrgName,
                        CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                        tb.FontSize, foreground);
                    fbName.TextAlignment = TextAlignment.Center;
                    // With centred alignment the x coordinate is the midpoint of the text, so the
                    // name sits centred on the box's top row.
                    dc.DrawText(fbName, new System.Windows.Point((float)(rc.X + rc.Width / 2), (float)rc.Y));

                    // draw input lines if any
                    int y = (int)rc.Top + rowHeight;
                    // Rows are laid out in the order of all, filtered by flag, and start one
                    // rowHeight below the box top, under the header.
                    foreach (VariableInfo varInfo in all)
                    {
                        // Inputs and in-outs share the left column, matching the height
                        // calculation that adds their counts.
                        if (varInfo.Variable.GetFlag(VarFlag.Input) || varInfo.Variable.GetFlag(VarFlag.InOut))
                        {

                            FormattedText name = new FormattedText(varInfo.Variable.OrgName,
                                CultureInfo.CurrentUICulture,
                                FlowDirection.LeftToRight,
                                new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                                tb.FontSize, foreground);
                            name.TextAlignment = TextAlignment.Left;
                            // The type text starts 4 px after the end of the name.
                            int textSpace = (int)name.Width + 4;
                            dc.DrawText(name, new System.Windows.Point((float)rc.X, (float)y));

                            FormattedText type = new FormattedText(varInfo.Variable.Type.ToString(),
                                CultureInfo.CurrentUICulture,
                                FlowDirection.LeftToRight,
                                new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                                tb.FontSize, Brushes.DarkGray);
                            type.TextAlignment = TextAlignment.Left;
                            dc.DrawText(type, new System.Windows.Point((float)(rc.X + textSpace), (float)y));

                            // The pin is a horizontal stub rowHeight long, ending at the box edge,
                            // at mid-row; with rowHeight 15 and y 25 it lies at y 32, because 15/2
                            // is 7 in integer division.
                            dc.DrawLine(new Pen(Brushes.Black, 1), new System.Windows.Point(rc.X - rowHeight, y + rowHeight / 2), new System.Windows.Point(rc.X, y + rowHeight / 2));
                            y += rowHeight;
                        }
                    }
                    // draw output lines if any
                    y = (int)rc.Top + rowHeight;
                    // Output rows restart at the same top offset, so outputs line up with the
                    // left-hand rows.
                    foreach (VariableInfo varInfo in all)
                    {
                        if (varInfo.Variable.GetFlag(VarFlag.Output))
                        {
                            FormattedText name = new FormattedText(varInfo.Variable.OrgName,
                                CultureInfo.CurrentUICulture,
                                FlowDirection.LeftToRight,
                                new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                                tb.FontSize, foreground);
                            name.TextAlignment = TextAlignment.Right;
                            int textSpace = (int)name.Width + 4;
                            // Right alignment makes rc.Right the end of the name, so the name hugs
                            // the right edge.
                            dc.DrawText(name, new System.Windows.Point((float)rc.Right, (float)y));

                            FormattedText type = new FormattedText(varInfo.Variable.Type.ToString(),
                               CultureInfo.CurrentUICulture,
                               FlowDirection.LeftToRight,
                               new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
                               tb.FontSize, Brushes.DarkGray);
                            type.TextAlignment = TextAlignment.Right;
                            // The type is right-aligned to end 4 px before the start of the name,
                            // mirroring the left column.
                            dc.DrawText(type, new System.Windows.Point((float)(rc.Right - textSpace), (float)y));

                            // The output pin extends rowHeight outward from the right edge.
                            dc.DrawLine(new Pen(Brushes.Black, 1), new System.Windows.Point(rc.Right, y + rowHeight / 2), new System.Windows.Point(rc.Right + rowHeight, y + rowHeight / 2));
                            y += rowHeight;
                        }
                    }
                }
        }

        private void RemoveHiddenVariables(IList<VariableInfo> list)
        {
            // Walks backwards so that RemoveAt only shifts indices that have already been checked.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (VisibilityUtil.IsHiddenVariable(list[i].Variable, GUIHidingFlags.All))
                {
                    list.RemoveAt(i);
                }
            }
        }
    }
}
