/*
 * Wraps an existing PropertyDescriptor and forwards every member to it, except that a few values
 * can be replaced per instance: the description, the reported property type, the type converter
 * and the UI editor. Each override applies only when its field was set by the chosen constructor
 * and otherwise falls back to the wrapped descriptor. When the reported type is Popup[], GetValue
 * also converts the wrapped IPopup[] value into fresh Popup objects, while SetValue still passes
 * values straight through to the wrapped descriptor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
namespace PELTELOR.ElreVia.PackageManagement
{
    public class CustomPropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor _basePropertyDescriptor;
        /// <summary>
        /// Starts empty so Description falls back to the wrapped descriptor; a null or empty text
        /// passed to a constructor also falls back, since only a non-empty text wins.
        /// </summary>
        private string _stDescription = string.Empty;
        /// <summary>
        /// Reported by PropertyType in place of the wrapped type; the value Popup[] also switches
        /// on the element conversion in GetValue.
        /// </summary>
        private Type _customPropertyType;
        private TypeConverter _converter;
        private UITypeEditor _editor;

        /// <summary>
        /// Every constructor passes pd to base(pd), which copies its name and attributes, and also
        /// keeps pd in _basePropertyDescriptor for forwarding; any override not given stays null
        /// (or the empty description), so that member answers from pd.
        /// </summary>
        public CustomPropertyDescriptor(PropertyDescriptor pd, string stDescription)
            : base(pd)
        {
            _basePropertyDescriptor = pd;
            _stDescription = stDescription;
        }

        public CustomPropertyDescriptor(PropertyDescriptor pd, string stDescription, UITypeEditor editor)
            : base(pd)
        {
            _basePropertyDescriptor = pd;
            _stDescription = stDescription;
            _editor = editor;
        }

        public CustomPropertyDescriptor(PropertyDescriptor pd, Type customPropertyType, UITypeEditor editor, TypeConverter converter)
            : base(pd)
        {
            _basePropertyDescriptor = pd;
            _customPropertyType = customPropertyType;
            _converter = converter;
            _editor = editor;
        }

        public CustomPropertyDescriptor(PropertyDescriptor pd, Type customPropertyType)
            : base(pd)
        {
            _basePropertyDescriptor = pd;
            _customPropertyType = customPropertyType;
        }

        public CustomPropertyDescriptor(PropertyDescriptor pd, Type customPropertyType, UITypeEditor editor)
            : base(pd)
        {
            _basePropertyDescriptor = pd;
            _customPropertyType = customPropertyType;
            _editor = editor;
        }


        public CustomPropertyDescriptor(PropertyDescriptor pd)
            : base(pd)
        {
            _basePropertyDescriptor = pd;
        }

        public CustomPropertyDescriptor(PropertyDescriptor pd, UITypeEditor editor)
            : base(pd)
        {
            _basePropertyDescriptor = pd;
            _editor = editor;
        }



        public override void AddValueChanged(object component, EventHandler handler)
        {
            _basePropertyDescriptor.AddValueChanged(component, handler);
        }

        public override AttributeCollection Attributes
        {
            get
            {
                return _basePropertyDescriptor.Attributes;
            }
        }

        public override bool CanResetValue(object component)
        {
            return _basePropertyDescriptor.CanResetValue(component);
        }

        public override string Category
        {
            get
            {
                return _basePropertyDescriptor.Category;
            }
        }


        public override Type ComponentType
        {
            get
            {
                return _basePropertyDescriptor.ComponentType;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                if (_converter != null)
                    return _converter;

                return _basePropertyDescriptor.Converter;
            }
        }

        public override string Description
        {
            get
            {
                if (!String.IsNullOrEmpty(_stDescription))
                    return _stDescription;

                return _basePropertyDescriptor.Description;
            }
        }

        public override bool DesignTimeOnly
        {
            get
            {
                return _basePropertyDescriptor.DesignTimeOnly;
            }
        }

        /// <summary>
        /// Equality and hashing are those of the wrapped descriptor: wrapper.Equals(x) returns
        /// whatever pd.Equals(x) returns, and the wrapper and pd share a hash code.
        /// </summary>
        public override bool Equals(object obj)
        {
            return _basePropertyDescriptor.Equals(obj);
        }

        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
        {
            return _basePropertyDescriptor.GetChildProperties(instance, filter);
        }

        /// <summary>
        /// When an editor was supplied it is returned for every editorBaseType requested, without
        /// checking that it derives from that type; only without one is the request passed to the
        /// wrapped descriptor.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            if (_editor != null)
                return _editor;
            return _basePropertyDescriptor.GetEditor(editorBaseType);
        }

        public override int GetHashCode()
        {
            return _basePropertyDescriptor.GetHashCode();
        }

        /// <summary>
        /// The value is always read from the wrapped descriptor first. Only with a Popup[] type
        /// override is it cast to IPopup[], so the underlying value must then be an IPopup[] or
        /// null. Each element becomes a new Popup built from its Name and InsertionPosition, e.g.
        /// two IPopup entries give a new Popup[2]; a null array is returned unchanged.
        /// </summary>
        public override object GetValue(object component)
        {
            object returnValue = _basePropertyDescriptor.GetValue(component);
            if (_customPropertyType != null && _customPropertyType == typeof(Popup[]))
            {
                IPopup[] popups = (IPopup[])returnValue;
                if (popups != null)
                {

                    return Array.ConvertAll<IPopup, Popup>((IPopup[])popups, delegate(IPopup popupElement) { return new Popup(popupElement.Name, popupElement.InsertionPosition); });
                }
                else
                    return returnValue;
            }
            return returnValue;
        }

        public override bool IsBrowsable
        {
            get
            {
                return _basePropertyDescriptor.IsBrowsable;
            }
        }

        public override bool IsLocalizable
        {
            get
            {
                return _basePropertyDescriptor.IsLocalizable;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return _basePropertyDescriptor.IsReadOnly;
            }
        }

        public override string Name
        {
            get
            {
                return _basePropertyDescriptor.Name;
            }
        }

        /// <summary>
        /// Returns the override type even though GetValue converts only for Popup[]; with any other
        /// override the raw wrapped value is returned under the reported type.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                if (_customPropertyType != null)
                    return _customPropertyType;

                return _basePropertyDescriptor.PropertyType;
            }
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            _basePropertyDescriptor.RemoveValueChanged(component, handler);
        }

        public override void ResetValue(object component)
        {
            _basePropertyDescriptor.ResetValue(component);
        }

        /// <summary>
        /// The value goes to the wrapped descriptor as given; no conversion back from Popup[] to
        /// IPopup[] happens here, in contrast to GetValue.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            _basePropertyDescriptor.SetValue(component, value);

        }

        public override bool ShouldSerializeValue(object component)
        {
            return _basePropertyDescriptor.ShouldSerializeValue(component);
        }

        public override string ToString()
        {
            return _basePropertyDescriptor.ToString();
        }
    }


}
