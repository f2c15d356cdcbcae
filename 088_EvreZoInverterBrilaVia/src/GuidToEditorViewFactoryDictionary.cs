/*
 * Maps Guid keys to IEditorViewFactory objects through the untyped hashtable inherited from
 * DictionaryBase, giving callers typed access without casts.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace EvreZo.Inverter.BrilaVia {
  internal class GuidToEditorViewFactoryDictionary : DictionaryBase {
    public void Add(Guid key, IEditorViewFactory value) {
      // Throws on a Guid already present; the indexer setter replaces instead.
      Dictionary.Add(key, value);
    }

    public bool Contains(Guid key) {
      return Dictionary.Contains(key);
    }

    public void Remove(Guid key) {
      Dictionary.Remove(key);
    }

    public IEditorViewFactory this[Guid key] {
      get {
        // A missing key yields null, not an exception.
        return (IEditorViewFactory)Dictionary[key];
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
