/*
 * Holds static lookup tables that classify and rewrite attribute names by their text.
 * RecursiveAttributes and DefaultValueAttributes each keep the same set twice: once as Hashtable
 * keys for string lookups and once as a CommonAttributes bit mask for flag lookups. A change to
 * one form must be mirrored in the other. ImplicitAttributesAdder returns extra attributes to add
 * for a given attribute, and AttributeSetConverter maps an attribute name and value to
 * replacements. Static constructors fill every table once, and afterwards the tables are only
 * read.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem
{
	internal abstract class RecursiveAttributes
	{
		/// <summary>
		/// Only the keys matter here; the stored true values are never read.
		/// </summary>
		static Hashtable s_htAttrs;
        static CommonAttributes s_caRecursiveAttributes;

		static RecursiveAttributes()
		{
			s_htAttrs = new Hashtable();
			s_htAttrs[Attributes.Storable]				= true;
			s_htAttrs[Attributes.Animation]				= true;
			s_htAttrs[Attributes.Category]				= true;
			s_htAttrs[Attributes.ExpressionAllowed]		= true;
			s_htAttrs[Attributes.FlagBase]				= true;

            s_caRecursiveAttributes
                = CommonAttributes.Storable
                | CommonAttributes.Animation
                | CommonAttributes.Category
                | CommonAttributes.ExpressionAllowed
                | CommonAttributes.FlagBase
                ;
		}
		
		/// <summary>
		/// The lookup uses the Hashtable's default string equality, so it is case-sensitive. A null
		/// name makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public static bool IsRecursive(string stAttr)
		{
			return s_htAttrs.ContainsKey(stAttr);
		}

        public static bool IsRecursive(CommonAttributes ca)
        {
            // Returns true when any bit of ca is in the recursive mask, so Storable combined with
            // Visible counts as recursive. A zero value gives false.
            return (ca & s_caRecursiveAttributes) != 0;
        }
		
		protected RecursiveAttributes(){}
	}

    internal abstract class DefaultValueAttributes
    {
	    static Hashtable s_htAttrs;
        static CommonAttributes s_caDefaultAttrs;

        static DefaultValueAttributes()
        {
            s_htAttrs = new Hashtable();
            s_htAttrs[VisualElem.Attributes.Editable] = AttributeValues.Boolean.True;
            s_htAttrs[VisualElem.Attributes.EditableChilds] = AttributeValues.Boolean.True;
            s_htAttrs[VisualElem.Attributes.Visible] = AttributeValues.Boolean.True;
            s_htAttrs[VisualElem.Attributes.VisibleChilds] = AttributeValues.Boolean.True;

            s_caDefaultAttrs
                = CommonAttributes.Editable
                | CommonAttributes.EditableChilds
                | CommonAttributes.Visible
                | CommonAttributes.VisibleChilds
                ;
        }

        public static bool IsDefaultValue(CommonAttributes ca)
        {
            return (s_caDefaultAttrs & ca) != 0;
        }

        public static bool IsDefaultValue(string stAttr)
        {
            return s_htAttrs.ContainsKey( stAttr );
        }

        /// <summary>
        /// Every stored value is True, and unknown names also fall back to True, so with the tables
        /// as they stand this always returns "True". Only IsDefaultValue tells known names apart
        /// from unknown ones.
        /// </summary>
        public static string DefaultValue(string stAttr)
        {
            return
                s_htAttrs.ContainsKey( stAttr )
                ? (string)s_htAttrs[stAttr]
                : AttributeValues.Boolean.True;
        }
    
        protected DefaultValueAttributes(){}
    }


    internal class ImplicitAttributesAdder : IImplicitAttributesAdder
    {
        static Hashtable s_htToAdd;

        static ImplicitAttributesAdder()
        {
            //Attributes added to Set
            s_htToAdd = new Hashtable();
            //"AnimAttrs" Animation node
            Hashtable htAnimAttrs = new Hashtable();
            // Animation has its own table. TextIdNode and TooltipIdNode share a second table that
            // holds only IgnoreOffline.
            htAnimAttrs[Attributes.ExpressionAllowed] = AttributeValues.Boolean.True;
            s_htToAdd[Attributes.Animation] = htAnimAttrs;

            // Convert from "OffLineTextID" and "OffLineTooltipID" 
            htAnimAttrs = new Hashtable();
            htAnimAttrs[Attributes.IgnoreOffline] = string.Empty;
            s_htToAdd[Attributes.TextIdNode] = htAnimAttrs;
            s_htToAdd[Attributes.TooltipIdNode] = htAnimAttrs;
        }

        /// <returns>
        /// key:		name of the attribute to add
        /// value:	associated property object
        /// </returns>
        public Hashtable GetImplicitAttributes(string stAttr, string stValue)
        {
            // stValue is ignored, so the result depends on the attribute name alone. The returned
            // table is the shared static instance, and TextIdNode and TooltipIdNode get the very
            // same object. A caller that changes it therefore changes what later calls return.
            Hashtable htToAdd = (Hashtable)s_htToAdd[stAttr];
            if (htToAdd != null)
            {
                return htToAdd;
            }
            else
            {
                // Unknown names get a new empty table, so callers can iterate over the result
                // without a null check.
                return new Hashtable();
            }
        }
    }


    internal class AttributeSetConverter : IAttributeConverter
    {
        static Hashtable s_htAttrMappings;
        static Hashtable s_htValueMappings;

        static AttributeSetConverter()
        {
            s_htAttrMappings = new Hashtable();
            s_htValueMappings = new Hashtable();
            // Together these two entries rewrite an Animation attribute with any value into
            // Assigndestination with value Update. For example, ("Animation","False") becomes
            // ("Assigndestination","Update"), while ("Storable","True") passes through unchanged.
            s_htAttrMappings["Animation"] = "Assigndestination";
            s_htValueMappings["Animation"] = "Update";
        }

        public string GetConvertedAttribute(string stAttr)
        {
            if (stAttr == null) throw new ArgumentNullException("stAttr");

            string result = (string)s_htAttrMappings[stAttr];
            if (result == null)
            {
                return stAttr;
            }
            return result;
        }

        public string GetConvertedValue(string stAttr, string stValue)
        {
            if (stAttr == null) throw new ArgumentNullException("stAttr");
            if (stValue == null) throw new ArgumentNullException("stValue");
            
            // Only the attribute name selects the mapping. For a mapped name the incoming value is
            // discarded, although a null value is still rejected above.
            string result = (string)s_htValueMappings[stAttr];
            if (result == null)
            {
                return stValue;
            }
            return result;
        }
    }
}
