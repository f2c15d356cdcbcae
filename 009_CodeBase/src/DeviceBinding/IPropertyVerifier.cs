/*
 * Verifier contract that receives a reflected PropertyInfo through SetPropertyInfo.
 */
using System.Reflection;

namespace CodeBase.DeviceBinding
{
    public interface IPropertyVerifier : IDeviceVerifier
    {
        void SetPropertyInfo(PropertyInfo propertyInfo);
    }
}
