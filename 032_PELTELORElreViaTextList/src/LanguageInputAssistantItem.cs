/*
 * Wraps one language name as an input assistant entry. Name and QualifiedName both return that
 * name. The item is always selectable, has no children, type or documentation, and shows a
 * language icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.TextList
{
	public class LanguageInputAssistantItem : PELTELOR.ElreVia.InputAssistant.IInputAssistantItem2
 {
    private string _stLanguage = string.Empty;

    public LanguageInputAssistantItem(string stLanguage)
    {
       _stLanguage = stLanguage;
    }

    #region IInputAssistantItem Members

    public bool Selectable
    {
       get
        {
            return true;
        }
    }

    public string HtmlDocumentation
	{
		get {
            return null;
        }
	}

    public PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems()
    {
      return null;
    }

    public string Name
    {
       get { return _stLanguage; }
    }

    public string Type
    {
       get { return null; }
    }

    public Icon Icon
    {
      // The icon is fetched from the engine's resource manager on every read, and is looked up
      // relative to this type.
      get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.LanguageSmall.ico"); }
    }

    public string QualifiedName
    {
      get { return _stLanguage; }
    }
		
		#endregion

      #region IInputAssistantItem2 Members

      /// <summary>
      /// The setter discards its value, so Selectable keeps reporting true.
      /// </summary>
      bool IInputAssistantItem2.Selectable
      {
         set
         {
         }
      }

      public string Comment
      {
         get { return string.Empty; }
      }

      /// <summary>
      /// An entry already stored under the same name is kept, so the first item added for a
      /// language wins.
      /// </summary>
      public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
      {
         if (!items.ContainsKey(Name))
            items[Name] = this;
      }

      #endregion
 }
}
