/*
 * Provides a diff-tree node that shows a reference element node's subtree under its own display
 * string and, on assignment, replaces an element in a visual object's element list with a copy of
 * the given element. The copy is made by saving the element, wrapped in clipboard data, through a
 * binary archive writer into a memory stream and loading it back with a binary archive reader. The
 * reloaded element is stamped with the left editor's object GUID. It is then stored at the list
 * position of the element whose Id equals the reference element's Id. EqualsFlat returns false in
 * every case, so this node is reported as differing from any counterpart.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal sealed class CriticalPropertiesDiffNode : VisualDiffNodeBase, IDiffVisualNodeWithSimpleValue
    {
        /// <summary>
        /// Supplies both the element shown as this node's value and the Id used to locate the
        /// element to replace during assignment.
        /// </summary>
        private readonly VisualElemDiffNode _reference;

        private readonly IDiffGenericModificationsTable _modificationsTable;

        /// <summary>
        /// Set once to the reference's element object and exposed through Value.
        /// </summary>
        private object _value;

        private String _string;

        /// <summary>
        /// Each child node of the reference is passed to AddChild, so this node presents the same
        /// subtree as the reference while showing its own string.
        /// </summary>
        internal CriticalPropertiesDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, VisualElemDiffNode reference, String @string)
            : base(provider)
        {
            _reference = reference;
            _modificationsTable = modificationsTable;
            _value = reference.VisualElem;
            _string = @string;

            foreach (IDiffGenericNode childNode in _reference.ChildNodes)
            {
                AddChild(childNode);
            }
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Forwards to the three-argument overload with bUseGivenValue set to true.
        /// </summary>
        public void AssignValue(IObject modifiableObject, Object value)
        {
            AssignValue(modifiableObject, value, true);
        }

        public Object Value
        {
            get
            {
                return _value;
            }
        }

        #endregion #region IDiffGenericNodeWithSimpleValue Members
        
        /// <summary>
        /// Matches by reference equality (== on interface references) and returns the first
        /// matching position, or -1 when no slot holds the element.
        /// </summary>
        private int FindElementIndex(IVisualElem elem, IVisualElemList elemList)
        {
            for (int i = 0; i < elemList.Count; i++)
            {
                if (elem == elemList.GetVisualElem(i))
                {
                    return i;
                }
            }
            return -1;
        }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            return false;
        }

        public override String GetString()
        {
            return _string;
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// The element to replace is found by the reference's Id in the target object's list, and
        /// its position is located afterwards by identity.
        /// </summary>
        public void AssignValue(IObject modifiableObject, Object value, bool bUseGivenValue)
        {
            IVisualObject visualObject = modifiableObject as IVisualObject;
            System.Diagnostics.Debug.Assert(visualObject != null, "vo != null");

            IVisualElem6 elemToBeReplaced = Utilities.FindElementById(_reference.VisualElem.Id, visualObject.VisualElemList) as IVisualElem6;
            VisualDiffContentProvider contentProvider = Provider as VisualDiffContentProvider;
            CompoundVisualEditor editor = contentProvider.EdLeft;

            ChunkedMemoryStream stream = new ChunkedMemoryStream();

            IArchiveWriter writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(Guids.BinaryArchiveWriter);
            System.Diagnostics.Debug.Assert(writer != null);
            // Strings in the archive are written as UTF-16 (Encoding.Unicode).
            writer.Initialize(stream, System.Text.Encoding.Unicode);            

            // No hotkey inputs are saved with the element.
            IHotkeyInput[] inputs = null;

            VisuEditorClipboardData elementData = new VisuEditorClipboardData(value as IVisualElem, inputs);

            writer.Save(elementData);
            stream.Close();

            // The bytes are read out after the writer's stream is closed, and a second stream over
            // them lets the reader start from the beginning.
            Byte[] bytes = stream.ToArray();

            ChunkedMemoryStream readStream = new ChunkedMemoryStream(bytes);            
            IArchiveReader reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(Guids.BinaryArchiveReader);            
            System.Diagnostics.Debug.Assert(reader != null);

            reader.Initialize(readStream);

            try
            {
                // Load may return either a bare element or the clipboard wrapper, and both shapes
                // are handled.
                Object data = reader.Load();
                IVisualElem newElemMember = null;

                inputs = null;

                if (data is IVisualElem)
                {
                    newElemMember = (IVisualElem)data;
                }
                else if (data is VisuEditorClipboardData)
                {
                    VisuEditorClipboardData clipData = (VisuEditorClipboardData)data;

                    newElemMember = clipData.VisualElement;
                    inputs = clipData.Hotkeys;
                }

                // dangerous if a vis. element is inserted when this is an VE search object that does not represent a specific instance
                System.Diagnostics.Debug.Assert(newElemMember != null);
                // The copy gets the left editor's object GUID before it is placed in the list.
                newElemMember.OwningObjectGuid = editor.ObjectGuid;

                // Writing into the found index leaves the replacement at the same list position as
                // the element it replaces.
                int index = FindElementIndex(elemToBeReplaced, visualObject.VisualElemList);
                visualObject.VisualElemList[index] = newElemMember;
            }
            catch (Exception)
            {
            }
        }

        #endregion #region IDiffGenericNodeWithSimpleValue Members
    }
}
