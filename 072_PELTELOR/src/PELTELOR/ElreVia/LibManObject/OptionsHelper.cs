/*
 * Reads and writes two user-level options, the repository list and the unmanaged library mapping,
 * under a fixed sub key of the user option root. Each access goes through OptionKey, which calls
 * CreateSubKey anew every time. When a value is absent or stored under another type, the getters
 * return a new empty collection instead of null.
 */
using System.Collections;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.LibManObject
{
  internal abstract class OptionsHelper
  {
    private static readonly string REPOSITORIES = "Repositories";
    private static readonly string UNMANAGED_LIBRARY_MAPPING = "UnmanagedLibraryMapping";
    internal static readonly string SUB_KEY = "{743BB663-138C-4141-903E-C0CE1DD0588E}";

    public static ArrayList Repositories
    {
      get
      {
        if (OptionKey.HasValue(REPOSITORIES, typeof(ArrayList)))
        {
          ArrayList list = (ArrayList)OptionKey[REPOSITORIES];
          if (list == null)
            list = new ArrayList();

          // Null entries are removed from the list the key returned; walking backwards keeps
          // RemoveAt from shifting entries not yet checked, so [a, null, b] becomes [a, b].
          for (int i = list.Count - 1; i >= 0; i--)
          {
            if (list[i] == null)
              list.RemoveAt(i);
          }
          return list;
        }
        return new ArrayList();
      }
      set
      {
        OptionKey[REPOSITORIES] = value;
      }
    }

    public static Hashtable UnmanagedLibraryMapping
    {
      get
      {
        if (OptionKey.HasValue(UNMANAGED_LIBRARY_MAPPING, typeof(Hashtable))) {
          return (Hashtable)OptionKey[UNMANAGED_LIBRARY_MAPPING];
        }
        return new Hashtable();
      }
      set
      {
        OptionKey[UNMANAGED_LIBRARY_MAPPING] = value;
      }
    }

    private static IOptionKey OptionKey
    {
      get
      {
        return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
      }
    }
  }
}
