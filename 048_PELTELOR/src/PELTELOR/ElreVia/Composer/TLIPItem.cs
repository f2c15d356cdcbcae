/*
 * Input assistant item in a two-level tree of text lists and image pools. An item built with an
 * object stands for the list or pool: it cannot be selected, its documentation is empty, and
 * GetItems yields one child per entry with a non-empty ID. A child is built without an object, so
 * it is selectable, documents itself by its qualified name and has no children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    public class TLIPItem : IInputAssistantItem
    {
        private string m_Name;
        private string m_QualifiedName;
        private IObject m_Obj;

        public TLIPItem(IObject obj, string name, string qualifiedName)
        {
            m_Obj = obj;
            m_Name = name;
            m_QualifiedName = qualifiedName;
        }

        public Icon Icon
        {
            // The icon is loaded by file name on every access and is the same for lists, pools and
            // entries.
            get { return MiscHelpers.LoadIcon("TL_IP_IconSmall.ico"); }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string QualifiedName
        {
            get { return m_QualifiedName; }
        }

        public string Type
        {
            get { return ""; }
        }

        /// <summary>
        /// Object-level items return an empty string, and entry items return their qualified name.
        /// </summary>
        public String HtmlDocumentation
        {
            get
            {
                if (m_Obj != null)
                {
                    return "";
                }
                else
                {
                    return QualifiedName;
                }
            }
        }

        public bool Selectable
        {
            get
            {
                if (m_Obj == null)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// The image pool test comes before the text list test, so an object implementing both is
        /// listed as a pool. A child's qualified name is the parent's meta name, a dot and the
        /// entry ID: a pool named Images with entry Logo gives Name Logo and QualifiedName
        /// Images.Logo. With no object, or one of neither kind, the result is empty.
        /// </summary>
        public IInputAssistantItem[] GetItems()
        {
            List<IInputAssistantItem> newItems = new List<IInputAssistantItem>();

            IImagePoolObject ipo = m_Obj as IImagePoolObject;
            ITextListObject tlo = m_Obj as ITextListObject;

            if (ipo != null)
            {
                for (int i = 0; i < ipo.Count; i++)
                {
                  if (ipo[i].ID != String.Empty)
                    newItems.Add(new TLIPItem(null, ipo[i].ID, ((IObject)ipo).MetaObject.Name + "." + ipo[i].ID));
                }

            }
            else if (tlo != null)
            {
                for (int i = 0; i < tlo.Count; i++)
                {
                  if (tlo.GetTextListRowAt(i).ID != String.Empty)
                    newItems.Add(new TLIPItem(null,
                                                tlo.GetTextListRowAt(i).ID,
                                                ((IObject)tlo).MetaObject.Name + "." +
                                                tlo.GetTextListRowAt(i).ID));
                }
            }

            return newItems.ToArray();
        }
    }
}
