/*
 * Shows a report's header and body in two rich text boxes and keeps them in step with the view
 * model through its property change events. The view model is picked up on the first Loaded,
 * subscribed there and unsubscribed on Unloaded. Expander toggles record which list groups are
 * open, by group name. When a filter flag changes, the visual tree of the grouped list is searched
 * so that those groups are expanded again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.ComponentModel;
using System.Linq;
using EvreZo.Inverter.BrilaVia.ViewModel;
using System;
using System.Collections.Generic;

namespace EvreZo.Inverter.BrilaVia.View.UserControls
{
    /// <summary>
    /// Interaction logic for ReportUC.xaml
    /// </summary>
    public partial class ReportUC : UserControl
    {
        /// <summary>
        /// Taken from DataContext only on the first Loaded; later loads keep this instance even if
        /// DataContext has changed.
        /// </summary>
        ReportViewModel vm = null;
        /// <summary>
        /// Names of the groups that are currently expanded, stored as text, with no duplicates.
        /// </summary>
        List<string> openExpanders = new List<string>();

        public ReportUC()
        {
            InitializeComponent();
            this.Loaded += DriveReportCW_Loaded;
            this.Unloaded += DriveReportCW_Unloaded;
        }

        void DriveReportCW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (vm == null)
            {
                vm = this.DataContext as ReportViewModel;

                // Runs once per control because of the null check above, so the fourth column is
                // removed at most once.
                if (!vm.DriveValuesUploadedOk)
                {
                    ((GridView)listViewParameters.View).Columns.RemoveAt(3);
                }
            }
            // Removing before adding means a repeated Loaded still leaves exactly one
            // subscription.
            vm.PropertyChanged -= vm_PropertyChanged;
            vm.PropertyChanged += vm_PropertyChanged;

            headerRtb.Document = vm.Header;
            richTextReport.Document = vm.DocumentBody;
        }

        void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DocumentBody")
            {
                richTextReport.Document = vm.DocumentBody;
            }

            if (e.PropertyName == "Header")
            {
                headerRtb.Document = vm.Header;
            }

            // A change to these flags leaves the rebuilt groups collapsed, so every group whose
            // name was recorded is opened again here.
            if (e.PropertyName == "ShowHidden"
                || e.PropertyName == "ShowReserved"
                || e.PropertyName == "ShowDifferencesOnly"
                || e.PropertyName == "ShowReadOnly")
            {

                try
                {
                    // The first StackPanel under the ItemsPresenter holds the GroupItems as its
                    // children.
                    var p = (ItemsPresenter)GetDescendantByType(listViewParameters, typeof(ItemsPresenter));
                    var stPanel = (StackPanel)GetDescendantByType(p, typeof(StackPanel));
                    if (stPanel != null)
                    {
                        foreach (GroupItem group in stPanel.Children)
                        {
                            var groupContext = group.DataContext as CollectionViewGroup;
                            // This matches only when the group Name equals one of the stored
                            // strings.
                            if (openExpanders.Contains<object>(groupContext.Name))
                            {
                                var exp = (Expander)GetDescendantByType(group, typeof(Expander));
                                exp.IsExpanded = true;
                            }
                        }
                    }
                }
                catch { }
            }
        }


        void DriveReportCW_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (vm != null)
            {
                vm.PropertyChanged -= vm_PropertyChanged;
            }
        }

        /// <summary>
        /// Adds the group name when the expander opens and removes it when it closes.
        /// </summary>
        private void Expander_Changed(object sender, System.Windows.RoutedEventArgs e)
        {
            var expander = sender as Expander;
            var groupContext = expander.DataContext as CollectionViewGroup;

            if (expander.IsExpanded)
            {
                if(!openExpanders.Contains(groupContext.Name.ToString()))
                {
                    openExpanders.Add(groupContext.Name.ToString());
                }
            }
            else
            {
                if (openExpanders.Contains(groupContext.Name.ToString()))
                {
                    openExpanders.Remove(groupContext.Name.ToString());
                }
            }
        }

        /// <summary>
        /// Searches depth first and returns the first element whose exact type matches, so
        /// subclasses are not matched. It returns null when nothing matches.
        /// </summary>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            // Applying the template first creates the templated children, so they can be counted
            // and searched.
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }
            return foundElement;
        }
    }
}
