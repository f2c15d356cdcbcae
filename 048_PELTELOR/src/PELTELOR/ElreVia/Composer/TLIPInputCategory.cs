/*
 * Input assistant category that lists either the text lists or the image pools of a project. It
 * holds one TLIPItem per visible object and fills them once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    public class TLIPInputCategory : IInputAssistantCategory
    {
        private int m_nProj;
        private string m_Name;

        private List<TLIPItem> m_Items = new List<TLIPItem>();

        public TLIPInputCategory(int nProj, TLIPType type)
        {
            m_nProj = nProj;
            // Any type other than Textlist gets the image pool label, but items are added only for
            // Textlist and Imagepools. Any other value therefore gives an image pool category with
            // no items.
            m_Name = type == TLIPType.Textlist ? Strings.Input_Cat_Textlists : Strings.Input_Cat_Imagepools;
            if (type == TLIPType.Textlist)
                AddItems<ITextListObject>();
            else if (type == TLIPType.Imagepools)
                AddItems<IImagePoolObject>();
        }

        /// <summary>
        /// Enumerates all objects of type T in the project, skips those that are IHiddenObject, and
        /// keeps only those that are also IObject. Each kept object becomes an item whose name and
        /// qualified name are both its meta name.
        /// </summary>
        private void AddItems<T>()
        {
            foreach (T obj in Fun.Filter((T po) => !(po is PELTELOR.ElreVia.Core.Objects.IHiddenObject), OH.EnumAllT<T>(m_nProj)))
            {
                IObject obj1 = obj as IObject;

                if (obj1 != null)
                    m_Items.Add(new TLIPItem(obj1, obj1.MetaObject.Name, obj1.MetaObject.Name));
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        /// <summary>
        /// The arguments are ignored; List.ToArray returns a fresh copy on each call.
        /// </summary>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return m_Items.ToArray();
        }
    }
}
