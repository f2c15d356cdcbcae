/*
 * Implements ICustomTypeDescriptor so that events, attributes, converters, editors, names and
 * defaults come from ordinary TypeDescriptor reflection over this object, while both GetProperties
 * overloads go to the abstract GetCustomProperties that each subclass supplies. Subclasses
 * therefore control only which property descriptors a property grid sees, and every descriptor
 * reads from this same instance.
 */
using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
    [Serializable]
    internal abstract class AbstractCustomTypeDescriptor : ICustomTypeDescriptor
    {
        protected AbstractCustomTypeDescriptor()
        {
        }

        // Custom property descriptors
        protected abstract PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes);

        public TypeConverter GetConverter()
        {
            // Passing true for noCustomTypeDesc makes TypeDescriptor reflect over the type
            // directly instead of asking this ICustomTypeDescriptor again, which would recurse
            // back into these methods.
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Property values are always read from this instance, including for descriptors that
            // subclasses wrap or replace.
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Property discovery is the one part delegated to subclasses; the attribute filter is
            // passed through unchanged.
            return GetCustomProperties(attributes);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // The parameterless overload passes an empty filter array rather than null, so
            // GetCustomProperties always receives a non-null array.
            return GetCustomProperties(new Attribute[0]);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
    }
}
