/*
 * Gives any object snapshot-based edit transactions through reflection over its public properties
 * that have both a getter and a setter. BeginEdit records plain property values, CancelEdit writes
 * them back, HasChanges compares the current values with the recorded ones, and EndEdit drops the
 * snapshot. Properties that are collections, or whose type implements IEditableObjectCustom, are
 * not recorded by value; the same call is forwarded by method name to the nested object or to each
 * such collection item instead. For the string properties named in StringPropertiesToTrack,
 * EndEdit also records before and after text as WasIs entries, exposed by ChangesMade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace EvreZo.Common.Plugin.DriveCustomization.Common {
	public class EditableObjectImpl {

		/// <summary>
		/// Holds property name → value captured by BeginEdit, and is null while no edit is open.
		/// Collection and nested entries hold null and only mark that the property takes part in
		/// CancelEdit and HasChanges.
		/// </summary>
		Dictionary<string, Object> props;
		Object o;

		Dictionary<string, WasIs> changesMade;
		public List<String> StringPropertiesToTrack = new List<string>();

		/// <summary>
		/// Set by BeginNewItemStringTracking and cleared by EndEdit; copied into each WasIs so
		/// tracked properties of a new item are reported even when unchanged.
		/// </summary>
		public bool newItem = false;

		public EditableObjectImpl(object o) {
			this.o = o;
		}

		/// <summary>
		/// If an edit is already open, BeginEdit returns early, so the earlier snapshot stays while
		/// the tracked names and newItem are replaced.
		/// </summary>
		public void BeginNewItemStringTracking(List<String> stringPropertiesToTrack) {
			this.StringPropertiesToTrack = stringPropertiesToTrack;
			this.newItem = true;
			BeginEdit();
		}

		public void EndNewItemStringTracking() {
			EndEdit();
		}

		public void BeginEdit() {

			// Makes a repeated BeginEdit a no-op until EndEdit or CancelEdit clears the snapshot,
			// so the first captured values are kept.
			if (props != null) return;

			PropertyInfo[] pis = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetGetMethod(true) != null && p.GetSetMethod(true) != null).ToArray();
			if (pis == null) {
				MessageBox.Show("properties null");
			}

			props = new Dictionary<string, object>(pis.Length - 1);

			for (int i = 0; i < pis.Length; i++) {

				string type = pis[i].PropertyType.Name;
				// Skips properties by type name and any property whose name begins with "dp";
				// these are then never restored or compared.
				if ((type == "EntityCollection`1") ||
					(type == "EntityKey") ||
					(type == "EntityState") ||
					pis[i].Name.StartsWith("dp"))
					continue;

				// Both lookups match by interface name, ignoring case. The collection test comes
				// first, so a type that is both a collection and IEditableObjectCustom is handled
				// only as a collection.
				Type ICollectionType = pis[i].PropertyType.GetInterface("ICollection", true);
				Type IEditableObjectCustomType = pis[i].PropertyType.GetInterface("IEditableObjectCustom", true);

				if (ICollectionType != null) {
					// objeto é ICollection ...
					ICollection collection = pis[i].GetValue(o, null) as ICollection;
					if (collection != null) {

						foreach (object item in collection) {
							if (item is IEditableObjectCustom)
								item.GetType().InvokeMember("BeginEdit", BindingFlags.InvokeMethod, null, item, null);
						}

						props.Add(pis[i].Name, null);
					}
				} else if (IEditableObjectCustomType != null) {
					// objeto é IEditableObjectCustom ...

					object value = pis[i].GetValue(o, null);
					if (value != null) {
						IEditableObjectCustomType.InvokeMember("BeginEdit", BindingFlags.InvokeMethod, null, value, null);
						props.Add(pis[i].Name, null);
					}
				} else {
					// GetSetMethod() with no argument finds only a public setter, so a property
					// with a non-public setter passes the filter above but is not recorded. A
					// getter that throws is skipped silently.
					if (null != pis[i].GetSetMethod()) {
						try {
							object var = pis[i].GetValue(o, null);
							props.Add(pis[i].Name, var);
						} catch { }
					}
				}
			}
		}

		public void CancelEdit() {
			if (props == null) return;

			PropertyInfo[] pis = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetGetMethod(true) != null && p.GetSetMethod(true) != null).ToArray();
			for (int i = 0; i < pis.Length; i++) {
				// Only properties recorded by BeginEdit are touched, so anything added or skipped
				// at that point is left as it is.
				if (!props.ContainsKey(pis[i].Name)) continue;

				Type ICollectionType = pis[i].PropertyType.GetInterface("ICollection", true);
				Type IEditableObjectCustomType = pis[i].PropertyType.GetInterface("IEditableObjectCustom", true);

				if (ICollectionType != null) {
					// objeto é ICollection ...
					ICollection collection = pis[i].GetValue(o, null) as ICollection;
					if (collection != null) {
						foreach (object item in collection) {
							if (item is IEditableObjectCustom)
								item.GetType().InvokeMember("CancelEdit", BindingFlags.InvokeMethod, null, item, null);
						}
					}
				} else if (IEditableObjectCustomType != null) {
					// objeto é IEditableObjectCustom ...
					object value = pis[i].GetValue(o, null);
					if (value != null) {
						IEditableObjectCustomType.InvokeMember("CancelEdit", BindingFlags.InvokeMethod, null, value, null);
					}
				} else {
					if (null != pis[i].GetSetMethod()) {
						object var = props[pis[i].Name];
						try {
							// A setter that throws leaves that property unrestored, and the
							// remaining properties are still processed.
							pis[i].SetValue(o, var, null);
						} catch {
						}
					}
				}
			}

			props = null;
		}

		/// <summary>
		/// PopulateWasIs must run before props is cleared, because it reads the old values from it.
		/// EndEdit forwards to collection and nested properties without checking the snapshot, so
		/// they get EndEdit even when BeginEdit never ran.
		/// </summary>
		public void EndEdit() {
			PopulateWasIs();

			PropertyInfo[] pis = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetGetMethod(true) != null && p.GetSetMethod(true) != null).ToArray();
			for (int i = 0; i < pis.Length; i++) {
				Type ILidaCollectionType = pis[i].PropertyType.GetInterface("ICollection", true);
				Type IEditableObjectCustomType = pis[i].PropertyType.GetInterface("IEditableObjectCustom", true);

				if (ILidaCollectionType != null) {
					ICollection collection = pis[i].GetValue(o, null) as ICollection;
					if (collection != null) {
						foreach (object item in collection) {
							if (item is IEditableObjectCustom)
								item.GetType().InvokeMember("EndEdit", BindingFlags.InvokeMethod, null, item, null);
						}
					}
				} else if (IEditableObjectCustomType != null) {
					object value = pis[i].GetValue(o, null);
					if (value != null) {
						IEditableObjectCustomType.InvokeMember("EndEdit", BindingFlags.InvokeMethod, null, value, null);
					}
				}
			}

			props = null;

			this.newItem = false;
		}

		/// <summary>
		/// Was comes from the snapshot and Is from the current value, both via ToString; an entry
		/// is kept only if they differ or the item is new. Example: snapshot "A", current "B" gives
		/// Was "A", Is "B", ChangeMade true. With no open snapshot Was stays null, so any non-null
		/// current value counts as a change.
		/// </summary>
		private void PopulateWasIs() {
			changesMade = new Dictionary<string, WasIs>();
			foreach (string pStr in this.StringPropertiesToTrack) {
				PropertyInfo pi = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.Name == pStr).Where(p => p.GetGetMethod(true) != null && p.GetSetMethod(true) != null).SingleOrDefault();
				if (pi != null) {
					WasIs wasIs = new WasIs();
					wasIs.NewItem = this.newItem;
					if (props != null) {
						if (props.ContainsKey(pi.Name)) {
							if (props[pi.Name] != null) {
								wasIs.Was = props[pi.Name].ToString();
							}
						}
					}
					if (pi.GetValue(this.o, null) != null) {
						wasIs.Is = pi.GetValue(this.o, null).ToString();
					}
					if (wasIs.ChangeMade || wasIs.NewItem) {
						changesMade.Add(pi.Name, wasIs);
					}
				}				
			}
		}

		/// <summary>
		/// Computed lazily only when nothing has been computed yet; afterwards it returns the
		/// result of the last EndEdit until another EndEdit replaces it.
		/// </summary>
		public Dictionary<string, WasIs> ChangesMade {
			get {
				if (changesMade == null) {
					PopulateWasIs();
				}
				return changesMade;
			}
		}

		#region HasChanges

		public bool HasChanges() {

			return CheckForChanges();
		}

		/// <summary>
		/// Stops at the first difference. Collection items are asked through "HasChanges" and
		/// nested objects through "CheckForChanges", both invoked by name.
		/// </summary>
		private bool CheckForChanges() {
			if (props == null) return false;

			PropertyInfo[] pis = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetGetMethod(true) != null && p.GetSetMethod(true) != null).ToArray();
			for (int i = 0; i < pis.Length; i++) {

				if (!props.ContainsKey(pis[i].Name)) continue;

				Type ILidaCollectionType = pis[i].PropertyType.GetInterface("ICollection", true);
				Type IEditableObjectCustomType = pis[i].PropertyType.GetInterface("IEditableObjectCustom", true);

				if (ILidaCollectionType != null) {
					ICollection collection = pis[i].GetValue(o, null) as ICollection;
					if (collection != null) {
						foreach (object item in collection) {
							if (item is IEditableObjectCustom) {
								if ((bool)item.GetType().InvokeMember("HasChanges", BindingFlags.InvokeMethod, null, item, null))
									return true;
							}
						}
					}

				} else if (IEditableObjectCustomType != null) {
					object value = pis[i].GetValue(o, null);
					if (value != null) {
						if ((bool)IEditableObjectCustomType.InvokeMember("CheckForChanges", BindingFlags.InvokeMethod, null, value, null))
							return true;
					}
				} else {
					if (null != pis[i].GetSetMethod()) {
						object valueOriginal = props[pis[i].Name];
						object valueAtual = pis[i].GetValue(o, null);

						// Two nulls count as unchanged, and a null original with a non-null
						// current value counts as changed. Equals compares boxed values by value,
						// so an original 5 and a current 5 are equal.
						if (valueOriginal == null && valueAtual == null) {
							continue;
						}

						// se o valor é diferente ...
						if (valueOriginal == null || !valueOriginal.Equals(valueAtual)) {
							return true;
						}
					}
				}
			}

			return false;

		}
		#endregion
	}

	public class WasIs {
		public string Was { get; set; }
		public string Is { get; set; }

		public bool NewItem {
			get;
			set;
		}

		/// <summary>
		/// Uses string inequality, so two nulls mean no change, and null against "" is a change.
		/// </summary>
		public bool ChangeMade {
			get {
				return this.Was != this.Is;
			}
		}
	}
}
