// Stand-in for the language model manager plug-in's extensions of meta objects.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LanguageModelManager.Extensions
{
    public static class MetaObjectExtensions
    {
        /// <summary>The sub-objects of the object whose object is of the type of that guid.</summary>
        public static IList<IMetaObject> GetObjects(this IMetaObject metaObject, Guid typeGuid)
        {
            var result = new List<IMetaObject>();
            foreach (Guid guid in metaObject.SubObjectGuids)
            {
                IMetaObject sub = SystemInstances.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, guid);
                TypeGuidAttribute attribute = sub == null ? null : TypeGuidAttribute.FromObject(sub.Object);
                if (attribute != null && attribute.Guid == typeGuid)
                    result.Add(sub);
            }
            return result;
        }
    }
}
