/*
 * Builds an input assistant category that lists the text list languages found in every open
 * project except the one asking. GetItems passes straight to CollectItems. CollectItems reads the
 * plain text lists and the text list object containers of those projects and hands each text list
 * to AddLanguages. AddLanguages fills two parallel lists: one of language strings for duplicate
 * checks and one of items, so each language appears once, in order of first discovery.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.TextList
{
	[TypeGuid("{6BD9F8EB-1C91-4fb7-A4B5-26B31E6852AC}")]
 public class AvailableLanguagesInLibrariesInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
 {
    private string m_stName = Strings.LanguagesLibraries;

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

       // Only projects whose handle differs from the requesting one are scanned, so the caller's
       // own text lists never contribute to this category.
       foreach(IProject project in APEnvironment.Engine.Projects.Projects)
       {
          if(project.Handle!=nRequestingProjHandle)
          {
             foreach( IMetaObjectStub metaStub in Utilities.GetAllTextListStubs( project.Handle ))
             {
                IMetaObject metaObjTextList = (IMetaObject) metaStub;
                // The stub is cast to IMetaObject only to get its handle and guid; a null result
                // from GetObjectToRead skips that text list.
                IMetaObject metaTextList = APEnvironment.ObjectMgr.GetObjectToRead( metaObjTextList.ProjectHandle, metaObjTextList.ObjectGuid );
                if(metaTextList != null)
                {
                   ITextListObject textlist = (ITextListObject) metaTextList.Object;
                   AddLanguages(alRet, alRetItems, textlist);
                }
             }

             foreach(IMetaObjectStub stub2 in Utilities.GetAllTextListObjectContainerStubs(project.Handle)) 
             {
                IMetaObject metaObjTextListObjContainer;
                if(( metaObjTextListObjContainer = APEnvironment.ObjectMgr.GetObjectToRead(stub2.ProjectHandle, stub2.ObjectGuid) )!=null) 
                {
                   ITextListObjectContainer textListObjContainer;
                   // The as cast skips containers that hold some other object type; each
                   // implementation inside a matching container contributes its own text list.
                   if((textListObjContainer = metaObjTextListObjContainer.Object as ITextListObjectContainer) != null) 
                   {
                      foreach(ITextListObjectImplementation textListObjImpl in textListObjContainer.TextListObjectImplementations) 
                      {
                         AddLanguages(alRet, alRetItems, textListObjImpl.TextListObject);
                      }
                   }
                }
             }
          }
       }
       LanguageInputAssistantItem[] retArray = new LanguageInputAssistantItem[alRetItems.Count];
       alRetItems.CopyTo( retArray );
       return retArray;
    }

    /// <summary>
    /// Example: lists with languages [de, en] then [en, fr] yield items de, en, fr, because the
    /// second en is already in alRet. ArrayList.Contains compares strings with Equals, so case
    /// matters.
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
