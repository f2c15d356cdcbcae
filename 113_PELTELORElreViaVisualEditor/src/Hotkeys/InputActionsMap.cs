using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// maps info about action input factories to the action's types created by these factories
	/// </summary>
	internal class InputActionsMap
	{
		/// <summary>
		/// Pairs a factory with its position in the ordered array; a null info or image throws.
		/// </summary>
		private class InputActionEntry
		{
			public InputActionEntry(int iIndex, InputActionFactoryInfo info, System.Drawing.Image image)
			{
				if(info==null)
					throw new ArgumentNullException("info");
				if(image==null)
					throw new ArgumentNullException("image");

				_info = info;
				_image = image;
				_iIndex = iIndex;
			}

			public InputActionFactoryInfo FactoryInfo
			{
				get
				{
					return _info;
				}
			}

			public System.Drawing.Image Image
			{
				get
				{
					return _image;
				}
			}

			public int Index
			{
				get
				{
					return _iIndex;
				}
			}

			private int _iIndex;
			private InputActionFactoryInfo _info;
			private System.Drawing.Image _image;
		}

		public InputActionsMap(ICollection<InputActionFactoryInfo> inputsInfo)
		{
			if(inputsInfo==null)
				throw new ArgumentNullException("inputsInfo");

			// The array keeps the collection's enumeration order. A factory's position in it is
			// the value held in the ActionType column.
			_allFactoriesOrdered = new InputActionFactoryInfo[inputsInfo.Count];
			inputsInfo.CopyTo(_allFactoriesOrdered, 0);

			for(int i=0; i<_allFactoriesOrdered.Length; i++)
			{
				InputActionFactoryInfo info = _allFactoriesOrdered[i];
				// Dictionary.Add throws if two factories report the same action type.
				_dictActionType2Entry.Add(info.FactoryWrapper.ActionType, new InputActionEntry(i, info, info.FactoryWrapper.Image));
			}
		}

		public System.Collections.ICollection AllInputActionFactoryInfos
		{
			get
			{
				return _allFactoriesOrdered;
			}
		}

		public InputActionFactoryInfo GetFactoryByIndex(int iIndex)
		{
			// There is no range check, so an index outside the array throws
			// IndexOutOfRangeException.
			return _allFactoriesOrdered[iIndex];
		}

		public System.Drawing.Image GetFactoryImageForAction(IHotkeyAction action)
		{
			InputActionEntry entry = GetEntryByAction(action);
			if(entry == null)
				return null;
			return entry.Image;
		}

		public int GetFactoryIndexForAction(IHotkeyAction action)
		{
			InputActionEntry entry = GetEntryByAction(action);
			if(entry == null)
				return -1;
			return entry.Index;
		}

		public InputActionFactoryInfo GetFactoryForAction(IHotkeyAction action)
		{
			InputActionEntry entry = GetEntryByAction(action);
			if(entry == null)
				return null;
			return entry.FactoryInfo;
		}

		#region private members

		private InputActionEntry GetEntryByAction(IHotkeyAction action)
		{
			if(action == null)
				throw new ArgumentNullException("action");

			InputActionEntry entry;
			Type effectiveType = GetEffectiveActionType(action);
			if(effectiveType != null && _dictActionType2Entry.TryGetValue(effectiveType, out entry))
				return entry;
			return null;
		}

		/// <summary>
		/// Gets the effective action type for the given action:
		/// 
		///		A) execute standard action mode: In this case, the standard
		///		action is specificied by a type belonging to the underlying plug-in (e.g. VisualStyles)
		///		
		///		B) execute mouse action mode: In that case, there are multiple types of actions 
		///		which are launched into mouse mode (currently tool selection, paste, and error navigation).
		///		
		///	the effective action type is the (single) action type identifying all actions of the mode.
		///	For any other action, null is returned.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		private static Type GetEffectiveActionType(IHotkeyAction action)
		{
			if(action == null)
				throw new ArgumentNullException("action");

			// The mouse check comes first, so an action implementing both interfaces counts as a
			// mouse action. All mouse actions share one key and therefore one factory.
			if(action is IExecuteMouseAction)
				return typeof(IExecuteMouseAction);
			else if(action is IExecuteStandardAction)
				return ((IExecuteStandardAction)action).InputAction.GetType();
			else
				return null;
		}

		InputActionFactoryInfo[] _allFactoriesOrdered;
		Dictionary<Type, InputActionEntry> _dictActionType2Entry = new Dictionary<Type, InputActionEntry>();

		#endregion
	}
}
