// Checks that the text ids an element or
// input names in its attributes (those ending in "TextId") stand in its library's text lists, and
// notes them as texts the profile needs.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Runs as an ICheck: Check fills the message list that GetResultingMessages hands out, and
    /// CheckForNecessaryTexts feeds the same text ids into the profile's texts table.
    /// </summary>
    internal class LocalizationChecker : ICheck
    {
        private readonly string _stLibId;
        private readonly ISignature _sign;
        private readonly List<IMessage> _messages = new List<IMessage>();

        public LocalizationChecker(ITypeNodeTree tnt, string stLibId, ISignature sign, IPreCompileContext ctx)
        {
            _stLibId = stLibId;
            _sign = sign;
        }

        /// <summary>
        /// Evaluated again on each enumeration; attribute names match "TextId" at the end in any
        /// case, and empty values are skipped.
        /// </summary>
        private IEnumerable<string> TextIds
        {
            get
            {
                if (_sign == null || _sign.Attributes == null)
                    yield break;
                foreach (string stAttribute in _sign.Attributes)
                {
                    if (stAttribute.EndsWith("TextId", StringComparison.OrdinalIgnoreCase))
                    {
                        // With no value getter, the attribute counts as empty and yields nothing.
                        string stTextId = _sign.GetAttributeValue != null ? _sign.GetAttributeValue(stAttribute) : null;
                        if (!string.IsNullOrEmpty(stTextId))
                            yield return stTextId;
                    }
                }
            }
        }

        public void CheckForNecessaryTexts(PersistantTextsTable texts)
        {
            // The table lowers each "library|id" key and ignores duplicates, so calling this twice
            // adds nothing new.
            foreach (string stTextId in TextIds)
                texts.AddRequired(_stLibId, stTextId);
        }

        /// <summary>A warning for each text id that the library's text lists lack.</summary>
        public ICheck Check()
        {
            // Cleared first so that a repeated Check does not pile up warnings from an earlier
            // run.
            _messages.Clear();
            TextLocalizationHelper helper = new TextLocalizationHelper(_stLibId);
            foreach (string stTextId in TextIds)
            {
                string stDefault;
                // A warning needs both conditions: no language text found and the default equal to
                // the id itself; with no entries but a default of "OK" for id "Txt_Ok", nothing is
                // reported.
                if (helper.GetAllLanguageTexts(stTextId, out stDefault).Count == 0 && stDefault == stTextId)
                    _messages.Add(new VisualElementRepositoryMessage(string.Format(Strings.TextIdNotFound, stTextId, _sign.Name), Severity.Warning));
            }
            return this;
        }

        public IEnumerable<IMessage> GetResultingMessages()
        {
            // This is the live list, so the next Check clears what a caller still holds.
            return _messages;
        }
    }
}
