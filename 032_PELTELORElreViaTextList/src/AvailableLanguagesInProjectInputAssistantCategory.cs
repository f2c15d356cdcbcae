/*
 * Builds an input assistant category that lists the languages used by the text lists of the
 * requesting project alone. GetItems forwards to CollectItems, which reads that project's text
 * lists and then its text list object containers. AddLanguages merges each list's languages into
 * two parallel lists, so a language shared by several lists yields one item, placed where it was
 * first seen.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.TextList
{
	[TypeGuid("{1D6D1215-2BEC-4096-A92B-0BEF27B9B7EB}")]
 public class AvailableLanguagesInProjectInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
 {
    private string m_stName = Strings.LanguagesProject;
    #region IInputAssistantCategory Members

    public PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
       return CollectItems(nProjectHandle, objectGuid);
    }

    public string Name
    {
       get
       {
          return m_stName;
       }
       set
       {
          m_stName = value;
       }
    }

    public bool EnableStructuredView
    {
       get { return false; }
    }

    #endregion

    private LanguageInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
    {
       ArrayList alRet = new ArrayList();
       ArrayList alRetItems = new ArrayList();
       // Only the requesting project's handle is queried; the object guid argument plays no part
       // in the result.
       IMetaObjectStub[] astubTextLists = Utilities.GetAllTextListStubs(nRequestingProjHandle);
       foreach(IMetaObjectStub stub in astubTextLists)
       {
          // GetObjectToRead may return null, in which case the text list adds no languages.
          IMetaObject metaObjTextList = (IMetaObject) stub;
          IMetaObject metaTextList = APEnvironment.ObjectMgr.GetObjectToRead( metaObjTextList.ProjectHandle, metaObjTextList.ObjectGuid );
          if( metaTextList != null)
          {
             ITextListObject textlist = (ITextListObject) metaTextList.Object;
             AddLanguages(alRet, alRetItems, textlist);
          }
       }

       foreach(IMetaObjectStub stub2 in Utilities.GetAllTextListObjectContainerStubs(nRequestingProjHandle)) 
       {
          IMetaObject metaObjTextListObjContainer;
          if(( metaObjTextListObjContainer = APEnvironment.ObjectMgr.GetObjectToRead(stub2.ProjectHandle, stub2.ObjectGuid) )!=null) 
          {
             ITextListObjectContainer textListObjContainer;
             // The as cast skips containers holding another object type instead of throwing.
             if((textListObjContainer = metaObjTextListObjContainer.Object as ITextListObjectContainer) != null) 
             {
                foreach(ITextListObjectImplementation textListObjImpl in textListObjContainer.TextListObjectImplementations) 
                {
                   AddLanguages(alRet, alRetItems, textListObjImpl.TextListObject);
                }
             }
          }
       }


       // An empty array, not null, is returned when no text lists or languages exist.
       LanguageInputAssistantItem[] retArray = new LanguageInputAssistantItem[alRetItems.Count];
       alRetItems.CopyTo( retArray );
       return retArray;
    }

    /// <summary>
    /// alRet holds the plain strings for the Contains check, and alRetItems holds the matching
    /// items in the same order.
    /// </summary>
    private static void AddLanguages(ArrayList alRet, ArrayList alRetItems, ITextListObject textlist)
    {
       foreach(string stLang in textlist.Languages)
       {
          if(!alRet.Contains(stLang))
          {
             alRet.Add(stLang);
             alRetItems.Add(new LanguageInputAssistantItem(stLang));
          }
       }
    }

 }
}
