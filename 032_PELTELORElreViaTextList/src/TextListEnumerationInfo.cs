/*
 * Stores a binding between a variable name and its text-list enumeration type as a persisted
 * object, together with a flag for using it as a plain enumeration. The field attributes give each
 * value its serialization name and deep duplication. TextListEnumerationHelper creates these
 * objects when it wraps or refreshes visualization text entries.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    [TypeGuid("{DAC349F5-1AA4-42ED-9997-BD76E930A734}")]
    [StorageVersion("3.5.9.0")]
    public class TextListEnumerationInfo : GenericObject2, ITextListEnumerationInfo
    {
        [DefaultSerialization("TextListEnumerationName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.9.0")]
        private string _name;
        [DefaultSerialization("TextListEnumerationType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.9.0")]
        private IType _type;
        [DefaultSerialization("TextListEnumerationUseAsEnum")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.9.0")]
        private bool _useAsEnum;

        /// <summary>
        /// The parameterless form leaves name and type null; Initialize can set them afterwards.
        /// </summary>
        public TextListEnumerationInfo()
        {
        }

        /// <summary>
        /// The use-as-enum flag is not set here and stays false until UseAsNormalEnum is assigned.
        /// </summary>
        public TextListEnumerationInfo(string name, IType type)
        {
            _name = name;
            _type = type;
        }

        public void Initialize(string name, IType type)
        {
            _name = name;
            _type = type;
        }

        public IType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        #region ITextListEnumerationInfo Members

        public bool UseAsNormalEnum
        {
            get
            {
                return _useAsEnum;
            }
            set
            {
                _useAsEnum = value;
            }
        }

        #endregion
    }
}
