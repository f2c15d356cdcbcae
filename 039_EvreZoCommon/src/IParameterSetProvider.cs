using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Common
{
    /// <summary>
    /// Interface to the main functions of the components.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterSetProvider
    {
        /// <summary>
        /// Gets the "device object" associated with this instance of the plugin.
        /// </summary>
        /// <param name="toModify">True if the device object is returned in modifiable mode.</param>
        /// <returns>The <see cref="IDeviceObject" /> object for this instance of the plugin.</returns>
        IDeviceObject GetDevice(bool toModify);

        /// <summary>
        /// Gets the <see cref="IParameterSet" /> object for this instance of the plugin.
        /// </summary>
        /// <remarks>
        /// This function should be obsolete as the "device object" contains the parameter set as a sub-object.
        /// Sometimes, it is useful to have direct access to this "service" object.
        /// </remarks>
        /// <param name="toModify">True if the parameter set is returned in modifiable mode.</param>
        /// <returns>The <see cref="IParameterSet" /> object for this instance of the plugin.</returns>
        IParameterSet GetParameterSet(bool toModify);

        /// <summary>
        /// Gets the collection of all data elements in the device.
        /// </summary>
        /// <returns>An <see cref="ObservableCollection{T}" /> of <see cref="IDataElementNode" />.</returns>
        ObservableCollection<IDataElementNode> GetDataElements();

        /// <summary>
        /// Gets a specific data element from the device using the parameter tag value.
        /// </summary>
        /// <param name="id">The parameter tag value.</param>
        /// <returns>A new instance of an <see cref="IDataElementNode" />.</returns>
        IDataElementNode GetDataElement(long id);

        /// <summary>
        /// Gets the <see cref="IMetaObject" /> to modify.
        /// </summary>
        /// <returns>The <see cref="IMetaObject" />.</returns>
        IMetaObject GetDeviceObjectToModify();

        /// <summary>
        /// Gets or sets a value indicating whether this instance is device online.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is device online; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// Indicates if the device is marked as being online, not necessarily that
        /// it has been detected as being online primarily because the correct drive
        /// type has not been detected on the network.
        /// </remarks>
        bool IsDeviceOnline
        {
            // Write-only: there is no getter, so callers can mark the device as online but cannot
            // read that mark back through this interface.
            set;
        }

        /// <summary>
        /// Sets the device.
        /// </summary>
        /// <param name="device">The device.</param>
        void SetDevice(IDeviceObject device);

        /// <summary>
        /// Call after deserialisation to allow any overlaid parameters to be added to both parameter sets.
        /// </summary>
        /// <param name="overlayParameters">The overlay parameters class.</param>
        
        [System.Obsolete]  
        void DoOverlayParameters(IOverlayParameters overlayParameters);
        /// <summary>
        /// Gets or sets the device editor frame used.
        /// </summary>
        /// <value>
        /// The <see cref="IDeviceEditorFrame" />.
        /// </value>
        IDeviceEditorFrame DeviceEditorFrame
        {
            // Settable as well as readable, so the frame may be replaced after the provider is
            // created, and code that cached an earlier frame can be left holding an old one.
            get;
            set;
        }

        /// <summary>
        /// Gets the application section.
        /// </summary>
        /// <value>The <see cref="IParameterSection3" />.</value>
        IParameterSection3 ApplicationSection
        {
            // Get-only: the application section comes from the implementation and cannot be
            // swapped through this interface. New members are added in derived interfaces such as
            // IParameterSetProvider1, never here, so code holding this base type must cast to
            // reach the defaults and change managers.
            get;
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>True if the changes are to be committed to the device object.</returns>
        bool Save();
    }
}
