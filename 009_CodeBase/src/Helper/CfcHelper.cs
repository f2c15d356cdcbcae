/*
 * Treats a CFC item list as a run of pages, where each page item is followed by the items that
 * belong to it up to the next page item. The helpers locate pages, count them by position among
 * pages only, and cut a page's section out of the list. GetOwnerList and RemovePageAndItems both
 * mutate the list they work on.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Helper
{
    public static class CfcHelper
    {
        public static ICFCPage GetPageAt(ICFCItemList cfcList, int pageNumber)
        {
            // ElementAt counts only page items, so pageNumber 0 is the first page even if other
            // items come before it, and an out-of-range number throws.
            return cfcList.OfType<ICFCPage>().ElementAt(pageNumber);
        }

        public static IEnumerable<ICFCPage> GetPages(ICFCItemList cfcList)
        {
            return cfcList.OfType<ICFCPage>();
        }

        public static ICFCItemList GetOwnerList(ICFCPage cfcPage)
        {
            // The list read from OwningList is trimmed in place, so any later use of that same
            // list sees only this page's items.
            ICFCItemList allItems = cfcPage.OwningList;
            int indexOfCfcPage = allItems.IndexOf(cfcPage);

            IEnumerable<ICFCPage> allPages = allItems.OfType<ICFCPage>();
            int pageIndex = allPages.IndexOf(cfcPage);

            // Trims the tail first so the page's own index stays valid. For the list [P0, a, P1,
            // b, c, P2, d] and page P1, the two items from P2 onward are removed, giving [P0, a,
            // P1, b, c].
            if (pageIndex < allPages.Count() - 1)
            {
                ICFCPage nextPage = allPages.ElementAt(pageIndex + 1);
                int indexOfNextPage = allItems.IndexOf(nextPage);
                int allItemsCount = allItems.Count;

                for (int i = indexOfNextPage; i < allItemsCount; i++)
                {
                    allItems.RemoveAt(indexOfNextPage);
                }
            }

            // Then the items in front of the page are dropped. In the example above, two items are
            // removed from the front, leaving [P1, b, c].
            for (int i = 0; i < indexOfCfcPage; i++)
            {
                allItems.RemoveAt(0);
            }

            return allItems;
        }

        public static void RemovePageAndItems(ICFCPage cfcPage, ICFCItemList cfcItemList)
        {
            int indexOfCfcPage = cfcItemList.IndexOf(cfcPage);

            IEnumerable<ICFCPage> allPages = cfcItemList.OfType<ICFCPage>();
            int pageIndex = allPages.IndexOf(cfcPage);
            bool isLastPage = pageIndex == allPages.Count() - 1;

            // When the page is last, everything up to the end of the list is removed.
            int indexOfNextPageMinusOne = cfcItemList.Count - 1;
            if (!isLastPage)
            {
                ICFCPage nextPage = allPages.ElementAt(pageIndex + 1);
                indexOfNextPageMinusOne = cfcItemList.IndexOf(nextPage) - 1;
            }
            
            // Each pass removes at the same index, because the later items shift down. In [P0, a,
            // P1, b, c, P2, d], removing P1 takes three removals at index 2 and leaves [P0, a, P2,
            // d].
            for (int i = indexOfCfcPage; i <= indexOfNextPageMinusOne; i++)
            {
                cfcItemList.RemoveAt(indexOfCfcPage);
            }
        }

        /// <summary>
        /// Matches by Id rather than by reference and returns the zero-based position among pages,
        /// or -1 when no page matches.
        /// </summary>
        public static int GetPageIndex(ICFCPage cfcPage, ICFCItemList cfcItemList)
        {
            int counter = 0;
            foreach (ICFCPage page in GetPages(cfcItemList))
            {
                if (cfcPage.Id == page.Id)
                    return counter;

                counter++;
            }

            return -1;
        }
        
        /// <summary>
        /// Linear search using the default equality comparer. GetOwnerList and RemovePageAndItems
        /// use it to find a page's position in the filtered page sequence.
        /// </summary>
        static int IndexOf<T>(this IEnumerable<T> source, T value)
        {
            int index = 0;
            var comparer = EqualityComparer<T>.Default;
        
            foreach (T item in source)
            {
                if (comparer.Equals(item, value))
                    return index;
            
                index++;
            }
        
            return -1;
        }
    }
}
