// Stand-in for the platform's tag ids of encrypted services: the tag of an encryption error reply.
namespace PELTELOR.ElreVia.Utilities
{
    public static class ServiceTagsEncryption
    {
        public const ushort ENCRYPTION_ERROR = 65406;
    }
}
