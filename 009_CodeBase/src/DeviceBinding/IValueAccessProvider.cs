/*
 * Contracts for converting values to and from a device editor's stored text for a
 * ParameterReference. The Default*AccessProvider classes and MaskedAccessProviderAttribute
 * implement the base interface; IValueAccessProviderEx adds SetObjectValue, which takes a target
 * object.
 */
namespace CodeBase.DeviceBinding
{
    public interface IValueAccessProvider
    {
        string FormatValue(object value);
        string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value);
        object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef);
        void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value);
    }

    public interface IValueAccessProviderEx : IValueAccessProvider
    {
        void SetObjectValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object toObject);
    }
}
