/*
 * Maps Guid keys to IViewFactory objects in the untyped hashtable that DictionaryBase supplies,
 * with typed members that cast values on the way out.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using System.Collections;

namespace EvreZo.Inverter.BrilaVia
  {
  internal class GuidToViewFactoryDictionary : DictionaryBase {
    public void Add(Guid key, IViewFactory value) {
      // A duplicate Guid throws ArgumentException.
      Dictionary.Add(key, value);
    }

    public bool Contains(Guid key) {
      return Dictionary.Contains(key);
    }

    public void Remove(Guid key) {
      // Absent keys are ignored.
      Dictionary.Remove(key);
    }

    public IViewFactory this[Guid key] {
      get {
        // Returns null when the Guid is absent.
        return (IViewFactory)Dictionary[key];
      }
      set {
        Dictionary[key] = value;
      }
    }


    public ICollection Keys {
      get {
        return Dictionary.Keys;
      }
    }


    public ICollection Values {
      get {
        return Dictionary.Values;
      }
    }
  }
}
