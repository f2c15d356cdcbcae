using PELTELOR.ElreVia.VisualObject;
using System;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys {

	/// <summary>
	/// Provides information about a specific key of the keyboard.
	/// </summary>
	public class KeyInfo {

		/// <summary>
		/// The canonical name of the key
		/// </summary>
		private String _stCanonicalKeyName;

		/// <summary>
		/// The modifier key states.
		/// </summary>
		private HotkeyModifiers _Modifiers;

		/// <summary>
		/// React to the key on down or up?
		/// </summary>
		private Boolean _bReactToDown;

		/// <summary>
		/// Creates a new object holding the given information.
		/// </summary>
		/// <param name="stCanonicalKeyName">The canonical name of the key.</param>
		/// <param name="bReactToDown">React to the key on down or up?</param>
		/// <param name="modifiers">The modifier key states.</param>
		/// <exception cref="ArgumentNullException">Thrown when the keyName is null.</exception>
		public KeyInfo(String stCanonicalKeyName, Boolean bReactToDown, HotkeyModifiers modifiers) {
			if(stCanonicalKeyName == null) {
				// Only null is rejected; an empty name is accepted and makes IsEmpty true.
				throw new ArgumentNullException("Null is not allowed for stCanonicalKeyName", "stCanonicalKeyName");
			}

			_bReactToDown = bReactToDown;
			_stCanonicalKeyName = stCanonicalKeyName;
			_Modifiers = modifiers;
		}

		/// <summary>
		/// Creates a new empty object
		/// </summary>
		public KeyInfo() {

		}


		/// <summary>
		/// Gets a value indicating if a key publicly is defined for this input. 
		/// </summary>
		public Boolean IsEmpty {
			get {
				// Emptiness depends only on the key name; modifiers and key-down state are
				// ignored.
				return String.IsNullOrEmpty(_stCanonicalKeyName);
			}
		}

		/// <summary>
		/// Returns the canonical key name.
		/// </summary>
		public String CanonicalKeyName {
			get {
				return _stCanonicalKeyName;
			}
		}

		/// <summary>
		/// Gets whether or not to react on keydown. (Otherwise it is keyup).
		/// </summary>
		public Boolean ReactToDown {
			get {
				return _bReactToDown;
			}
			set {
				_bReactToDown = value;
			}
		}

		/// <summary>
		/// Gets whether or not a certain modifier key was pressed.
		/// </summary>
		/// <param name="mod">The modifier key to check for.</param>
		/// <returns>If the modifier key was pressed or not.</returns>
		public Boolean HasModifier(HotkeyModifiers mod) {
			return ((_Modifiers & mod) != HotkeyModifiers.None);
		}

		/// <summary>
		/// Sets a certain modifier key to pressed or released.
		/// </summary>
		/// <param name="mod">The modifier key whose state shall bechanged.</param>
		/// <param name="bValue">The value.</param>
		public void SetModifier (HotkeyModifiers mod, Boolean bValue) {
			if(bValue) {
				_Modifiers = _Modifiers | mod;
			}
			else {
				// Clearing removes exactly the given bits; passing several flags clears all of
				// them.
				_Modifiers = _Modifiers & ~mod;
			}
		}

		/// <summary>
		/// Gets all the modifier keys' states.
		/// </summary>
		public HotkeyModifiers Modifiers {
			get {
				return _Modifiers;
			}
		}
	}
}
