// Stand-in for the platform's property item: one property shown by the property control
// (name, description, value, category, kind, access, bounds, renderer/editor and tag).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core
{
    public class PropertyItem : IPropertyItem, ICloneable
    {
        public IPropertyObjectWrapper ObjectWrapper { get; set; }

        public PropertyViewType Type { get; set; }

        public PropertyViewAccess Access { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public object DataObject { get; set; }

        public string Category { get; set; }

        public string LowerBound { get; set; }

        public string UpperBound { get; set; }

        public Guid RendererGuid { get; set; }

        public Guid EditorGuid { get; set; }

        public ITreeTableViewEditorFactory EditorFactory { get; set; }

        public object Tag { get; set; }

        PropertyType IPropertyItem.Type { get; set; }

        PropertyAccess IPropertyItem.Access { get; set; }

        IPropertyViewObjectWrapper IPropertyViewItem.ObjectWrapper { get; set; }

        IPropertyViewRendererFactory IPropertyViewItem.RendererFactory { get; set; }

        IPropertyViewEditorFactory IPropertyViewItem.EditorFactory { get; set; }

        protected PropertyItem()
        {
        }

        protected PropertyItem(string stName, string stDescription, object dataObject, string category, PropertyViewType type, PropertyViewAccess access, string lowerBound, string upperBound, Guid rendererGuid, object arg9, Guid editorGuid, object arg11, object tag)
        {
            Name = stName;
            Description = stDescription;
            DataObject = dataObject;
            Category = category;
            Type = type;
            Access = access;
            LowerBound = lowerBound;
            UpperBound = upperBound;
            RendererGuid = rendererGuid;
            EditorGuid = editorGuid;
            EditorFactory = arg11 as ITreeTableViewEditorFactory;
            Tag = tag;
        }

        /// <summary>A shallow copy: the copy shares value, wrapper and factories with this item.</summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
