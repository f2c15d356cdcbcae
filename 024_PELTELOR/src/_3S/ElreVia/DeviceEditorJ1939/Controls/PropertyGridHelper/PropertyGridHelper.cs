/*
 * Exposes a keyed set of CustomProperty objects to a property grid as if they were the properties
 * of one object, and forwards value changes from any contained property as a single container
 * event. Properties enter through Add, which subscribes the container to each property's change
 * event, and leave through Remove, which unsubscribes before removing. When a grid asks for
 * properties, GetProperties(Attribute[]) wraps each visible property in a
 * CustomPropertyDescriptor. The other descriptor methods defer to TypeDescriptor's default
 * reflection of the container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// Carries the property whose value changed from a CustomProperty up through the container's
    /// PropertyValueChanged event.
    /// </summary>
    public class PropertyValueChangedArgs : EventArgs
    {
        public CustomProperty ChangedProperty;

        public PropertyValueChangedArgs(CustomProperty Property)
        {
            this.ChangedProperty = Property;
        }
    }

    public class PropertyContainer : Dictionary<uint, CustomProperty>, ICustomTypeDescriptor
    {
        public event PropertyValueChangedHandler PropertyValueChanged;
        /// <summary>
        /// Raises the event only when a handler is attached, and passes the container rather than
        /// the property as the sender.
        /// </summary>
        protected virtual void OnPropertyValueChanged(PropertyValueChangedArgs e)
        {
            if (PropertyValueChanged != null)
                PropertyValueChanged(this, e);
        }

        #region add/remove methods
        /// <summary>
        /// Uses the property's own Key as the dictionary key; a duplicate key makes the base Add
        /// throw before the handler is attached, so a rejected property stays unsubscribed.
        /// </summary>
        public void Add(CustomProperty Property)
        {
            this.Add(Property.Key, Property);
            Property.PropertyValueChanged += new PropertyValueChangedHandler(Property_PropertyValueChanged);
        }
        
        /// <summary>
        /// Relays a contained property's change so listeners need only subscribe to the container.
        /// </summary>
        void Property_PropertyValueChanged(object sender, PropertyValueChangedArgs e)
        {
            OnPropertyValueChanged(e);
        }

        /// <summary>
        /// Returns false for an unknown key without touching the dictionary. Unsubscribing with a
        /// fresh delegate instance works because delegates compare equal by target and method.
        /// </summary>
        public bool Remove(uint uiKey)
        {
            CustomProperty Property = null;
            this.TryGetValue(uiKey, out Property);

            if (Property != null)
            {
                Property.PropertyValueChanged -= new PropertyValueChangedHandler(Property_PropertyValueChanged);
                return base.Remove(uiKey);
            }
            else
                return false;

        }
        #endregion

        #region <<ICustomTypeDescriptor>>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Builds the grid's property list: each visible entry becomes one descriptor, in
        /// dictionary enumeration order, and hidden entries are left out entirely. The attribute
        /// filter is handed to each descriptor unchanged.
        /// </summary>
        public System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<System.ComponentModel.PropertyDescriptor> descriptors = new List<System.ComponentModel.PropertyDescriptor>();
            CustomProperty Property = null;

            foreach (CustomProperty p in this.Values)
            {
                if (p.IsVisible)
                {
                    Property = p;
                    descriptors.Add(new CustomPropertyDescriptor(ref Property, attributes));
                }
            }

            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        /// <summary>
        /// Passing true makes TypeDescriptor skip this class's own descriptor methods, so this
        /// overload yields the container type's reflected properties rather than the CustomProperty
        /// entries.
        /// </summary>
        public System.ComponentModel.PropertyDescriptorCollection GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true);
        }

        /// <summary>
        /// The container itself is reported as the owner of every descriptor.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        #endregion
    }
}
