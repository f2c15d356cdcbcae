/*
 * Shows a clone-file report: two rich text boxes display the view model's header and body
 * documents above a grouped parameter list. Loaded takes the CloneFileVM from DataContext and
 * listens to its PropertyChanged, and Unloaded stops listening. Expander_Changed records which
 * groups the user has opened. When one of the four Show filter flags changes, the handler walks
 * the list view's visual tree and re-expands each recorded group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using System.Windows.Documents;
using EvreZo.Inverter.BrilaVia.ViewModel;

namespace EvreZo.Inverter.BrilaVia.View.UserControls
{
    /// <summary>
    /// Interaction logic for CloneFileUC.xaml
    /// </summary>
    public partial class CloneFileUC : UserControl
    {
        #region Private member variables

        /// <summary>
        /// Read from DataContext only on the first Loaded, so a DataContext assigned later is not
        /// picked up; it must be a CloneFileVM by then.
        /// </summary>
        CloneFileVM vm = null;
        /// <summary>
        /// Names of the groups whose expanders are open, held as strings without duplicates; the
        /// list outlives filter changes so the open state can be restored.
        /// </summary>
        private List<string> openExpanders = new List<string>();

        #endregion
        #region Constructors and finalizers
        public CloneFileUC()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(CloneFileUC_Loaded);
            this.Unloaded += new RoutedEventHandler(CloneFileUC_UnLoaded);
        }
        #endregion

        #region Event handlers

        private void CloneFileUC_Loaded(object sender, RoutedEventArgs e)
        {
            if (vm == null)
            {
                vm = this.DataContext as CloneFileVM;
            }
            // Subscribed on every Loaded, matching the removal on every Unloaded, so a control
            // that is loaded again keeps getting updates.
            vm.PropertyChanged -= vm_PropertyChanged;
            vm.PropertyChanged += vm_PropertyChanged;
            // The documents are set here as well as on change notices, so a control loaded after
            // the view model built them still shows the current ones.
            headerRtb.Document = vm.Header;
            richTextReport.Document = vm.DocumentBody;
        }

        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DocumentBody")
            {
                richTextReport.Document = vm.DocumentBody;
            }
            if (e.PropertyName == "Header")
            {
                headerRtb.Document = vm.Header;
            }

            if (e.PropertyName == "ShowHidden" || e.PropertyName == "ShowReserved" || e.PropertyName == "ShowDifferencesOnly" || e.PropertyName == "ShowReadOnly")
            {
                try
                {
                    // The path runs down the template from the list view to its ItemsPresenter,
                    // then to the first StackPanel under it, whose children are taken to be the
                    // group items.
                    ItemsPresenter viewItemsPresenter = (ItemsPresenter)GetDescendantByType(listViewParameters, typeof(ItemsPresenter));
                    StackPanel root = (StackPanel)GetDescendantByType(viewItemsPresenter, typeof(StackPanel));
                    if (root is StackPanel)
                    {
                        foreach (GroupItem item in root.Children)
                        {
                            CollectionViewGroup profile = item.DataContext as CollectionViewGroup;
                            if (openExpanders.Contains<object>(profile.Name))
                            {
                                Expander expander = (Expander)GetDescendantByType(item, typeof(Expander));
                                expander.IsExpanded = true;
                            }
                        }
                    }
                }
                catch { }
            }
        }

        private void CloneFileUC_UnLoaded(object sender, RoutedEventArgs e)
        {
            if (vm != null)
            {
                vm.PropertyChanged -= vm_PropertyChanged;
            }
        }

        private void Expander_Changed(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            CollectionViewGroup profile = expander.DataContext as CollectionViewGroup;
            if (expander.IsExpanded)
            {
                // A name is added only when absent, so repeated Expanded events for one group keep
                // a single entry.
                if (!openExpanders.Contains(profile.Name.ToString()))
                {
                    openExpanders.Add(profile.Name.ToString());
                }
            }
            else
            {
                if (openExpanders.Contains(profile.Name.ToString()))
                {
                    openExpanders.Remove(profile.Name.ToString());
                }
            }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Depth-first search that returns the first element, in visual-tree order, whose runtime
        /// type equals type exactly, so subclasses do not match. It returns null for a null element
        /// or when nothing matches.
        /// </summary>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;

            Visual foundElement = null;
            // Applying the template first builds a control's visual children, so an element can be
            // searched before it has been rendered.
            if (element is FrameworkElement) (element as FrameworkElement).ApplyTemplate();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }

            return foundElement;
        }

        #endregion
    }
}
