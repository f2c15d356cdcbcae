/*
 * Adds a FixedLeftTabTemplate dependency property to the WPF tab control. The first time that
 * property gets a value on an instance, its change callback wraps the new template in a
 * ContentControl kept by the control. The initialized flag makes this happen only once per
 * instance, so later values of the property are not applied to that ContentControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvreZo.Inverter.BrilaVia.CustomControls
{
    public class CustomTabControl : TabControl
    {
        private ContentControl contentControl;
        public DataTemplate FixedLeftTabTemplate
        {
            get { return (DataTemplate)GetValue(FixedLeftTabTemplateProperty); }
            set { SetValue(FixedLeftTabTemplateProperty, value); }
        }

        public static readonly DependencyProperty FixedLeftTabTemplateProperty = DependencyProperty.RegisterAttached("FixedLeftTabTemplate", typeof(DataTemplate), typeof(CustomTabControl), new UIPropertyMetadata(null, OnPopupTemplateSet));

        private bool initialized = false;

        public CustomTabControl()
            : base()
        {
            // Makes WPF look up the default style keyed by this type instead of the base
            // TabControl's style.
            this.DefaultStyleKey = typeof(CustomTabControl);
        }

        private static void OnPopupTemplateSet(object sender, DependencyPropertyChangedEventArgs e)
        {
            CustomTabControl ctrl = sender as CustomTabControl;

            if (!ctrl.initialized)
            {
                ctrl.Initialize(e.NewValue as DataTemplate);
            }
        }

        private void Initialize(DataTemplate dataTemplate)
        {
            try
            {
                this.contentControl = new ContentControl();
                this.contentControl.ContentTemplate = dataTemplate;
                this.initialized = true;
            }
            catch
            {
            }
        }
    }
}
