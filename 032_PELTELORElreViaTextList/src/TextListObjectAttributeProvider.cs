/*
 * Builds its attribute list once, in the constructor, by reflecting over Attributes and its nested
 * types, then exposes that list through ProvidedAttributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextList
{
    [TypeGuidAttribute("{988ABB45-799B-4000-AFAE-979101CC8498}")]
    class TextListObjectAttributeProvider : PELTELOR.ElreVia.Core.LanguageModel.IAttributeProvider
    {
        PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.LanguageModel.IAttribute> _attributes = new PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.LanguageModel.IAttribute>();

        public TextListObjectAttributeProvider()
        {

            AddAttributesRecursively(typeof(Attributes));
        }

        /// <summary>
        /// Nested types are visited before the type's own fields. Attributes itself declares no
        /// fields, so every entry comes from NodeIdentificationAttributes.
        /// </summary>
        private void AddAttributesRecursively(Type t)
        {
            foreach (Type nt in t.GetNestedTypes())
            {
                AddAttributesRecursively(nt);
            }

            foreach (System.Reflection.FieldInfo fi in t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if (fi.FieldType != typeof(string))
                {
                    continue;
                }

                // Static fields are read with a null instance.
                string attrStr = fi.GetValue(null) as string;

                System.Diagnostics.Debug.Assert(attrStr != null, string.Format("Failed to get string value from {0}.{1}", t.Name, fi.Name));

                //ensure existing case
                _attributes.Add(new GenericAttribute(attrStr));

                //ensure lower case
                if (attrStr.ToLowerInvariant() != attrStr)
                {
                    // A lowercase copy is added when it differs from the original, so
                    // "AcceptsTextListEnum" also yields "acceptstextlistenum". All four current
                    // constants contain capitals, giving eight entries.
                    _attributes.Add(new GenericAttribute(attrStr.ToLowerInvariant()));
                }
            }
        }

        #region IAttributeProvider Members

        public IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IAttribute> ProvidedAttributes
        {
            // The internal list itself is returned, not a copy.
            get { return _attributes; }
        }

        #endregion
    }
}
