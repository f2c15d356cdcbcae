/*
 * Holds one item placed on a diagram (title, position, size, rotation, z-order, opacity, border,
 * an optional bitmap and its owning macro id) in a form that can be stored, duplicated and bound
 * to a UI. Most setters store the value and then raise PropertyChanged through OnPropertyChanged,
 * which swallows any handler exception so a setter never fails because of a listener. The picture
 * lives as a Bitmap in BitmapImage and is exposed as bytes through Image for storage, and Dispose
 * releases that bitmap. An item can be built empty or copied from an IDiagramItemProxy, and
 * IsValid decides whether it applies to a given macro and soft menu.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using EvreZo.Common.SoftParameters;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// This class represent a DiagramItem (for a stave made from a list of items)
    /// Name == Title displayed in diagram
    /// </summary>
    [TypeGuid("{7A04434E-99A4-4447-AA61-AABC98741DF2}")]
    [StorageVersion("3.5.6.0")]
    public class DiagramItem : GenericObject2, IDiagramItem1, IDiagramItem, IHasMacroId, INotifyPropertyChanged, IDisposable, IDiagramToolBoxItem
    {
        #region Fields
        /// <summary>
        /// Fallback width returned by Width while the stored width is still NaN.
        /// </summary>
        private double defaultWidth = 160;
        /// <summary>
        /// NaN marks the width and height as unset; only Width substitutes a default, Height
        /// returns NaN as is.
        /// </summary>
        private double width = double.NaN;
        private double height = double.NaN;
        private Guid guid;
        private string name;
        private double x;
        private double y;
        private double rotationAngle;
        private int zindex;
        private Bitmap bitmapImage;
        private double opacity = 1;
        private bool hasBorder = true;
        private bool isSelected;

        /// <summary>
        /// Starts as a non-null validity object with its mask check enabled, and the property
        /// setter refuses null, so SoftMenuValidity stays non-null from construction on.
        /// </summary>
        private ISoftMenuValidity softMenuValidity = new SoftMenuValidity
        {
            EnableValidityMask = true
        };
        #endregion
        #region Properties

        [DefaultSerialization("Index")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public Int32 Index { get; set; }

        [DefaultSerialization("MacroId")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public Int32 MacroId { get; set; }

        [DefaultSerialization("SoftMenuValidity")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.5.1.0")]
        [XmlIgnore]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public ISoftMenuValidity SoftMenuValidity
        {
            get { return softMenuValidity; }
            set
            {

                // A null assignment is ignored: the previous validity object is kept and no change
                // is notified.
                if (value != null)
                {
                    softMenuValidity = value;
                    OnPropertyChanged("SoftMenuValidity");
                }
            }
        }

        [DefaultSerialization("ToolBoxItemGuid")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public Guid ToolBoxItemGuid { get; set; }

        [DefaultSerialization("Opacity")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.6.0")]
        public double Opacity
        {
            get { return opacity; }
            set
            {
                opacity = value;
                OnPropertyChanged("Opacity");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification and no link to X and Y; the proxy
        /// constructor copies the proxy's position into X and Y, not into this property.
        /// </summary>
        public System.Windows.Point Position { get; set; }

        [DefaultSerialization("RotationAngle")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.6.0")]
        public double RotationAngle
        {
            get { return rotationAngle; }
            set
            {
                rotationAngle = value;
                OnPropertyChanged("RotationAngle");
            }
        }

        public SerializableDictionary<SoftMenuType, UInt16> ValidityMaskDictionary { get; set; }

        #region xml content

        [DefaultSerialization("guid")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public Guid Guid
        {
            get { return guid; }
            set
            {
                guid = value;
                OnPropertyChanged("Guid");
            }
        }

        [DefaultSerialization("Width")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public double Width
        {
            get
            {
                // Example: unset width gives 160; after Width = 200 it gives 200; assigning NaN
                // again brings back 160.
                if (Double.IsNaN(width)) return defaultWidth;
                else
                    return width;
            }
            set
            {
                width = value;
                OnPropertyChanged("Width");
            }
        }

        [DefaultSerialization("Height")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public double Height
        {
            // No fallback here, so an unset height reads as NaN.
            get { return height; }
            set
            {
                height = value;
                OnPropertyChanged("Height");
            }
        }

        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [DefaultSerialization("X")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public double X
        {
            get { return x; }
            set
            {
                x = value;
                OnPropertyChanged("X");
            }
        }

        [DefaultSerialization("Y")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public double Y
        {
            get { return y; }
            set
            {
                y = value;
                OnPropertyChanged("Y");
            }
        }

        [DefaultSerialization("ZIndex")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public int ZIndex
        {
            get { return zindex; }
            set
            {
                zindex = value;
                OnPropertyChanged("ZIndex");
            }
        }

        [DefaultSerialization("HasBorder")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        public bool HasBorder
        {
            get { return hasBorder; }
            set
            {
                hasBorder = value;
                OnPropertyChanged("HasBorder");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Bitmap BitmapImage
        {
            get { return bitmapImage; }
            set
            {
                bitmapImage = value;

                // Image is computed from the same bitmap, so listeners of both property names are
                // told.
                OnPropertyChanged("BitmapImage");
                OnPropertyChanged("Image");
            }
        }

        [DefaultSerialization("Image")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        [StorageVersion("3.5.1.0")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public byte[] Image
        {
            get
            {
                // Each read converts the current bitmap to a new byte array with the type
                // converter of the bitmap's runtime type; no bitmap, or any failure during
                // conversion, yields null.
                try
                {
                    if (bitmapImage != null)
                    {
                        var converter = TypeDescriptor.GetConverter(bitmapImage.GetType());
                        return (byte[])converter.ConvertTo(bitmapImage, typeof(byte[]));
                    }
                    return null;
                }
                catch
                {
                    return null;
                }

            }
            set
            {
                try
                {
                    // Decodes the bytes as an image through a memory stream; null clears the
                    // bitmap. If decoding throws, the error is swallowed and the previous bitmap
                    // stays. This setter writes the field directly, so no PropertyChanged is
                    // raised, unlike the BitmapImage setter.
                    if (value != null)
                        bitmapImage = new Bitmap(new MemoryStream(value));
                    else
                        bitmapImage = null;
                }
                catch
                {

                }
            }
        }
        #endregion

        /// <summary>
        /// Layout values kept only at runtime: excluded from XML and raising no change
        /// notification.
        /// </summary>
        [XmlIgnore]
        public double MinHeight { get; set; }

        [XmlIgnore]
        public double MinWidth { get; set; }

        [XmlIgnore]
        public double ActualHeight { get; set; }

        [XmlIgnore]
        public double ActualWidth { get; set; }

        [XmlIgnore]
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }

        }

        #endregion


        /// <summary>
        /// Defers to the soft menu validity object, which covers both the menu type and the macro
        /// id; the plain MacroId comparison is used only when that object is null.
        /// </summary>
        public bool IsValid(SoftMenuType softMenuType, int applicationMacroId)
        {
            if (SoftMenuValidity != null)
            {
                return SoftMenuValidity.IsValid(softMenuType, applicationMacroId);
            }
            return MacroId == applicationMacroId;
        }

        /// <summary>
        /// Checks only the owning macro id and ignores any soft menu validity.
        /// </summary>
        public bool IsValid(int applicationMacroId)
        {
            return MacroId == applicationMacroId;
        }
        public ToolBoxItemType ToolBoxItemType { get; set; }

        public DiagramItem()
        {

        }
        /// <summary>
        /// Copies the proxy field by field through the setters, so each assignment raises
        /// PropertyChanged. A proxy width of NaN still reads as the 160 default through Width, and
        /// only picture proxies bring image bytes, which go through the Image setter for decoding.
        /// </summary>
        public DiagramItem(IDiagramItemProxy d)
        {
            this.Name = d.Name;
            this.Guid = d.Guid;
            this.X = d.Position.X;
            this.Y = d.Position.Y;
            this.ToolBoxItemGuid = d.ToolBoxItemGuid;
            this.Height = d.Height;
            this.Width = d.Width;
            this.MacroId = d.MacroId;
            this.ZIndex = d.ZIndex;

            if (d is IPictureDiagramItemProxy)
            {
                this.Image = ((IPictureDiagramItemProxy)d).Image;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the delegate to a local means a listener that unsubscribes between the null
        /// check and the call cannot cause a null invocation; any exception thrown by a handler is
        /// swallowed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            try
            {
                var handler = PropertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
            }
            catch
            {
                // Failed to notify
            }
        }
        /// <summary>
        /// Releases the bitmap, if any, through the private overload.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
        }
        private void Dispose(bool disposing)
        {
            if (bitmapImage != null)
            {
                bitmapImage.Dispose();
            }
         
        }
    }

}
