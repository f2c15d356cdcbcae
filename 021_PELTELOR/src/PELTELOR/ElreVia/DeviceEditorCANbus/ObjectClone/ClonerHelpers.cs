/*
 * Collects the reflected fields of a type together with those declared on each of its base
 * classes, walking up until the next base would be object. Each level's GetFields result is merged
 * in, and a field reported by more than one level is kept only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.ObjectClone
{
    internal static class ClonerHelpers
    {
        public static FieldInfo[] GetFieldInfosIncludingBaseClasses(Type type, BindingFlags bindingFlags)
        {
            FieldInfo[] fieldInfos = type.GetFields(bindingFlags);
            // If this class doesn't have a base, don't waste any time
            if ((type.BaseType == typeof(object)))
            {
                return fieldInfos;
            }

            // Fields are matched by declaring type and name, so a field already returned for a
            // derived level is not added again when its declaring class is reached.
            List<FieldInfo> fieldInfoList = new List<FieldInfo>(fieldInfos);

            // Otherwise, collect all types up to the furthest base class
            while (type.BaseType != typeof(object))
            {
                type = type.BaseType;
                fieldInfos = type.GetFields(bindingFlags);
                for (int i = 0; (i < fieldInfos.Length); i++)
                {
                    bool bAdd = true;
                    for (int j = 0; j < fieldInfoList.Count; j++)
                    {
                        if (fieldInfoList[j].DeclaringType == fieldInfos[i].DeclaringType && fieldInfoList[j].Name == fieldInfos[i].Name)
                        {
                            bAdd = false;
                            break;
                        }
                    }

                    if (bAdd)
                        fieldInfoList.Add(fieldInfos[i]);
                }
            }
            return fieldInfoList.ToArray();
        }

    }
}
