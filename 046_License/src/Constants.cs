/*
 * Holds one fixed GUID, exposed as a read-only static field.
 */
using System;

namespace License
{
    public static class Constants
    {
        public static readonly Guid LicenseCommandGuid = new Guid("{c3401edb-5a7a-4917-a557-d6c9db2fee51}");
    }
}
