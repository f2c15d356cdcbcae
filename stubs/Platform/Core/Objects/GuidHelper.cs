// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class GuidHelper
    {
        public static IUUIDVersion UUIDVersion { get; set; }

        public static Guid CreateNameBasedGuid(object namespaceGuid, object objectGuid, string structName, object nameBasedSha1)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// A name-based guid (SHA-1, version 5) of the name within the namespace guid and the object
        /// guid: the same three give the same guid.
        /// </summary>
        public static Guid CreateNameBasedGuid(Guid namespaceGuid, Guid objectGuid, string stName)
        {
            byte[] name = System.Text.Encoding.UTF8.GetBytes(stName ?? string.Empty);
            byte[] data = new byte[32 + name.Length];
            NetworkOrder(namespaceGuid.ToByteArray()).CopyTo(data, 0);
            NetworkOrder(objectGuid.ToByteArray()).CopyTo(data, 16);
            name.CopyTo(data, 32);
            byte[] hash;
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
                hash = sha1.ComputeHash(data);
            byte[] guid = new byte[16];
            Array.Copy(hash, guid, 16);
            guid[6] = (byte)((guid[6] & 0x0F) | 0x50);
            guid[8] = (byte)((guid[8] & 0x3F) | 0x80);
            return new Guid(NetworkOrder(guid));
        }

        /// <summary>Swaps the first three fields between the byte order of Guid and network order.</summary>
        static byte[] NetworkOrder(byte[] bytes)
        {
            Array.Reverse(bytes, 0, 4);
            Array.Reverse(bytes, 4, 2);
            Array.Reverse(bytes, 6, 2);
            return bytes;
        }
    }
}
