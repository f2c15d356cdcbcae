/*
 * Holds the shared pieces of the project comparison: the view identifier, status bitmaps built
 * once from embedded icon resources, a key string that pairs a left and a right object across two
 * projects, and small tests over the DiffState and AcceptState flag values. The Equal, Added,
 * Deleted and Replaced tests compare for an exact value, while the others mask against a flag
 * group and return true when any masked bit is set. The AcceptState setters return a new value
 * instead of changing their argument, so callers must store the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.ProjectCompare.Properties;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Common
    /// </summary>
    internal static class Common
    {
        //ProjectCompare View-ID
        internal static readonly Guid GUID_DIFFVIEWFACTORY = new Guid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}");

        // Procject Compare Icons:
        internal static readonly Icon EmptyIcon = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.Empty;
        /// <summary>
        /// Static field initializers run in textual order, so EmptyIcon must stay declared above
        /// Empty; moved below it, Empty would read a null field and the type initializer would
        /// fail.
        /// </summary>
        internal static readonly Bitmap Empty = Bitmap.FromHicon(EmptyIcon.Handle);

        /// <summary>
        /// Each status icon is converted to a Bitmap once, when the class is first used, and the
        /// same Bitmap instances are then shared by every caller.
        /// </summary>
        internal static readonly Bitmap AcceptedAccessRights = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.AcceptedAccessRights.Handle);
        internal static readonly Bitmap DifferentAccessRights = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.DifferentAccessRights.Handle);
        internal static readonly Bitmap AcceptedProperties = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.AcceptedProperties.Handle);
        internal static readonly Bitmap DifferentProperties = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.DifferentProperties.Handle);
        internal static readonly Bitmap AcceptedContents = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.AcceptedContents.Handle);
        internal static readonly Bitmap DifferentContent = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.DifferentContent.Handle);
        internal static readonly Bitmap AcceptedDeletion = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.AcceptedDeletion.Handle);
        internal static readonly Bitmap AcceptedAddition = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.AcceptedAddition.Handle);
        /// <summary>
        /// MarkedAsFailure takes the resource as it is, with no conversion from an icon handle,
        /// unlike the fields around it.
        /// </summary>
        internal static readonly Bitmap MarkedAsFailure = PELTELOR.ElreVia.ProjectCompare.Properties.Resources.MarkedAsFailure;
        internal static readonly Bitmap HasModifiedChildren = Bitmap.FromHicon(PELTELOR.ElreVia.ProjectCompare.Properties.Resources.Ico_Status_Modified_Children.Handle);

        /// <summary>
        /// Application dependent data (ProjectHandles, Guids of corresponding objects) to store in the cachedTable of the dll.
        /// </summary>
        internal static string GetInstanceDataString(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            // Example: handles 3 and 7 give "3-<left guid>|7-<right guid>", where each Guid uses
            // its default hyphenated 36-character form, so each half holds further hyphens after
            // the one that follows the handle.
            return String.Format("{0}-{1}|{2}-{3}", nLeftProjectHandle.ToString(), leftObjectGuid.ToString(), nRightProjectHandle.ToString(), rightObjectGuid.ToString());
        }


        /// <summary>
        /// IsEqual
        /// </summary>
        internal static bool IsEqual(DiffState diffState)
        {
            // Exact comparison: a value that has any further bit set alongside Equal does not
            // count as equal here.
            return diffState == DiffState.Equal;
        }

        /// <summary>
        /// IsAdded
        /// </summary>
        internal static bool IsAdded(DiffState diffState)
        {
            return diffState == DiffState.Added;
        }

        /// <summary>
        /// IsDeleted
        /// </summary>
        internal static bool IsDeleted(DiffState diffState)
        {
            return diffState == DiffState.Deleted;
        }

        /// <summary>
        /// IsReplaced
        /// </summary>
        internal static bool IsReplaced(DiffState diffState)
        {
            return diffState == DiffState.Replaced;
        }

        /// <summary>
        /// IsContentDifferent
        /// </summary>
        internal static bool IsContentDifferent(DiffState diffState)
        {
            // True whenever the DifferentContent bit is set, whatever other bits diffState also
            // carries.
            return (diffState & DiffState.DifferentContent) > 0;
        }

        /// <summary>
        /// IsContentOrNameDifferent
        /// </summary>
        internal static bool IsContentOrNameDifferent(DiffState diffState)
        {
            // The two checks together act like one mask of DifferentContent and DifferentName:
            // either bit alone is enough to return true.
            if ((diffState & DiffState.DifferentContent) > 0)
                return true;
            if ((diffState & DiffState.DifferentName) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// IsAccessRightsDifferent
        /// </summary>
        internal static bool IsAccessRightsDifferent(DiffState diffState)
        {
            return (diffState & DiffState.DifferentAccessRights) > 0;
        }

        /// <summary>
        /// IsPropertiesDifferent
        /// </summary>
        internal static bool IsPropertiesDifferent(DiffState diffState)
        {
            return (diffState & DiffState.DifferentProperties) > 0;
        }

        /// <summary>
        /// IsAnythingDifferent
        /// </summary>
        internal static bool IsAnythingDifferent(DiffState diffState)
        {
            // True when diffState shares at least one bit with DifferentInSomeProperties; if that
            // value combines several flags, any single one of them is enough.
            return (diffState & DiffState.DifferentInSomeProperties) > 0;
        }

        /// <summary>
        /// IsAnythingChanged
        /// </summary>
        internal static bool IsAnythingChanged(DiffState diffState)
        {
            // Same masking rule as above, applied to the DifferentOrReplaced group.
            return (diffState & DiffState.DifferentOrReplaced) > 0;
        }

        /// <summary>
        /// IsAnyPropertyDifferent
        /// </summary>
        internal static bool IsAnyPropertyDifferent(DiffState diffState)
        {
            // Same masking rule, applied to the DifferentOnlyInProperties group.
            return (diffState & DiffState.DifferentOnlyInProperties) > 0;
        }

        /// <summary>
        /// IsContentAccepted
        /// </summary>
        internal static bool IsContentAccepted(AcceptState acceptState)
        {
            // Accept tests work like the diff tests: true when the masked AcceptState bit is
            // present, regardless of other accepted bits.
            return (acceptState & AcceptState.AcceptedContent) > 0;
        }

        /// <summary>
        /// IsAccessRightsAccepted
        /// </summary>
        internal static bool IsAccessRightsAccepted(AcceptState acceptState)
        {
            return (acceptState & AcceptState.AcceptedAccessRights) > 0;
        }

        /// <summary>
        /// IsPropertiesAccepted
        /// </summary>
        internal static bool IsPropertiesAccepted(AcceptState acceptState)
        {
            return (acceptState & AcceptState.AcceptedProperties) > 0;
        }

        /// <summary>
        /// IsAnyPropertyAccepted
        /// </summary>
        internal static bool IsAnyPropertyAccepted(AcceptState acceptState)
        {
            // True when acceptState shares any bit with AcceptedInAnyProperty.
            return (acceptState & AcceptState.AcceptedInAnyProperty) > 0;
        }

        /// <summary>
        /// IsAnythingAccepted
        /// </summary>
        internal static bool IsAnythingAccepted(AcceptState acceptState)
        {
            // True when acceptState shares any bit with AcceptedInSomeState.
            return (acceptState & AcceptState.AcceptedInSomeState) > 0;
        }

        /// <summary>
        /// SetContentAccepted
        /// </summary>
        internal static AcceptState SetContentAccepted(AcceptState acceptState, bool bAccept)
        {
            // Setting ORs the flag in and clearing ANDs with its complement, so the other accept
            // bits are kept; repeating a call with the same bAccept gives the same value.
            if (bAccept)
                return acceptState | AcceptState.AcceptedContent;
            else
                return acceptState & ~AcceptState.AcceptedContent;
        }

        /// <summary>
        /// SetAccessRightsAccepted
        /// </summary>
        internal static AcceptState SetAccessRightsAccepted(AcceptState acceptState, bool bAccept)
        {
            // Same set-or-clear pattern, for the access-rights bit only.
            if (bAccept)
                return acceptState | AcceptState.AcceptedAccessRights;
            else
                return acceptState & ~AcceptState.AcceptedAccessRights;
        }

        /// <summary>
        /// SetPropertiesAccepted
        /// </summary>
        internal static AcceptState SetPropertiesAccepted(AcceptState acceptState, bool bAccept)
        {
            // Same set-or-clear pattern, for the properties bit only.
            if (bAccept)
                return acceptState | AcceptState.AcceptedProperties;
            else
                return acceptState & ~AcceptState.AcceptedProperties;
        }

        /// <summary>
        /// Extension method that lazily yields the elements from index iSkipCount to the end; a
        /// count at or above list.Count yields nothing.
        /// </summary>
        internal static IEnumerable<T> Skip<T>(this IList<T> list, int iSkipCount)
        {
            // The condition reads list.Count on every step, so items added to or removed from the
            // list before iteration ends change what is yielded.
            for (int i = iSkipCount; i < list.Count; i++)
            {
                yield return list[i];
            }
        }
    }   
}
