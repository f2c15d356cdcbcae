using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// implementation of a single tree node for the keys table model
	/// </summary>
	public class HotkeysNode
		: ITreeTableNode
	{
		/// <summary>
		/// Builds a node from an existing input: the chained constructor first sets an empty key
		/// and the model, then the input's key, id, action, factory index, element id and any
		/// access rights overwrite those defaults.
		/// </summary>
		public HotkeysNode(HotkeysModel model, IHotkeyInput input)
			: this(model)
		{
			if(input == null)
				throw new ArgumentNullException("input");

			AssignInfoFromInput(input);
		}

		/// <summary>
		/// Starts as an empty row: empty KeyInfo, id -1, no action, factory index -1, element id -1
		/// and an empty access-right list.
		/// </summary>
		public HotkeysNode(HotkeysModel model)
		{
			if(model== null)
				throw new ArgumentNullException("model");

			_key = new KeyInfo();
			_model = model;
		}

		public KeyInfo Key
		{
			get
			{
				return _key;
			}
		}

		public IHotkeyAction InputAction
		{
			get
			{
				return _action;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return _key.IsEmpty;
			}
		}

		public long Id
		{
			get
			{
				return _iHotkeyId;
			}
			// Write-once while unassigned: once the id differs from -1, any further set throws, so
			// an id taken from the configuration can't be replaced.
			set
			{
				if(_iHotkeyId != -1)
					throw new System.InvalidOperationException("The Id must not be set on an already existing node");

				_iHotkeyId = value;
			}
		}

		public int ElementId
		{
			get
			{
				return _iElementId;
			}
		}

		public List<IVisuAccessRightHotkeyInfo> AccessRights
		{
			get
			{
				return _AccessRights;
			}
			set
			{
				_AccessRights = value;
			}
		}
		#region internal members

		/// <summary>
		/// Re-reads the fields from the input, then asks the model to refresh this row. Values the
		/// input doesn't supply keep their old state: null access rights leave the list as is, and
		/// a null action leaves the factory index unchanged.
		/// </summary>
		internal void Update(IHotkeyInput input)
		{
			AssignInfoFromInput(input);
			_model.RaiseChangedForView(this);
		}

		#endregion
		#region ITreeTableNode Members

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.InvalidOperationException("HotkeysNode does not have children");
		}

		/// <summary>
		/// Rows are flat, so the index is looked up in the model's sentinel root rather than in
		/// this node.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return _model.Sentinel.GetIndex(node);
		}

		/// <summary>
		/// Key and Element cells show an empty string while the key is empty. Element shows "#"
		/// plus the id (element 7 gives "#7") and nothing for -1. ActionType returns the raw
		/// factory index, -1 when none is chosen.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			HotkeysModelLogicalColumn iLogicalColumn = GetLogicalColumn(nColumnIndex);

			switch(iLogicalColumn)
			{
				case HotkeysModelLogicalColumn.Alt: return _key.HasModifier(HotkeyModifiers.Alt);
				case HotkeysModelLogicalColumn.Ctrl: return _key.HasModifier(HotkeyModifiers.Ctrl);
				case HotkeysModelLogicalColumn.Shift: return _key.HasModifier(HotkeyModifiers.Shift);
				case HotkeysModelLogicalColumn.ReactToKeyDown: return _key.ReactToDown;
				case HotkeysModelLogicalColumn.Key: return (_key.IsEmpty) ? string.Empty : _model.GetKeyName(_key.CanonicalKeyName);
				case HotkeysModelLogicalColumn.Element: return (_key.IsEmpty ? string.Empty : (_iElementId == -1) ? string.Empty : (String.Format("#{0}", _iElementId)));
				case HotkeysModelLogicalColumn.ActionType: return _iActionFactoryIndex;
				case HotkeysModelLogicalColumn.Action: return GetInputActionCellData(_action);
				case HotkeysModelLogicalColumn.AccessRight: return _AccessRights;
				default: throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			HotkeysModelLogicalColumn iLogicalColumn = GetLogicalColumn(nColumnIndex);
			if ((iLogicalColumn == HotkeysModelLogicalColumn.AccessRight)&&(Utilities.GetCurrentVisuElemsVersion() >= new Version(3,5,5,0)))
			{
				if (_iElementId == -1)
				{
					return true;
				}
				return false;
			}
			switch(iLogicalColumn)
			{
				default: return false;
				case HotkeysModelLogicalColumn.Key: return true;
				case HotkeysModelLogicalColumn.AccessRight: return true;
				case HotkeysModelLogicalColumn.ReactToKeyDown: return true;
				case HotkeysModelLogicalColumn.Shift: return true;
				case HotkeysModelLogicalColumn.Ctrl: return true;
				case HotkeysModelLogicalColumn.Alt: return true;
				case HotkeysModelLogicalColumn.ActionType: return true;
				case HotkeysModelLogicalColumn.Action:
					if(_action != null)
					{
						if(_model.FactoriesInfoMap.GetFactoryForAction(_action) == null)
							return false;
						return true;
					}
					else
					{
						return _iActionFactoryIndex >= 0;
					}
			}
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			HotkeysModelLogicalColumn iLogicalColumn = GetLogicalColumn(nColumnIndex);

			switch(iLogicalColumn)
			{
				// ValidateKey installs the new key, and the outcome is classified by the state
				// before and after: empty to filled raises an add, filled to empty a delete,
				// anything else a change. An empty name typed into an empty row raises nothing.
				case HotkeysModelLogicalColumn.Key:
				{
					if (value == null)
						throw new System.ArgumentNullException("value");

					string stKey = (string)value;
					bool bWasEmpty = IsEmpty;

					if(ValidateKey(stKey, bWasEmpty) == false)
					{
						return;
					}
					else if(bWasEmpty == true)
					{
						_model.RaiseHotkeyAdded(this);
						return;
					}
					else if(IsEmpty)
					{
						_model.RaiseHotkeyDeleted(this);
						return;
					}
					else
					{
						_model.RaiseHotkeyChanged(this);
						return;
					}
				}

				// Only a real change of the flag is reported.
				case HotkeysModelLogicalColumn.ReactToKeyDown:
				{
					bool bPrevReactToKeyDown = _key.ReactToDown;
					_key.ReactToDown = (bool)value;

					if(bPrevReactToKeyDown != _key.ReactToDown)
						_model.RaiseHotkeyChanged(this);
				}
				break;

				case HotkeysModelLogicalColumn.Shift:
				case HotkeysModelLogicalColumn.Ctrl:
				case HotkeysModelLogicalColumn.Alt:
				{
					// Maps the column to its modifier; Shift is taken for anything that is not Alt
					// or Ctrl. A change is raised even when the modifier already had this value.
					HotkeyModifiers eModifier =
						(iLogicalColumn == HotkeysModelLogicalColumn.Alt) ? HotkeyModifiers.Alt :
						(iLogicalColumn == HotkeysModelLogicalColumn.Ctrl) ? HotkeyModifiers.Ctrl :
						HotkeyModifiers.Shift;

					_key.SetModifier(eModifier, (bool)value);
					_model.RaiseHotkeyChanged(this);
				}
				break;

				case HotkeysModelLogicalColumn.ActionType:
				{
					int iPrevTypeIndex = _iActionFactoryIndex;
					_iActionFactoryIndex = (int)value;

					if(iPrevTypeIndex != _iActionFactoryIndex)
					{
						_action = null;
						if(Utilities.GetCurrentVisuElemsVersion() >= new Version(3,5,5,0))
						{
							if(_iElementId != -1)
							{
								_AccessRights = new List<IVisuAccessRightHotkeyInfo>();
							}
							_iElementId = -1;
						}
						
						_model.RaiseHotkeyChanged(this);
					}
				}
				break;

				case HotkeysModelLogicalColumn.Action:
				{
					InputActionData pData = (InputActionData)value;

					_action = pData.ActionWrapper.Action;
					int iPrevElementId = _iElementId;
					_iElementId = pData.ElementId;
					if((Utilities.GetCurrentVisuElemsVersion() >= new Version(3,5,5,0))&&(_iElementId > -1)&&(_iElementId != iPrevElementId))
					{
						UpdateAccessRights();
					}
					else if((Utilities.GetCurrentVisuElemsVersion() >= new Version(3,5,5,0))&&(_iElementId == -1)&&(iPrevElementId > -1))
					{
						_AccessRights = new List<IVisuAccessRightHotkeyInfo>();
					}

					_model.RaiseHotkeyChanged(this);
				}
				break;

				// The Element cell's value is ignored; the element id changes only through the
				// Action cell.
				case HotkeysModelLogicalColumn.Element:
				{
					break;
				}
				case HotkeysModelLogicalColumn.AccessRight:
				{
					_AccessRights = (List<IVisuAccessRightHotkeyInfo>)value;
					_model.RaiseHotkeyChanged(this);
					break;
				}

				default: return;
			}
		}
		/// <summary>
		/// Builds a fresh list from the element's user-management rights, copying group id and name
		/// and setting IsOperable only for Operable rights. Entries that fail to be created or cast
		/// are skipped. A missing element or rights collection yields an empty list that still
		/// replaces the old one.
		/// </summary>
		private void UpdateAccessRights()
		{
			IVisualElem14 pVisualElem = FindElementById(_iElementId) as IVisualElem14;
			List<IVisuAccessRightHotkeyInfo> AccessRights = new List<IVisuAccessRightHotkeyInfo>();
			if((pVisualElem != null)&&(pVisualElem.UserMgmtAccesRights != null))
			{
				foreach(object accessRightEntry in pVisualElem.UserMgmtAccesRights)
				{
					try
					{
						IVisuAccessRightHotkeyInfo clone = (IVisuAccessRightHotkeyInfo)ComponentManager.Singleton.CreateInstance(Guids.HotkeyAccessInfo);
						IVisuAccessRightInfo visuAccessRightInfo = (IVisuAccessRightInfo)accessRightEntry;
						clone.GroupId = visuAccessRightInfo.GroupId;
						clone.GroupName = visuAccessRightInfo.GroupName;
						clone.IsOperable = visuAccessRightInfo.AccessRight == VisuAccessRightType.Operable? true:false;
						AccessRights.Add(clone);
					}
					catch(Exception)
					{

					}
				}
			}
			_AccessRights = AccessRights;

		}

		/// <summary>
		/// Reads the owning visual object through the object manager, flattens its element list and
		/// returns the first element whose IVisualElem6 id matches. Elements without that interface
		/// are passed over, and null means no match.
		/// </summary>
		private IVisualElem FindElementById(int iId)
		{
			IFlatVisualElementList pVisualElemList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
			IMetaObject pMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(_model.ProjectHandle, _model.OwningObjectGuid);
			IVisualObject pVisObject = (IVisualObject)pMetaObject.Object;
			pVisualElemList.Initialize(pVisObject.VisualElemList);
			foreach(IVisualElem pElem in (IEnumerable<IVisualElem>)pVisualElemList)
			{
				IVisualElem6 pIVisuelem = pElem as IVisualElem6;
				if(pIVisuelem != null && pIVisuelem.Id == iId)
					return pIVisuelem;
			}

			return null;
		}

		/// <summary>
		/// Installs the new key with the current modifiers and react flag before checking, so
		/// IsEmpty already reflects the new name. Returns false only when the row was empty and
		/// stays empty; otherwise the name goes to the name checker. If building KeyInfo or the
		/// check throws, the previous key is restored and the exception is passed on to SetValue's
		/// caller.
		/// </summary>
		private bool ValidateKey(string stKey, bool bWasEmpty)
		{
			KeyInfo prevKey = _key;

			try
			{
				KeyInfo key = new KeyInfo(stKey, _key.ReactToDown, _key.Modifiers);
				_key = key;
				if((bWasEmpty == true) && (bWasEmpty == IsEmpty))
				{
					return false;
				}
				else
				{
					CheckValidKeyName(stKey);
					return true;
				}
			}
			catch(Exception)
			{
				_key = prevKey;
				throw;
			}
		}
		/// <summary>
		/// Just implemented as an error.
		/// 
		/// All keys are single, no node can have children
		/// </summary>
		/// <param name="nIndex1"></param>
		/// <param name="nIndex2"></param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new System.InvalidOperationException("HotkeysNode does not have children");
		}

		#endregion

		#region private members

		private void CheckValidKeyName(string st)
		{
			System.Diagnostics.Debug.Assert(st != null);
			IHotkeysNameChecker pChecker =
				(IHotkeysNameChecker)ComponentManager.Singleton.CreateInstance(Guids.HotkeysNameChecker);

			//if IHotkeyNameChecker.Check() throws an exception, the message is already localized
			//and we can rethrow it
			pChecker.Check(st, true);
		}

		/// <summary>
		/// The factory index is recomputed only when the input has an action, and an action with no
		/// known factory gives -1. Access rights are taken only from an IHotkeyInput2 with a
		/// non-null list.
		/// </summary>
		private void AssignInfoFromInput(IHotkeyInput input)
		{
			System.Diagnostics.Debug.Assert(input!=null);

			_key = new KeyInfo(input.Hotkey.CanonicalKeyName,input.Hotkey.ReactToKeyDown, input.Hotkey.Modifiers);
			_iHotkeyId = input.Id;
			_action = input.InputAction;
			if(_action!= null)
			{
				_iActionFactoryIndex = _model.FactoriesInfoMap.GetFactoryIndexForAction(_action);
			}
			_iElementId = input.ElementId;
			if(input is IHotkeyInput2)
			{
				IHotkeyInput2 pInput2 = input as IHotkeyInput2;
				if(pInput2.AccessRights != null)
				{
					_AccessRights = pInput2.AccessRights;
				}
			}
		}
		
		/// <summary>
		/// With no action, the cell is blank unless an action type is chosen; then it shows that
		/// factory's image with a null action. An action whose factory is unknown also gives a
		/// blank cell. Otherwise the image is paired with an InputActionData that bundles the
		/// project, owning object, action, factory, element id and the model's providers.
		/// </summary>
		private IconLabelTreeTableViewCellData GetInputActionCellData(IHotkeyAction action)
		{
			System.Drawing.Image pImage;
			InputActionFactoryInfo pFactoryInfo;

			if(action == null)
			{
				// empty cell
				if(_iActionFactoryIndex < 0)
				{
					return new IconLabelTreeTableViewCellData(null, null);
				}
				else
				{
					pFactoryInfo = _model.FactoriesInfoMap.GetFactoryByIndex( _iActionFactoryIndex );
					pImage = pFactoryInfo.FactoryWrapper.Image;
				}
			}
			else
			{
				pImage = _model.FactoriesInfoMap.GetFactoryImageForAction(action);
				pFactoryInfo = _model.FactoriesInfoMap.GetFactoryForAction(action);
				if(pFactoryInfo == null)
				{
					return new IconLabelTreeTableViewCellData(null, null);
				}
			}
			InputActionData pData = new InputActionData(_model.ProjectHandle, _model.OwningObjectGuid,  action, pFactoryInfo, _iElementId, _model.OptionalElementsProvider, _model.ObjectProvider);
			return new IconLabelTreeTableViewCellData(pImage, pData);
		}

		/// <summary>
		/// Translates a view column index into a logical column through the model's calculator.
		/// Every cell accessor goes through here.
		/// </summary>
		private HotkeysModelLogicalColumn GetLogicalColumn(int nColumnIndex)
		{
			return _model.ColumnCalculator.GetLogicalColumn(nColumnIndex);
		}

		#endregion

		#region members

		private KeyInfo _key;
		private HotkeysModel _model;

		private IHotkeyAction _action;
		/// <summary>
		/// -1 marks no factory chosen, no element, and no id assigned yet.
		/// </summary>
		private int _iActionFactoryIndex = -1;
		private int _iElementId = -1;
		private long _iHotkeyId=-1;
		private List<IVisuAccessRightHotkeyInfo> _AccessRights  = new List<IVisuAccessRightHotkeyInfo>();

		#endregion

	}
}
