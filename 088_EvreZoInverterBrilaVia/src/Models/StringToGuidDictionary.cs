/*
 * Typed wrapper over DictionaryBase that maps string keys to Guid values.
 */
using System;
using System.Collections;

namespace EvreZo.Inverter.BrilaVia.Models
{
    public class StringToGuidDictionary : DictionaryBase
    {

        public void Add(string key, Guid value)
        {
           // Throws on a duplicate key, while the indexer setter overwrites the existing value.
           Dictionary.Add(key, value);
        }

        public bool Contains(string key)
        {
            return Dictionary.Contains(key);
        }

        public void Remove(string key)
        {
            Dictionary.Remove(key);
        }

        public Guid this[string key]
        {
            get
            {
                // A missing key yields null, and unboxing null to Guid throws, so check Contains
                // first.
                return (Guid)Dictionary[key];
            }

            set
            {
                Dictionary[key] = value;
            }

        }
    }
}
