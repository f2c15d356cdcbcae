// The texts of a text id in the text lists
// of an open library (the library an element comes from).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class TextLocalizationHelper
    {
        private PersistantTextsTable _texts;
        private readonly string _stLibrary;

        public TextLocalizationHelper(string stLibrary)
        {
            _stLibrary = stLibrary;
        }

        /// <summary>The translations of the text id; the default text is the row's default, else the id itself.</summary>
        public Dictionary<string, string> GetAllLanguageTexts(string stTextId, out string stDefault)
        {
            Dictionary<string, string> texts;
            if (stTextId != null && Texts.TryGetAllLanguageTexts(_stLibrary, stTextId, out texts, out stDefault))
                return texts;
            stDefault = stTextId;
            return new Dictionary<string, string>(LocalizationLanguages.LanguageComparer);
        }

        /// <summary>The texts of the library's text lists, read once.</summary>
        private PersistantTextsTable Texts
        {
            get
            {
                if (_texts == null)
                {
                    _texts = new PersistantTextsTable();
                    int nHandle;
                    if (Utilities.ProjectHandleIfOpened(_stLibrary, out nHandle))
                    {
                        foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nHandle))
                        {
                            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, objectGuid);
                            if (typeof(ITextListObject).IsAssignableFrom(stub.ObjectType))
                                _texts.AddReference(_stLibrary, nHandle, objectGuid);
                        }
                        _texts.FillTable();
                    }
                }
                return _texts;
            }
        }
    }
}
