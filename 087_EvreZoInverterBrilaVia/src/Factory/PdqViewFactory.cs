/*
 * Offers the PDQ wizard to a host through two factory interfaces. IViewFactory.Create wraps the
 * wizard user control from Pdq.CreateWizardUC in a WpfUCWrapper and then a WpfFormWrapper, and
 * IWpfViewFactory.Create returns the user control directly. The name, description and icons come
 * from shared localised strings and resources. The WPF icon properties turn the same GDI+ icons
 * into ImageSource objects on each read.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Interop;



using PELTELOR.ElreVia.Core.Views;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;

using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.View;
using EvreZo.Inverter.BrilaVia.Model;


namespace EvreZo.Inverter.BrilaVia.Factory
{
    [TypeGuid("{EB10C7B5-A603-4137-A20E-0CBDD053DAF3}")]
    public sealed class PdqViewFactory : IViewFactory,IWpfViewFactory
    {
        /// <summary>
        /// Holds the wrapper from the most recent IViewFactory.Create call; each call replaces it.
        /// </summary>
        private WpfFormWrapper formWrapper;

        IView IViewFactory.Create()
        {
            // The wizard control is wrapped with the small icon, the localised wizard name and a
            // fixed identifier string.
            var wpfUcWrapper = new WpfUCWrapper(Pdq.CreateWizardUC(true), this.SmallIcon, Seldelio.Common.Localisation.Strings.WizardName, "pdqUCWrapper");
            formWrapper = new WpfFormWrapper(wpfUcWrapper);

            return formWrapper;
        }

        IWpfView IWpfViewFactory.Create()
        {
            // Because of the as cast, this returns null instead of throwing when the created
            // control does not implement IWpfView.
            return Pdq.CreateWizardUC(true) as IWpfView;
        }

        public String Description
        {
            get
            {
                return Seldelio.Common.Localisation.Strings.WizardDescription;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return Seldelio.Common.Properties.Resources.PC_Black;
            }
        }

        public String Name
        {
            get
            {
                return Seldelio.Common.Localisation.Strings.WizardName;
            }
        }


        public Icon SmallIcon
        {
            get
            {
                return Seldelio.Common.Properties.Resources.PC_Black16;
            }
        }

        ImageSource IWpfViewFactory.SmallIcon
        {
            get
            {
                // Each read builds a new WPF image from the GDI+ icon handle; the handle is
                // taken from the resource on every call.
                ImageSource imageSource =
                      Imaging.CreateBitmapSourceFromHIcon(
                      Seldelio.Common.Properties.Resources.PC_Black16.Handle,
                      Int32Rect.Empty,
                      System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                return imageSource;
            }
        }

        ImageSource IWpfViewFactory.LargeIcon
        {
            get
            {
                // Same conversion as the small icon but with the large icon's handle;
                // Int32Rect.Empty takes the whole icon image.
                ImageSource imageSource =
                      Imaging.CreateBitmapSourceFromHIcon(
                      Seldelio.Common.Properties.Resources.PC_Black.Handle,
                      Int32Rect.Empty,
                      System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                return imageSource;
            }
        }
    }
}
