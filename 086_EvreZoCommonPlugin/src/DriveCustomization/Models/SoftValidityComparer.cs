using System;
using System.Collections.Generic;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// Two validities are equal when both ElreviaFunctionName values match ignoring case; a null
    /// validity or null name never equals anything, not even itself.
    /// </summary>
    public class SoftValidityComparer : IEqualityComparer<ISoftValidity>
    {
        public bool Equals(ISoftValidity x, ISoftValidity y)
        {
            if (x != null && y != null)
            {
                if (x.ElreviaFunctionName != null &&  y.ElreviaFunctionName != null)
                {
                    if (x.ElreviaFunctionName.ToLowerInvariant() == y.ElreviaFunctionName.ToLowerInvariant())
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hashes the lower-cased name so that validities Equals treats as equal land in the same
        /// bucket.
        /// </summary>
        public int GetHashCode(ISoftValidity obj)
        {
            if (obj != null && obj.ElreviaFunctionName != null)
                return obj.ElreviaFunctionName.ToLowerInvariant().GetHashCode();

            return 0;
        }
    }
}
