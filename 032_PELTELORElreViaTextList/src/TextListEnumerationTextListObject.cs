using System;
using System.Collections;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TextList
{
    [TypeGuid("{4B60233C-F940-4BEB-B331-82133B520151}")]
    [StorageVersion("3.5.9.0")]
    public class TextListEnumerationTextListObject : TextListObject, ITextListEnumerationTextListObject
    {
        public ArrayList TextList
        {
            get
            {
                return _textList;
            }
            set
            {
                _textList = value;
            }
        }

        /**
         * <summary>
         * Determines whether the object accepts the given parent object
         * </summary>
         * <param name="parentObject">The new parent object</param>
         * <returns>true, if object type accepts the parent, otherwise false</returns>
         */
        public override bool AcceptsParentObject(PELTELOR.ElreVia.Core.Objects.IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Returns an ID of the form enum_member_N that is not yet used in this text list.
        /// </summary>
        public override string GetUniqueIDString()
        {
            // Counts up from 1 until the ID is unused. For example, if enum_member_1 and
            // enum_member_2 exist, this returns enum_member_3.
            string st = "enum_member_";

            int i = 1;
            for (int j = -1; ContainsText(st + i, COLUMNINDEX_ID, out j); i++)
                ;
            return st + i;
        }

        /**
         * <summary>
         * Imports a textlist and merges it with existing entries if possible
         * </summary>
         * <remarks>Languages that are not present in this object are added</remarks>
         * <param name="stText">The text to import</param>
         * <param name="fileType">type of file</param>
         */
        public override void Import(string stText, TextListFileType fileType)
        {
            // The import is parsed into a temporary object first. Only its languages and
            // localisations are merged, so the rows defined by the declaration stay as they are.
            TextListObject tmpObject = new TextListObject();
            // Import to temporary object
            tmpObject.Import(stText, fileType);
            // Add missing languages
            foreach (string language in tmpObject.Languages)
            {
                if (!Languages.Contains(language))
                {
                    AddLanguage(language);
                }
            }
            // Add missing entries with localization

            Guid? oActiveApp = APEnvironment.Engine.Projects.PrimaryProject?.ActiveApplication;
            // When there is no primary project or active application, the languages are still
            // added but no localisations are merged.
            if (oActiveApp == null)
                return;
            TextListEnumerationHelper.AddLocalizations(this, tmpObject, oActiveApp.Value, _metaObject.ObjectGuid);
        }

        /// <summary>
        /// Generate a compatible copy of current object what has the same entries in the same order but a different structure
        /// which is required for export to old versions
        /// </summary>
        /// <returns></returns>
        public ITextListObject GenerateCompatibleCopy()
        {
            TextListObject ret = new TextListObject(false);
            if (ret == null)
            {
                return null;
            }

            ret.MetaObject = MetaObject.Clone() as PELTELOR.ElreVia.Core.Objects.IMetaObject;
            if (ret.MetaObject == null)
            {
                return null;
            }

            foreach (string langID in Languages)
            {
                ret.AddLanguage(langID);
            }

            foreach (TextListRow tlr in _textList)
            {
                if (tlr.Clone() is TextListRow tlrNew)
                {
                    tlrNew.Changed = tlr.Changed;
                    ret.AddRow(tlrNew);
                }
            }

            // After the swap, ID holds the member's value expression and Default holds the member
            // name.
            SwitchIdAndDefault(ret);
            ParseIDValues(ret, MetaObject.Name);

            return ret;
        }

        private void SwitchIdAndDefault(ITextListObject tlo)
        {
            for (int i = 0; i < tlo.Count; i++)
            {
                ITextListRow tlr = tlo.GetTextListRowAt(i);
                string tempString = tlr.ID;
                tlr.ID = tlr.Default;
                tlr.Default = tempString;
            }
        }

        /// <summary>
        /// Parses entire ID-Value in the textlist.
        /// </summary>
        /// <param name="textList">the textlist containing the entries</param>
        /// <param name="stTextListName">Name of the textlist</param>
        private void ParseIDValues(ITextListObject textList, string stTextListName)
        {
            long nCurrentCaseTag = -1;

            Guid? oActiveApp = APEnvironment.Engine.Projects.PrimaryProject?.ActiveApplication;
            if (oActiveApp == null)
                return;

            // The last row is skipped, on the assumption that it is the empty trailing row.
            for (int nRow = 0; nRow < textList.Count - 1; nRow++)
            {
                ITextListRow row = textList.GetTextListRowAt(nRow);
                if (String.IsNullOrEmpty(row.ID))
                {
                    // An empty value takes the previous value plus one, the same way enum members
                    // are numbered. For example, values "", "5", "" become 0, 5, 6.
                    row.ID = (++nCurrentCaseTag).ToString();
                }
                else if(TextListEnumerationHelper.EvaluateValueString(oActiveApp.Value, textList.MetaObject.ObjectGuid , row.ID, out nCurrentCaseTag))
                {
                    row.ID = nCurrentCaseTag.ToString();
                }
                else
                {
                    // A value that cannot be evaluated becomes empty. nCurrentCaseTag then holds
                    // whatever the failed evaluation returned.
                    row.ID = string.Empty;
                }
            }
        }
    }
}
