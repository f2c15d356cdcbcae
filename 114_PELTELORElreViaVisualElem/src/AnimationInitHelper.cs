/*
 * Collects the animation start values that an installed visual element type declares through
 * numbered attributes named AnimationInitValue1, AnimationInitValue2 and so on. The constructor
 * looks the type up by name in the element repository. Attributes are read only when the element
 * also supports the fifth identification interface. Each attribute value is split at '|' into a
 * member path and an initial value, and the pairs are kept in attribute order as PathAndValue
 * entries that GetInitValues hands out.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    internal class AnimationInitHelper
    {
        private List<PathAndValue> _AnimationInitList = new List<PathAndValue>();       

        public AnimationInitHelper(string stElementTypeName)
        {
            if (stElementTypeName == null)
                throw new ArgumentNullException("stElementTypeName");
            IVisualElementIdentification Element = APEnvironment.VisualElementRepository.FindInstalledElement(stElementTypeName);
            // An unknown type name is an error, but a known element without the fifth interface is
            // not: the constructor then just leaves the list empty.
            if (Element == null)
                throw new ArgumentOutOfRangeException("stElementTypeName", String.Format("The requested element type '{0}' is not available in the active visualization profile.", stElementTypeName));
            IVisualElementIdentification5 elem = Element as IVisualElementIdentification5;
            if (elem == null)
                return;
            Initialize(elem);
        }

        internal void Initialize(IVisualElementIdentification5 elem)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");

            String AttributeName = String.Format("AnimationInitValue");
            // Numbering starts at 1, so an attribute ending in 0 is never read, and a gap in the
            // numbers ends the scan.
            int i = 1;
            while (true)
            {
                // An exception while reading an attribute also stops the collection.
                try
                {
                    string attrName = AttributeName + i.ToString();
                    if (!elem.HasAttribute(attrName))
                        return;

                    string value = elem.GetAttributeValue(attrName);
                    string[] pathAndValue = value.Split('|');
                    // Exactly one '|' is required: "Pos.X|5" yields path "Pos.X" and value "5",
                    // while "a|b|c" has three parts and stops the scan, keeping earlier pairs.
                    if (pathAndValue.Length != 2)
                        return;
                    string path = pathAndValue[0];
                    string initValue = pathAndValue[1];
                    _AnimationInitList.Add(new PathAndValue(path, initValue));
                    i++;
                }
                catch { return; }
            }
        }

        public IEnumerable<PathAndValue> GetInitValues()
        {
            // Returns the list field itself, so a later Initialize call also shows up in results
            // already handed out.
            return _AnimationInitList;
        }
    }

    /// <summary>
    /// Immutable pair of a member path and its start value, typed as object though Initialize
    /// always supplies strings.
    /// </summary>
    internal class PathAndValue
    {
        private string _stPath;
        private object _Value;
        internal PathAndValue(string stPath, object Value)
        {
            _stPath = stPath;
            _Value = Value;
        }

        public string MemberPath { get { return _stPath; } }
        public object Value { get { return _Value; } }

    }
}
