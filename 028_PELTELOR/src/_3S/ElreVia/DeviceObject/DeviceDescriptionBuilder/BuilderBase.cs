/*
 * Base for the description builders: it holds the shared context and the builder's own XML node,
 * and turns string and file references into named child nodes. It also tracks reference
 * identifiers per language and places children in a fixed order of named slots. With no slot
 * names, InsertChild simply appends. With slot names, every child must match one of them, and the
 * nodes of each slot stay together with the slots in list order, however late each is added.
 * _xmlElement starts null and is assigned by derived classes.
 */
using System;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal abstract class BuilderBase
	{
        #region constructor

        public BuilderBase(BuilderContext context, string[] stChildNames)
            : this(context)
        {
            
            this._childNames = stChildNames;
        }

        public BuilderBase(BuilderContext context)
        {
            this._context = context;
            this._xmlElement = null;
            this._childNames = null;
        }

        #endregion

        #region fields

        protected BuilderContext _context;
        protected NodeBuilder _xmlElement;


        /// <summary>
        /// Slot names in the required document order; null means children are appended in arrival
        /// order.
        /// </summary>
        private string[] _childNames;
        /// <summary>
        /// First node inserted for each slot, indexed like _childNames; both node arrays are
        /// created on the first slotted InsertChild.
        /// </summary>
        private NodeBuilder[] _childNodes;
        /// <summary>
        /// Last node of each slot, left null while the slot holds only one node.
        /// </summary>
        private NodeBuilder[] _lastChildNodes;

        #endregion

        #region methods

        /// <summary>
        /// stName is validated even when stringRef is null, and a null reference then yields null
        /// with nothing added. Otherwise the reference's node is cloned under the tag stName and
        /// appended to xmlElement when one is given. The clone is returned either way, so callers
        /// can pass null and insert it themselves.
        /// </summary>
        internal virtual NodeBuilder AddStringRef(NodeBuilder xmlElement, string stName, IBuilderStringRef stringRef)
        {
            NodeBuilder xmlStringRef = null;

            if (this._context.IsIdentifierSyntaxOk(stName, true, true, false) == false)
            {
                throw new ApplicationException("stName is not a correct IEC Identifier");
            }
			if ( stringRef != null )
			{
				xmlStringRef = ((StringRefBuilder)stringRef).Value.CloneNode( stName );
                if (xmlElement != null)
                {
                    xmlElement.AppendChild(xmlStringRef);
                }

			}
            return xmlStringRef;
        }

        /// <summary>
        /// Same steps as AddStringRef, but cloning the file reference's node.
        /// </summary>
        internal virtual NodeBuilder AddFileRef(NodeBuilder xmlElement, string stName, IBuilderFileRef fileRef)
        {
            NodeBuilder xmlFileRef = null;

            if (this._context.IsIdentifierSyntaxOk(stName, true, true, false) == false)
            {
                throw new ApplicationException("stName is not a correct IEC Identifier");
            }
			if ( fileRef != null )
			{
				xmlFileRef = ((FileRefBuilder)fileRef).Value.CloneNode( stName );
                if (xmlElement != null)
                {
                    xmlElement.AppendChild(xmlFileRef);
                }
			}
            return xmlFileRef;
        }

        internal virtual bool CheckUniqueStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return CheckUniqueRef(this._context.StringIdentifiers, stLanguage, stIdentifier, stValue);
        }

        internal virtual bool CheckUniqueFileRef(string stLanguage, string stIdentifier, string stFileName)
        {
            return CheckUniqueRef(this._context.FileIdentifiers, stLanguage, stIdentifier, stFileName);
        }

        /// <summary>
        /// Keeps one identifier-to-value table per language. It returns true only when the
        /// identifier already exists for that language with the same value, meaning no new entry is
        /// needed. A new identifier is syntax-checked, stored, and gives false; a different value
        /// throws. Example: (en, Title, Motor) gives false, the same call again gives true, (en,
        /// Title, Pump) throws, and (de, Title, Motor) gives false because languages are kept
        /// apart.
        /// </summary>
        private bool CheckUniqueRef(LSortedList<string, LDictionary<string, string>> refList, string stLanguage, string stIdentifier, string stValue)
        {
            LDictionary<string, string> postvalues;
            if (refList.TryGetValue(stLanguage, out postvalues))
            {
                string prevValue;
                if (postvalues.TryGetValue(stIdentifier, out prevValue))
                {

					if (prevValue != stValue) 
                    {
                        throw new ArgumentException("stIdentifier has to be be unique according stLanguage");
                    }
                    //file/securityrefe/stringref is unchanged, no new reference required
                    return true;
                }
                else
                {
                    if (this._context.IsIdentifierSyntaxOk(stIdentifier, true, true, false) == false)
                    {
                        throw new ApplicationException("stIdentifier is not a correct IEC Identifier");
                    }

                    postvalues.Add(stIdentifier, stValue);
                }
            }
            else
            {
                if (this._context.IsIdentifierSyntaxOk(stIdentifier, true, true, false) == false)
                {
                    throw new ApplicationException("stIdentifier is not a correct IEC Identifier");
                }

                postvalues = new LDictionary<string, string>();
                postvalues.Add(stIdentifier, stValue);
                refList.Add(stLanguage, postvalues);
            }
            return false;
        }


        /// <summary>
        /// Example with slots A, B, C: adding C first appends it. Adding A then finds no filled
        /// earlier slot and goes before C. Adding B goes after A, giving A B C. A name outside the
        /// list throws once the scan ends.
        /// </summary>
        internal virtual void InsertChild(NodeBuilder xmlChild)
        {
            if (this._childNames == null)
            {
                this._xmlElement.AppendChild(xmlChild);
            }
            else
            {
                int nLength = this._childNames.Length;
                if (this._childNodes == null)
                {
                    this._childNodes = new NodeBuilder[nLength];
                    this._lastChildNodes = new NodeBuilder[nLength];
                }

                for (int i = 0; i < nLength; i++)
                {
                    if (this._childNames[i] == xmlChild.Name)
                    {
                        // The first node of each slot is recorded, and the slot's last node once a
                        // second exists. Later nodes with that name are inserted directly after the first.
                        NodeBuilder xmlSibling = this._childNodes[i];
                        if (xmlSibling != null)
                        {
                            this._xmlElement.InsertAfter(xmlChild, xmlSibling);
                            if (this._lastChildNodes[i] == null)
                            {
                                this._lastChildNodes[i] = xmlChild;
                            }
                        }
                        else
                        {
                            this._childNodes[i] = xmlChild;

                            // For the first node of an empty slot: go after the nearest filled
                            // earlier slot, else before the nearest filled later slot, else at the
                            // end.
                            xmlSibling = FindFirstOptional(i);
                            if (xmlSibling != null)
                            {
                                this._xmlElement.InsertAfter(xmlChild, xmlSibling);
                            }
                            else
                            {
                                xmlSibling = FindLastOptional(i);
                                if (xmlSibling != null)
                                {
                                    this._xmlElement.InsertBefore(xmlChild, xmlSibling);
                                }
                                else
                                {
                                    this._xmlElement.AppendChild(xmlChild);
                                }
                            }
                        }
                        return;
                    }
                }
                throw new ApplicationException("wrong initialisation of s_childName");
            }
        }

        /// <summary>
        /// Scans earlier slots from nStart-1 downward and returns the nearest filled slot's last
        /// node, or its first when it holds only one. A newly started slot therefore follows all of
        /// that slot's nodes.
        /// </summary>
        private NodeBuilder FindFirstOptional(int nStart)
        {
            for (int i = nStart - 1; i >= 0; i--)
            {
                NodeBuilder xmlSibling = this._childNodes[i];
                if (xmlSibling != null)
                {
                    return this._lastChildNodes[i] ?? xmlSibling;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans later slots upward and returns the nearest filled slot's first node, which starts
        /// that slot's run. Inserting before it keeps the later slot intact.
        /// </summary>
        private NodeBuilder FindLastOptional(int nStart)
        {
            int nMax = this._childNodes.Length;
            for (int i = nStart + 1; i < nMax; i++)
            {
                NodeBuilder xmlSibling = this._childNodes[i];
                if (xmlSibling != null)
                {
                    return xmlSibling;
                }
            }
            return null;
        }

        #endregion

        #region properties

        public virtual BuilderContext Context
        {
            get { return this._context; }
        }

        public virtual NodeBuilder Value
        {
            get { return this._xmlElement; }
        }

        #endregion
    }
}
