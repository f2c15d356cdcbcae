// Stand-in for the platform's device object: a reference into a device's string table, its
// namespace and identifier with the default text.
namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceStringRef : IStringRef
    {
        public DeviceStringRef(string stNamespace, string stIdentifier, string stDefault)
        {
            Namespace = stNamespace ?? string.Empty;
            Identifier = stIdentifier ?? string.Empty;
            Default = stDefault ?? string.Empty;
        }

        public string Namespace { get; private set; }

        public string Identifier { get; private set; }

        public string Default { get; private set; }

        /// <summary>
        /// The text a reference stands for: its default, else its identifier.
        /// </summary>
        public static string TextOf(IStringRef strRef)
        {
            var reference = strRef as DeviceStringRef;
            if (reference == null)
                return strRef == null ? string.Empty : strRef.ToString();
            return string.IsNullOrEmpty(reference.Default) ? reference.Identifier : reference.Default;
        }

        public override string ToString()
        {
            return TextOf(this);
        }
    }
}
