using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;

using PELTELOR.ElreVia.VisualElem.Trace.Compare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// EnumPropertyWrapper
	/// </summary>
	public class EnumPropertyWrapper : IPropertyViewObjectWrapper, ILocalizablePropertyViewObjectWrapper,
		IPropertyViewObjectWrapperGenericDiffTree
	{

		/// <summary>
		/// Both lists must stay the same length and in the same order, because the selection index
		/// is used to read the localized list and is matched against either list.
		/// </summary>
		ArrayList _alOriginalEnumValues = new ArrayList();
        ArrayList _alLocalizedEnumValues = new ArrayList();
		int _nSelection = 0;

        // Constructor without localization
        public EnumPropertyWrapper(string[] stlEnumValues)
        {
            Debug.Assert(stlEnumValues != null);

            _alOriginalEnumValues.AddRange(stlEnumValues);
            _alLocalizedEnumValues.AddRange(stlEnumValues);
        }


		public EnumPropertyWrapper(int iProjectHandle, Guid gdVisu, IEnumValueInformation enumInfo,
			bool bTargetVisuLight, IVisualElem visualElem, ITypeNodeTree owningDescriptionTree)
		{
			Debug.Assert(enumInfo != null);
			
			//Set up localization
			//get the valueList of our enum typeNode
			// localize for displaying in the combo box
			
			IDynamicEnumMemberVisibilityChecker dynamicVisibilityChecker = null;
			string registeredTypeGuid = null;
			// A checker is created only when the enum info names a type by GUID. A bad GUID, or a
			// GUID with no checker behind it, is reported as an error, and then every member is
			// shown.
			IEnumValueInformation2 extended = enumInfo as IEnumValueInformation2;
			if (extended != null)
			{
				registeredTypeGuid = extended.DynamicEnumMemberVisibilityCheckerTypeGuid;
			}
			string cantCreateDynamicEnumVisibilityChecker = null;
			string cantCreateDynamicEnumVisibilityCheckerI18nKey = null;
			if (!string.IsNullOrEmpty(registeredTypeGuid))
			{
				Guid tmp = Guid.Empty;
				if (Guid.TryParse(registeredTypeGuid, out tmp))
				{
					dynamicVisibilityChecker = APEnvironment.TryCreateDynamicEnumMemberVisibilityChecker(tmp);
					if (dynamicVisibilityChecker == null)
					{
						cantCreateDynamicEnumVisibilityChecker = string.Format(
							Strings.NoIDynamicEnumMemberVisibilityChecker_Message, tmp);
						cantCreateDynamicEnumVisibilityCheckerI18nKey = 
							Strings.NoIDynamicEnumMemberVisibilityChecker_Message;
					}
				}
				else
				{
					cantCreateDynamicEnumVisibilityChecker = 
						string.Format(Strings.NoGuid_Error, registeredTypeGuid, "'DynamicEnumMemberVisibilityChecker'");
					cantCreateDynamicEnumVisibilityCheckerI18nKey = "NoGuid_Error";
				}
			}
			if (!string.IsNullOrEmpty(cantCreateDynamicEnumVisibilityChecker))
			{
				APEnvironment.MessageService.Error(
					cantCreateDynamicEnumVisibilityChecker, 
					cantCreateDynamicEnumVisibilityCheckerI18nKey);
			}
			if (dynamicVisibilityChecker != null)
			{
				dynamicVisibilityChecker.Initialize(iProjectHandle, gdVisu, visualElem, owningDescriptionTree);
			}

			//iterate through enum value list in the property grid
			foreach ( IEnumValue currentEnum in enumInfo.EnumValues)
			{                                                    
				string localizedValueName = null; 
				{
					IEnumValue2 extendedEnum = currentEnum as IEnumValue2;
					if (extendedEnum != null)
					{
						if (!string.IsNullOrEmpty(extendedEnum.VisibilityAttributeValue))
						{
							if (dynamicVisibilityChecker != null)
							{
								if (!dynamicVisibilityChecker.IsVisible(extendedEnum.VisibilityAttributeValue))
								{
									// member not visible - don't used
									continue;
								}
							}
						}
					}
				}

                // Target Visu Light leaves out these three members. Skipping them shifts the
                // indices of all later members compared with the full enum.
                if (bTargetVisuLight  		
                    && currentEnum.DisplayTextId != null
                    && currentEnum.DisplayTextId != null
                    &&
                    (currentEnum.DisplayTextId == "TL_ElementProperties.RoundRectangle" ||
                    currentEnum.DisplayTextId == "TL_ElementProperties.BeziersCurve" ||
                    // combobox LinePolygonPoint for polyline doesn't exist in TargetVisu for pocketPC
                    currentEnum.DisplayTextId == "TL_ElementProperties.Frame"))
                        continue;


                if (enumInfo.LibraryId != null && currentEnum.DisplayTextId != null)
                    localizedValueName = LocalizedProperties.Singleton.GetLocalizedName(enumInfo.LibraryId, currentEnum.DisplayTextId);
              

                // The original name is used as a fallback so that both lists keep one entry per
                // member.
                if (localizedValueName == null)     // no localization available?
                    localizedValueName = currentEnum.ValueName;     // dummy for correct index alignment

				// OriginalName still needed
				_alOriginalEnumValues.Add(currentEnum.ValueName);
				_alLocalizedEnumValues.Add(localizedValueName);
			}
		}

		// Constructor with customized localization
		public EnumPropertyWrapper(string[] stlOriginalEnumValues, string[] stlLocalizedEnumValues)
		{
			Debug.Assert(stlOriginalEnumValues != null);
			Debug.Assert(stlLocalizedEnumValues != null);

			_alOriginalEnumValues.AddRange(stlOriginalEnumValues);
			_alLocalizedEnumValues.AddRange(stlLocalizedEnumValues);
        }

        #region PropertyViewObjectWrapper Members

        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            object enumValue = arrayObject[0];

			// A string is matched against the original names first and then against the localized
			// names. Any other value is taken as an index without a range check, so a null value
			// throws here.
			if (enumValue.GetType() == typeof(string))
			{
				// the value of the dropDown box has the type System.String
				//  first search in the list of the indices can be found

				int idxfound = _alOriginalEnumValues.IndexOf(enumValue);
				if (idxfound >= 0)
					return idxfound;

				// search should also work with localized names
				idxfound = _alLocalizedEnumValues.IndexOf(enumValue);
				if (idxfound >= 0)
					return idxfound;
			}
			else
			{
				// all other types are converted to int
				TypeSafeInteger tsi = new TypeSafeInteger(enumValue);
				return tsi.AsInt;
			}

			// no index found -> return first item
            return 0;
        }


        /// <summary>
        /// Always empty, so writing through StandardObject never changes the stored list.
        /// </summary>
        public ArrayList ConvertToArrayObject(object standardObject)
        {
            // in this very special case we don't need an operation on the array itself

            return new ArrayList();
        }

        #endregion

        #region Properties
        public ArrayList ArrayListObject
        {
            get { return _alOriginalEnumValues; }
            // Ignored on purpose, since the list holds the choice names and not the selected
            // value.
            set { /* empty implementation */ }
        }
        public object StandardObject
        {
            get 
			{ 
				return _nSelection; 
			}
            set
            {
                // An unmatched string keeps the current selection. A non-string value is stored as
                // an index without a range check, so GetTree can later fail on it.
                if (value.GetType() == typeof(string))
                {
                    // the value of the dropDown box has the type System.String
                    //  first search in the list of the indices can be found

                    int idxfound = _alOriginalEnumValues.IndexOf(value);

                    if (idxfound >= 0)
                    {
                        _nSelection = idxfound;
                    }
                    else
                    {
                        // search should also work with localized names
                        idxfound = _alLocalizedEnumValues.IndexOf(value);

                        if (idxfound >= 0)
                        {
                            _nSelection = idxfound;
                        }
                        else
                        {
                            // no index found -> preserve status
                        }
                    }
                }
                else
                {
                    // no string? -> the selection is an integer

					// if value doesn't exist try to convert it

					TypeSafeInteger tsi = new TypeSafeInteger(value);
					_nSelection = tsi.AsInt;
                }
            }
        }

        public ArrayList LocalizedArrayListObject
        {
            get { return _alLocalizedEnumValues; }
        }

		#endregion
	
		public IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent) {
			// Throws if _nSelection is outside the localized list, for example a stored index that
			// pointed at a member now hidden.
			return new TitledDiffNode(provider, _alLocalizedEnumValues[_nSelection].ToString(), null);
		}
	}
}
