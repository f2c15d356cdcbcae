/*
 * Applies values edited in the property view to the element's stored members and keeps related
 * data in step: the element's static sub-element type name, the alpha byte of edited colors, image
 * size, and configured input actions. Edits enter through HandleObjectWrapperChange, which records
 * the old value, stores the new one in both the property-view wrapper and the matching member,
 * then lets an optional listener rebuild the property tree. Merging with a new language model
 * updates the description tree and the complex inputs before the property tree is rebuilt and the
 * description-changed event is raised. Geometry, mouse, keyboard and painting calls are forwarded
 * to the inner _veVisualElem. The input-event table _htConfiguredInputs is shared by the
 * input-dialog handler, SetInputActions and the InputEvents property.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisuGenerated;					// PRQA S 3179
using PELTELOR.ElreVia.Utilities;
using GuidId=System.Guid;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VisualElem.VisualArea;

namespace PELTELOR.ElreVia.VisualElem
{
    #region IVisualElem4 etc (Deprecated)
    public partial class GenericVisualElem: GenericObject2, IVisualElem20
    {
        /// <summary>
        /// Routine wird aufgerufen, wenn ein Member im Eigenschafteneditor geändert wurde
        /// ohne das spezialklassen wie EnumEditor oder TypeNodeEditor
        /// benutzt wurden. Bsp.: Color,String
        /// </summary>
        /// <param name="pn">Node im Eigenschaftseditor, deren Wert geändert wurde</param>
        /// <param name="id">Attribut-Id des geänderten Values</param>
        /// <param name="typeNode">Node im Grammatikbaum, der des geänderten Ids</param>
        /// <param name="currentValue">Der zu setzende Wert in der Darstellungsform des Grammatikbaums also Uint32Editor bzw. Color ...</param>
        /// <param name="oldValues">Alle alten Eigenschaften als ArrayListObject</param>
        private void HandleObjectWrapperChange
                                (IPropertyViewNode pn, long id, ITypeNode typeNode, 
                                 object currentValue, ArrayList oldValues)
        {
            // The complete path of the edited node is resolved first, so that the member lookup
            // below finds or creates the member for this exact position in the property tree.
            string strPath = GetCompletePath(pn);
            // --------------------------------------------------
            // Behandlung eventueller doppelter TypeNodeIds
            // --------------------------------------------------
            RemoveDuplicateIds(id);
            IVisualElemMember vemMember = GetVisualElemMember(id, strPath, 
                                                              true, null);

            // Editing the static type selects one of the installed element's sub-element types,
            // and the element's name is rebuilt from that choice.
            if (typeNode.CompletePath == "m_StaticType")
            {
                // The installed element description supplies the list of sub-element type names
                // that the edited value is mapped onto.
                IVisualElementIdentification idenValue = APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName);
                bool isTargetVisuLite = false;
                ITargetVisuLight targetVisuLightActual = null;
                // A TargetVisu Light check is only possible with a primary project; without one,
                // or when no TargetVisu Light object can be created, isTargetVisuLite stays false.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    targetVisuLightActual = APEnvironment.TryCreateTargetVisuLight();
                    if (targetVisuLightActual != null)
                    {
                        targetVisuLightActual.Initialize(projectHandle, _guidOwningObject);
                        isTargetVisuLite = targetVisuLightActual.IsTargetVisuLight();
                    }
                }

                // The value arrives either as a sub-element type name or as an index; both forms
                // end up as an index into SubElementTypes.
                int iCurrentStaticTypeIndex = 0;
                // A name is mapped to its position by counting the non-matching entries before it;
                // with types A, B, C and value "B", iIndex is 1 when B is reached, so index 1 is
                // selected.
                if (currentValue is string)
                {
                    int iIndex = 0;
                    foreach (string strSubElementTypeName in idenValue.SubElementTypes)
                    {
                        if (strSubElementTypeName.Equals((string)currentValue))
                            iCurrentStaticTypeIndex = iIndex;
                        else
                            iIndex++;
                    }
                }
                else
                {
                    // A non-string value is cast to an index as is, so it has to be an int within
                    // the range of SubElementTypes.
                    iCurrentStaticTypeIndex = (int)currentValue;
                }

                // On a TargetVisu Light target, index 1 of VisuFbElemSimple is shifted to the next
                // sub-element type; a string value, mapped by its name above, is not shifted.
                if (isTargetVisuLite && idenValue.TypeName == "VisuFbElemSimple" && !(currentValue is string) && (int)currentValue == 1)//Movable
                    iCurrentStaticTypeIndex++;

                // The name is only rebuilt when the element has sub-element types; otherwise
                // _stName keeps its current value.
                if (idenValue != null &&  idenValue.SubElementTypes.Length > 0) 
                {
                    _stName = GetCanonicalSubelementName 
                        (idenValue.SubElementTypes[iCurrentStaticTypeIndex]);
                    // Sonst kann es zu nicht reduzierten Objekt-Paaren kommen
                }

            }

            // Alten Wert im VEM holen
            if (vemMember.Value is ArrayList)
            {
                // The member's previous value is converted into the wrapper's standard form and
                // appended to the caller's oldValues list, so the caller still holds the value
                // from before the edit.
                oldValues.Add(pn.Item.ObjectWrapper.ConvertToStandardObject
                                                       ((ArrayList)vemMember.Value));
            }
            else
            {
                // A single value is wrapped in a one-element list because ConvertToStandardObject
                // takes an ArrayList.
                ArrayList std = new ArrayList();
                std.Add(vemMember.Value);
                oldValues.Add(pn.Item.ObjectWrapper.ConvertToStandardObject(std));
            }
            
            // Sonderbehandlung für  NamedStyleColor / NamedStyleFont

            if (!(pn.Item.ObjectWrapper is NamedFontPropertyWrapper))
            {
                // Colors shown with a transparency node, and font-description colors, keep the old
                // alpha byte; named fonts skip this step completely.
                if (typeNode.Attributes.HasAttribute("ShowTransparencyNode") || pn.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper)
                {

                    // By default the caller's oldValues list is passed and its first entry is
                    // read; named colors and font-description colors pass the member's own stored
                    // value instead.
                    object oldValuesTmp = oldValues;
                    if (pn.Item.ObjectWrapper is NamedColorPropertyWrapper || pn.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper)
                    {
                        oldValuesTmp = vemMember.Value;
                    }
                    // currentValue comes back with the old alpha and the new RGB, in the same form
                    // as the new value where that form is rebuilt (uint, Color, object array or
                    // ColorFontView).
                    currentValue = HandleObjectWrapperChangeForColorsWithTransparencyValue(oldValuesTmp, currentValue);
                    // Font-description colors and color-font wrappers keep their data object as it
                    // was; every other wrapper shows the merged color.
                    if (!(pn.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper) && !(pn.Item.ObjectWrapper is ColorFontPropertyWrapper))
                    {
                        pn.Item.DataObject = currentValue;
                    }
                    // currentValue hat jetzt das Bit 31 - 24 von alten Wert

                }//if, ShowTransparencyNode
            }

            // The wrapper takes the new value first, because its ArrayListObject, read next,
            // reflects that value.
            pn.Item.ObjectWrapper.StandardObject = currentValue;

            // For enumerations StandardObject is the selected index, so only that one entry of the
            // wrapper's list is stored in the member rather than the whole list.
            if (pn.Item.ObjectWrapper is EnumPropertyWrapper)
            {
                // Wert im anderen Node setzen
                vemMember.Value = pn.Item.ObjectWrapper.ArrayListObject[
                                       (int)pn.Item.ObjectWrapper.StandardObject];
            }
            else
            {
                // Wert im anderen Node setzen
                vemMember.Value = pn.Item.ObjectWrapper.ArrayListObject;
            }


            // Bei Veränderung bestimmter Properties weiter Datenmembers anpassen
            IComplexPropertyChangeListener listener = 
                GetComplexPropertyChangeListener(typeNode);
            // A listener registered for this type node can update further members; when
            // PropertyChanged returns true, the property tree is rebuilt so that added or removed
            // properties become visible.
            if (listener != null)
            {
                if (listener.PropertyChanged(this, _guidOwningObject, pn, 
                                             typeNode, id, DescriptionTree, ref currentValue))
                {
                    CreatePropertyTree();
                }
            }

            // A named font and its font-description color are sibling nodes under the same parent;
            // editing either one notifies the other so both stay consistent.
            if (pn.Item.ObjectWrapper is NamedFontPropertyWrapper)
            {
                FontDescriptionNamedColorPropertyWrapper wrapper = this.FindFirstSiblingObjectWrapper<FontDescriptionNamedColorPropertyWrapper>(pn);
                if (wrapper != null)
                    wrapper.NotifyFontChanged((NamedFontPropertyWrapper)pn.Item.ObjectWrapper);
            }
            else if (pn.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper)
            {
                NamedFontPropertyWrapper wrapper = this.FindFirstSiblingObjectWrapper<NamedFontPropertyWrapper>(pn);
                if (wrapper != null)
                    wrapper.NotifyFontColorChanged((FontDescriptionNamedColorPropertyWrapper)pn.Item.ObjectWrapper);
            }
        }//HandleObjectWrapperChange(IPropertyViewNode pn, long id, ITypeNode typeNode)

        /// <summary>
        /// Returns the new color carrying the alpha byte of the old color. Example: old uint
        /// 0x80FF0000 gives alpha 0x80000000; a new Color with ARGB 0xFF00FF00 is masked to
        /// 0x0000FF00, combined into 0x8000FF00 and returned as a Color with A = 0x80.
        /// </summary>
        private object HandleObjectWrapperChangeForColorsWithTransparencyValue(object oldValuesObj, object currentValue)
        {
            // Both values start fully opaque, so an old value of a type not handled below
            // contributes an alpha of 0xFF.
            uint uiColorTransparency = 0xff000000;
            uint uiBackColorTransparency = 0xff000000;
            ArrayList backobjs = null;
            object backobj;
            // When a list of old values is passed, only its first entry is used.
            if (oldValuesObj.GetType() == typeof(ArrayList))
            {
                backobjs = (ArrayList)oldValuesObj;
                backobj = backobjs[0];
            }
            else
            {
                backobj = oldValuesObj;
            }
            // For a uint the alpha is kept by masking to the top byte; for color objects the A
            // component is shifted into bits 31 to 24, so every branch yields the same layout.
            if (backobj.GetType() == typeof(uint))
            {
                uiBackColorTransparency = System.Convert.ToUInt32(backobj);
                uiBackColorTransparency &= 0xff000000;
            }
            else if (backobj.GetType() == typeof(Color))
            {
                uiBackColorTransparency = (uint)((Color)backobj).A;
                uiBackColorTransparency <<= 24;
            }
            else if (backobj.GetType() == typeof(NamedStyleColor))
            {
                // A named style color contributes the alpha of its OriginalColor.
                NamedStyleColor colorobj = (NamedStyleColor)backobj;
                uiBackColorTransparency = (uint)colorobj.OriginalColor.A;
                uiBackColorTransparency <<= 24;
            }
            else if (backobj.GetType() == typeof(NamedStyleFont))
            {
                // A named style font carries its color as uint, Color or NamedStyleColor; each
                // form is read the same way as at the top level.
                NamedStyleFont nsf = (NamedStyleFont)backobj;
                object colorObj = nsf.Color;
                if (colorObj.GetType() == typeof(uint))
                {
                    uiBackColorTransparency = System.Convert.ToUInt32(colorObj);
                    uiBackColorTransparency &= 0xff000000;
                }
                else if (colorObj.GetType() == typeof(Color))
                {
                    uiBackColorTransparency = (uint)((Color)colorObj).A;
                    uiBackColorTransparency <<= 24;
                }
                else if (colorObj.GetType() == typeof(NamedStyleColor))
                {
                    NamedStyleColor colorobj = (NamedStyleColor)colorObj;
                    uiBackColorTransparency = (uint)colorobj.OriginalColor.A;
                    uiBackColorTransparency <<= 24;
                }
            }
            else if (backobj.GetType() == typeof(ColorFontView))
            {
                // A ColorFontView contributes the alpha of its Color property.
                ColorFontView cfv = (ColorFontView)backobj;
                uiBackColorTransparency = (uint)cfv.Color.A;
                uiBackColorTransparency <<= 24;
            }
            else if (backobj is FontDescription)
            {
                // Checked with "is", so types derived from FontDescription take this branch as
                // well; its color is read like that of a NamedStyleFont.
                FontDescription nsf = (FontDescription)backobj;
                object colorObj = nsf.Color;
                if (colorObj.GetType() == typeof(uint))
                {
                    uiBackColorTransparency = System.Convert.ToUInt32(colorObj);
                    uiBackColorTransparency &= 0xff000000;
                }
                else if (colorObj.GetType() == typeof(Color))
                {
                    uiBackColorTransparency = (uint)((Color)colorObj).A;
                    uiBackColorTransparency <<= 24;
                }
                else if (colorObj.GetType() == typeof(NamedStyleColor))
                {
                    NamedStyleColor colorobj = (NamedStyleColor)colorObj;
                    uiBackColorTransparency = (uint)colorobj.OriginalColor.A;
                    uiBackColorTransparency <<= 24;
                }
            }
            else if (backobj.GetType() == typeof(object[]))
            {
                // An object array is read through its first entry, which has to be a uint or a
                // Color.
                object[] objarr = (object[])backobj;
                if (objarr[0].GetType() == typeof(uint))
                {
                    uiBackColorTransparency = System.Convert.ToUInt32(objarr[0]);
                    uiBackColorTransparency &= 0xff000000;
                }
                else if (objarr[0].GetType() == typeof(Color))
                {
                    uiBackColorTransparency = (uint)((Color)objarr[0]).A;
                    uiBackColorTransparency <<= 24;
                }
            }

            // From here the new value is examined; cvt records its form so the result can be
            // returned in that same form.
            backobjs = null;
            object[] objs = null;
            ColorFontView cfview = null;
            ColorValueTypes cvt =ColorValueTypes.IntAsColor;
            // A list contributes its first entry, while an object array is kept whole and unpacked
            // in the object-array branch below.
            if (currentValue.GetType() == typeof(ArrayList))
            {
                backobjs = (ArrayList)currentValue;
                backobj = backobjs[0];
            }
            else if (currentValue.GetType() == typeof(object[]))
            {
                // The array itself is kept in backobj, so the later branch can write the merged
                // color back into element 0.
                backobj = (object[])currentValue;
            }
            else
            {
                backobj = currentValue;
            }
            // A uint is taken as a raw ARGB value and returned as a uint.
            if (backobj.GetType() == typeof(uint))
            {
                uiColorTransparency = System.Convert.ToUInt32(backobj);
                cvt = ColorValueTypes.IntAsColor;
            }
            else if (backobj.GetType() == typeof(Color))
            {
                Color cl = (Color)backobj;
                uiColorTransparency = (uint)cl.ToArgb();
                cvt = ColorValueTypes.ColorAsColor;
            }
            else if (backobj.GetType() == typeof(NamedStyleColor))
            {
                NamedStyleColor colorobj = (NamedStyleColor)backobj;
                uiColorTransparency = (uint)colorobj.OriginalColor.ToArgb();
                cvt = ColorValueTypes.NamedStyleColorAsColor;
            }
            else if (backobj.GetType() == typeof(object[]))
            {
                // The first entry of the array is cast to Color; the array is then reused as the
                // result with that entry replaced.
                objs = (object[])backobj;
                backobj = objs[0];
                cvt = ColorValueTypes.NamedStyleColorAsColor;
                Color cl = (Color)backobj;
                uiColorTransparency = (uint)cl.ToArgb();
            }
            else if (backobj.GetType() == typeof(ColorFontView))
            {
                // The ColorFontView instance passed in is changed in place and returned as the
                // result.
                cvt = ColorValueTypes.NamedStyleFontColorAsColorFontView;
                cfview = (ColorFontView)backobj;
                Color cl = cfview.Color;
                uiColorTransparency = (uint)cl.ToArgb();
            }


            // Only the RGB bytes of the new color are kept; for example 0xFF00FF00 becomes
            // 0x0000FF00.
            uiColorTransparency &= 0x00ffffff;

            // The old alpha fills bits 31 to 24; with 0x80000000 the result is 0x8000FF00.
            uiColorTransparency |= uiBackColorTransparency;

            // The merged value is converted back into the form found in the new value.
            if (cvt == ColorValueTypes.IntAsColor)
            {
                currentValue = uiColorTransparency;
            }
            else if (cvt == ColorValueTypes.ColorAsColor)
            {
                Color newColoor = Color.FromArgb((int)uiColorTransparency);
                currentValue = newColoor;
            }
            else if (cvt == ColorValueTypes.NamedStyleColorAsColor)
            {
                // objs is set only by the object-array branch; a NamedStyleColor passed on its own
                // therefore leaves currentValue as it was.
                if (objs != null)
                {
                    Color newColor = Color.FromArgb((int)uiColorTransparency);
                    objs[0] = newColor;
                    currentValue = objs;
                }
            }
            else if (cvt == ColorValueTypes.NamedStyleFontColorAsColorFontView)
            {
                if (cfview != null)
                {
                    Color newColor = Color.FromArgb((int)uiColorTransparency);
                    cfview.Color = newColor;
                    currentValue = cfview;
                }
            }

            // Lists and object arrays are returned as their converted element or as the same
            // array; a plain uint or Color is returned as a new value.
            return currentValue;
        }//HandleObjectWrapperChangeForColorsWithTransparencyValue(object oldValuesObj, object currentValue)

        /// <summary>
        /// Scans the children of the node's parent in order and returns the first wrapper of type
        /// T, or null when the parent is not an IPropertyViewNode2 or no child holds a T.
        /// </summary>
        private T FindFirstSiblingObjectWrapper<T>(IPropertyViewNode node) where T : class
        {
            Debug.Assert(node != null, "node != null");

            IPropertyViewNode2 parent = node.ParentNode as IPropertyViewNode2;
            if (parent == null)
                return null;

            // The node itself is among the parent's children, so it is found first if its own
            // wrapper is a T.
            for (int i = 0; i < parent.ChildCount; i++)
            {
                IPropertyViewNode childNode = parent.GetChild(i);
                if (childNode.Item != null && childNode.Item.ObjectWrapper is T)
                    return (T)childNode.Item.ObjectWrapper;
            }
            return null;
        }

        /// <summary>
        /// Stores the edited image reference, redirecting it to a global image pool entry when no
        /// pool knows it, and resizes the element to the image unless the type node opts out.
        /// </summary>
        private void HandleImageChange(ref object currentValue, ITypeNode node)
        {
            // With the ImageWithDefaultValue editor, "<default>" and the empty string are stored
            // directly and no image search or resize happens.
            if (node.Attributes.HasAttribute("EditorType"))
            {
                string strEditorType = node.Attributes.GetAttributeValue("EditorType");
                if (strEditorType.Equals("ImageWithDefaultValue"))
                {
                    if (currentValue.ToString().Equals("<default>"))
                    {
                        _vemImageId.Value = "<default>";
                        return;
                    }
                    else if (currentValue.ToString().Equals(string.Empty))
                    {
                        _vemImageId.Value = string.Empty;
                        return;
                    }
                }
            }

            // The image pool search needs the primary project's handle and the owning object.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IImagePoolSearcher searcher = APEnvironment.CreateImagePoolSearcher();
            searcher.Initialize(projectHandle, _guidOwningObject, false);
                      
            // The value is first looked up as is in the image pools visible from the owning
            // object.
            IImagePoolObject4 imagePoolObject = searcher.SearchForImagePool
                                                (currentValue.ToString())
                                       as IImagePoolObject4;
            
            IVisualElemMember vemIsotropicType = GetVisualElemMember("m_nIsotropicType");

            IImageInfo imageInfoFromSearchResult = null;

            // When no pool knows the value, it is treated as a file that AddGlobalImagePoolItem
            // adds to the global pool; an empty returned path leaves the member and the value
            // unchanged.
            if (imagePoolObject == null)
			{
                string		fullPath;

                // --------------------------------------------------
                // Datei global im Dateipool suchen
                // --------------------------------------------------
                fullPath = Utilities.AddGlobalImagePoolItem(_guidOwningObject,
                                                            currentValue.ToString());
                // When a path is returned, that pool is searched again so the image info is
                // available for resizing.
                if (!String.IsNullOrEmpty(fullPath))
                {
                    imagePoolObject = searcher.SearchForImagePool(fullPath) 
													as IImagePoolObject4;
                    if (imagePoolObject != null)
                        imageInfoFromSearchResult = imagePoolObject.GetImageInfoFromID(fullPath);

                    // Den Wert auf den gefundenen globalen Eintrag umlenken
                    currentValue = fullPath;
                    // The member is switched to the full path of the global entry, so later
                    // lookups find the pool item.
                    _vemImageId.Value = fullPath;
                }
            }
            else
            {
                // When a pool is found, the stored member keeps the original value, so the
                // reference stays by id and does not become a file path.
                string strImageID = currentValue.ToString();
                // Only the text after the last dot is used as the image id; for "Pool.Logo" the id
                // is "Logo", and a value without a dot is used whole.
                string[] strArr = strImageID.Split(new char[] { '.' });
                //imageID may contain the pool id as prefix in the form P-xx.ImageID
                string imageID = strArr[strArr.Length - 1];
                imageInfoFromSearchResult = imagePoolObject.GetImageInfoFromID(imageID);

				//We do not have to set the image pool id here, since we also have to store in this
				//case that the image is given by id and not as static path, so the original
				//value stays untouched
            }


            // Skalierung an das Bild anpassen
            if (!node.Attributes.HasAttribute("NoResizeOnValueChange") && 
				imageInfoFromSearchResult != null && 
				imageInfoFromSearchResult.ImageAccessException == null)
            {
                // Resizing happens only without NoResizeOnValueChange, with image info found, and
                // without an access error when the image was loaded.
                IImageInfoVectorBased vectorInfo = imageInfoFromSearchResult as IImageInfoVectorBased;
                // Vector images give their intrinsic size; bitmaps give the size of the loaded
                // image.
                Size imageSize = vectorInfo != null ? vectorInfo.IntrinsicSize : imageInfoFromSearchResult.Image.Size;
                Rectangle rectCurrent = _veVisualElem.GetRect();
                // The top-left corner stays where it is; only width and height change to the image
                // size.
                _veVisualElem.SetRect(rectCurrent.X, rectCurrent.Y,
                                     imageSize.Width,
                                     imageSize.Height);
                // Center nodes are recalculated because they depend on the rectangle just changed.
                _veVisualElem.UpdateCenterNodesWithCurrentRect();
            }
        }

        /// <summary>
        /// Liefert den Vaternode des TypeNodeEditors,AlignEditors
        /// </summary>
        private IPropertyViewNode GetParent3(IPropertyViewNode propertyViewNode)
        {
            // Returns the node three levels up: the parent, then two more steps. If the chain ends
            // sooner, null is returned.
            int levelsLeft = 3;
            IPropertyViewNode pvn = propertyViewNode.ParentNode;
            while(pvn != null && levelsLeft > 1)
            {
                pvn = pvn.ParentNode;
                levelsLeft--;
            }
            return pvn;
        }

        /// <summary>
        /// Returns the node n levels up; n = 1 gives the parent, and n of 1 or less also gives the
        /// parent. Null is returned when the chain is shorter.
        /// </summary>
        private IPropertyViewNode GetParentN(IPropertyViewNode propertyViewNode, int n)
        {
            IPropertyViewNode pvn = propertyViewNode.ParentNode;
            while (pvn != null && n > 1)
            {
                pvn = pvn.ParentNode;
                n--;
            }
            return pvn;
        }

        // --------------------------------------
        // Input Dialog
        // --------------------------------------

        /// <summary>
        /// Bei Änderung des Wertes im Eingabedialog wird die Hashtable mit 
        /// allen Eingabeaktionen verändert
        /// </summary>
        /// <param name="currentValue">Wert der sich geändert hat</param>
        /// <param name="pn">die InputDialog PropertyViewNode</param>
        void OnInputDataChanged(object currentValue, IPropertyViewNode pn)
        {
            // The value has to be an InputEditorData; the cast throws for anything else.
            InputEditorData inputData = (InputEditorData) currentValue;

            // Fall EXECUTEXXX wird ggf. von TargetVisu instantiiert -> können entfernen
            string executeName = "EXECUTE" + inputData.configurationEvent.Substring(2).ToUpperInvariant();
            // The EXECUTE entry is built from the event name without its first two characters;
            // "OnMouseDown" gives "EXECUTEMOUSEDOWN". The name needs at least two characters or
            // Substring throws.
            if (_htConfiguredInputs[executeName] != null)
                _htConfiguredInputs.Remove(executeName);

            // entweder ganz entfernen, oder ersetzen
            if (inputData.selectedActions.Length == 0)
                _htConfiguredInputs.Remove(inputData.configurationEvent);
            else
            {
                // The stored actions are a copy, so later changes in the dialog do not alter the
                // configured inputs.
                _htConfiguredInputs[inputData.configurationEvent] = inputData.SelectedActionsCloned;
            }
            // The property node shows the edited value so the dialog and the tree agree.
            pn.Item.DataObject = currentValue;

            // Clearing _sentinel makes the next access recompute whatever it caches from the input
            // configuration.
            _sentinel = null; // Neuberechnung auslösen
        }
		
        internal void SetInputActions(IInputEvent inputEvent, IEnumerable<IInputAction> inputActions)
        {
            // Each action is cloned, so the stored array does not share instances with the
            // caller's actions.
            List<IInputAction> actionsCloned = new List<IInputAction>();

            foreach (IInputAction action in inputActions)
                actionsCloned.Add((IInputAction)action.Clone());

            // An empty action list removes the event entirely instead of storing an empty array,
            // matching how InputEvents skips empty entries.
            if (actionsCloned.Count == 0)
                _htConfiguredInputs.Remove(inputEvent.EventName);
            else
                _htConfiguredInputs[inputEvent.EventName] = actionsCloned.ToArray();
        }

        /// <summary>
        /// Returns and replaces the table itself, not a copy, so changes made through it change
        /// this element's input configuration directly.
        /// </summary>
        internal Hashtable ConfiguredInputs
        {
            get { return _htConfiguredInputs; }
            set { _htConfiguredInputs = value; }
        }



        public void UpdateChanges ()
        {
            OnElementChanged ();
        }

        /// <summary>
        /// The element's description tree is merged first, then its complex inputs; frames reattach
        /// to their frame info; the property tree is rebuilt from the merged trees; and listeners
        /// are told last.
        /// </summary>
        public void MergeWithLanguageModel (ISignature newRootSign)
        {
            DescriptionTree.MergeWithLanguageModel (newRootSign);
            MergeWithLanguageModelForComplexInputs ();
            if (this.IsFrame)
                AttachToFrameInfo ();
            CreatePropertyTree ();

            OnElementDescriptionChanged (this, new VisualElementDescriptionChangedEventArgs ());
        }

        private void MergeWithLanguageModelForComplexInputs ()
        {
            // Benutzerdefinierte Implementierung suchen
            Hashtable ht = new CaseInsensitiveHashtable ();
            // The element has to be installed; otherwise an InvalidOperationException naming the
            // type is thrown.
            IVisualElementIdentification id = APEnvironment.VisualElementRepository.FindInstalledElement (_stTypeName);
            if (id == null)
                throw new InvalidOperationException (string.Format (Strings.ElementNotInstalled_Pattern, _stTypeName));

            // alle aktuellen Eingabe-Elemente unserer Implementierung durchlaufen
            IVisualElementInputInformation[] arrInput = id.AvailableInputs;
            // Maps each input implementation name of the installed element to its global
            // signature; the table ignores case.
            foreach (IVisualElementInputInformation informationInput in arrInput)
                ht [informationInput.TypeName] = LanguageModelUtilities.FindSignatureGlobally (informationInput.TypeName);

            // Complex inputs whose implementation is not among the installed element's inputs, or
            // has no global signature, are left unmerged.
            foreach (ComplexInput ci in _htConfiguredComplexInputs.Values)
            {
                ISignature signCurrent = (ISignature) ht[ci.ImplementationName];
                if (signCurrent != null)
                    ci.DescriptionTree.MergeWithLanguageModel (signCurrent);
            }
        }

        private void DoFrameIsotropicConversionIfNeeded ()
        {
            // Converts the older isotropy member into the newer one. With no member of either
            // kind, ISOTROPIC is added; an older member with a value gives ISOTROPIC for true and
            // ANISOTROPIC for false.
            long longIsotropicTypeId = 2600327796L;
            long longIsotropicTypeId_NewDef = 3549563837L;
            
            IVisualElemMember vemIsotropicType = _memberList.GetVisualElemMemberByTypeNodeId(longIsotropicTypeId);
            IVisualElemMember vemIsotropicTypeNew = _memberList.GetVisualElemMemberByTypeNodeId(longIsotropicTypeId_NewDef);
            // default is isotropic, so if we do not have any entry, add isotropic as new value
            // if we have an entry with true, add isotropic as new value
            // if we have an entry with false, add anisotropic as new value
            bool bAddIsotropicTypeNew = (vemIsotropicType == null && vemIsotropicTypeNew == null) ||
                                        (vemIsotropicType != null && vemIsotropicType.Value != null);

            // The older member is removed whenever it exists, even when no newer member is written
            // because its value was null.
            if (vemIsotropicType != null)
                _memberList.Remove(vemIsotropicType);

            // When only the newer member exists, bAddIsotropicTypeNew is false and that member is
            // left untouched.
            if (bAddIsotropicTypeNew)
            {
                string strValue = "ANISOTROPIC";
                // A null older member means the default, which is isotropic; otherwise its value
                // has to be a bool for the cast.
                if (vemIsotropicType == null || (bool)vemIsotropicType.Value )
                {
                    strValue = "ISOTROPIC";
                }
                if (vemIsotropicTypeNew != null)
                {
                    //Value already there -> only set the value
                    vemIsotropicTypeNew.Value = strValue;
                }
                else
                {
                    //no member
                    vemIsotropicTypeNew = new VisualElemMember(longIsotropicTypeId_NewDef, "m_nIsotropicType", strValue);
                    // A new member is added only when none with the new id exists, so the list
                    // keeps a single isotropy entry.
                    _memberList.Add(vemIsotropicTypeNew);
                }
            }
        } //private void DoFrameIsotropicConversionIfNeeded
   

        // ---- IVisualElem implementation -----------------------

        public bool HasAction ()
        {
            return false;
        }

        public bool HandleMouse (Control control, MessageType mtType, int x, int y)
        {
            // Geometry, hit-testing, cursor and keyboard members below hand the call on to the
            // inner visual element, which holds the rectangle and the selection state.
            return _veVisualElem.HandleMouse (control, mtType, x, y);
        }
        
        public IUndoableAction[] HandleMouse (MessageType mtType, int x, int y, ref bool bProcessed)
        {
            // This overload always throws; mouse handling needs the overload that also takes the
            // Control.
            throw new Exception ("Use IVisualElem8.HandleMouse(Control, MessageType, int, int, ref bool) instead");
        }
        
        public IUndoableAction[] HandleMouse (Control control, MessageType mtType, int x, int y, ref bool bProcessed)
        {
            IUndoableAction[] actions = _veVisualElem.HandleMouse (control, mtType, x, y, ref bProcessed);
            // When the inner element handled the message, the control is invalidated and repainted
            // at once, so the change shows before the undo actions are returned.
            if (bProcessed)
            {
                control.Invalidate ();
                control.Update ();
            }
            
            return actions;	// PRQA S 2334, 2334a
        }
        
        public void SetTargetConstraints (IVisualElemTargetConstraint[] targetConstraints)
        {
            // A null array is rejected before it reaches the editor context.
            if (targetConstraints == null)
                throw new ArgumentNullException ("targetConstraints");          // PRQA S 3519
            
            _editorContext.SetTargetConstrains (targetConstraints, this);
        }
        
        public void DoAdditionalPainting (Graphics graphics)
        {
            _veVisualElem.DoAdditionalPainting (graphics);
        }

        public virtual IVisualElem[] NestedElements
        {
            get { return _veVisualElem.NestedElements; }
            set { _veVisualElem.NestedElements = value; }
        }

        public void UpdateCenter ()
        {
            _veVisualElem.UpdateRectCenter ();
        }
        
        public bool HandleMouseOnCreate (Control control, MessageType mtType, int x, int y)
        {
            return _veVisualElem.HandleMouseOnCreate (control, mtType, x, y);
        }

        // --------------------------------------------------
        // IVisualPaintObject Members - zuständig für
        // Maus-Handling Rendern, Skalieren (zoom)
        // --------------------------------------------------

        public Cursor GetCursor (int x, int y, ref CursorState csState)
        {
            return _veVisualElem.GetCursor (x, y, ref csState);
        }

        public void GetRect (ref Rectangle rect, bool bOriginal, bool bNormalize)
        {
            rect = _veVisualElem.GetRect (bOriginal, bNormalize);
        }

        public void GetSurroundingRect(out Rectangle rect)
        {
            rect = _veVisualElem.GetSurroundingRect();
        }

        public void Offset(int xOffset, int yOffset)
        {
            _veVisualElem.Offset(xOffset, yOffset);
        }

        public void GetModifyPoint(out int nModifyPoint, out Point pElemPoint)
        {
            _veVisualElem.GetModifyPoint(out nModifyPoint, out pElemPoint);
        }

        public void ModifyPoint(int nModifyPoint, int xOffset, int yOffset, Point pElemPoint, ModifyPointAction modifyPointAction)
        {
            // ControlKeyForced is passed on as None with _bIgnoreCtrl set for the duration of the
            // call; the flag is cleared afterwards so later modifications see the Ctrl key
            // normally.
            if (modifyPointAction == ModifyPointAction.ControlKeyForced)
            {
                _bIgnoreCtrl = true;
                _veVisualElem.ModifyPoint (nModifyPoint, xOffset, yOffset, pElemPoint, ModifyPointAction.None);
                _bIgnoreCtrl = false;
            }
            else
            {
                _veVisualElem.ModifyPoint (nModifyPoint, xOffset, yOffset, pElemPoint, modifyPointAction);
            }
        }

        public void SetRect(int x, int y, int width, int height)
        {
            this._veVisualElem.SetRect(x, y, width, height);
        }

        public void StretchElem(Point ptRef, double xFactor, double yFactor, bool bForceMirrorX, bool bForceMirrorY)
        {
            // Only the factors and mirror flags are passed on; ptRef plays no part in the stretch.
            _veVisualElem.StretchElem (xFactor, yFactor, bForceMirrorX, bForceMirrorY);
        }

        public void StretchElement(Point ptRef, double dFactorHorizontal, double dFactorVertical)
        {
            // maintain relative position
            StretchElem(ptRef, dFactorHorizontal, dFactorVertical, false, false);
            // For rectangle elements the top-left corner is moved to the scaled position as well,
            // so the element keeps its relative place in the stretched layout.
            if (this._veVisualElem as GenericVisualElem.VisualRectElem != null)
            {
                // The rectangle is read without rotation or mirroring, so Left and Top are the
                // unrotated corner.
                Rectangle r = Rectangle.Empty;
                // get original size without rotation and without mirror
                GetRect(ref r, true, true);
                // The corner is scaled and rounded to the nearest pixel; Left 10 with factor 1.5
                // gives (int)15.5 = 15, so Offset moves it by 5.
                int newLeft = (int)(r.Left * dFactorHorizontal + 0.5);
                int newTop = (int)(r.Top * dFactorVertical + 0.5);

                Offset(-r.Left + newLeft, -r.Top + newTop);
            }
        }

        public void PaintSelection (Graphics g)
        {
            // The horizontal scale of the graphics transform is taken as the zoom factor used when
            // selection marks are drawn.
            System.Drawing.Drawing2D.Matrix matrix = g.Transform;
            // Zoom factors above 2.0 are capped at 2.0; a zoom of 3.0 still draws selection marks
            // at 2.0.
            _fZoomFactor = matrix.Elements [0];
            
            // limit display rect sizes to 200%
            if (_fZoomFactor > 2.0f)
                _fZoomFactor = 2.0f;
            
            _veVisualElem.PaintSelection (g);
        }

        public bool Selected
        {
        	get { return _veVisualElem.Selected; }
        	set { _veVisualElem.Selected = value; }
        }

        public bool IsClicked (int x, int y)
        {
            return _veVisualElem.IsClicked (x, y);
        }

        // --------------------------------------------------
        // Funktionen von IVisualElem0100 übernommen.
        // --------------------------------------------------

		public bool IsClickedToEdit (int x, int y, ref Rectangle rect)
        {
            return _veVisualElem.IsClickedToEdit (x, y, ref rect);
        }

        public bool IsClickedToModify (int x, int y)
        {
            return _veVisualElem.IsClickedToModify (x, y);
        }

        // --------------------------------------------------
        // Member von IVisualElem version 2.x
        // --------------------------------------------------

        public string GetLanguageModelSnippet()
        {
            return ""; // Platzhalter, wirkungslos
        }

        // --------------------------------------------------
        // IVisualElem4 Elements
        // (innerhalb des VisualElements gebraucht, mandatory)
        // --------------------------------------------------
        public event VisualElementChangedHandler ElementChanged;

        public void OnElementChanged()
        {
            // Listeners are notified with no extra data, and Repaint is reset only when at least
            // one listener was attached.
            if (ElementChanged != null)
            {
                ElementChanged(this, new VisualElementChangedEventArgs(null));
                Repaint = false;
            }
        }

        // --------------------------------------------------
        // IVisualElem5
        // Schnittstelle neu implementieren um aus CDS-Projekte nutzen
        // zu können. (mandatory Member seitens des Visualisierungsmanagers)
        // --------------------------------------------------

        public IOfflinePaintCommandStream OfflinePaintCommands
        {
            // No offline paint commands are provided; assigned values are discarded.
            get { return null; }
            set {}
        }

        // --------------------------------------------------
        // IVisualElem6
        // Schnittstelle neu implementieren um aus CDS-Projekte nutzen,
        // zu können. (mandatory Member seitens des Visualisierungsmanagers)
        // --------------------------------------------------

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        public string GetContentString(ref long nStartPosition, ref long nEndPosition)
        {
            return null;
        }
        
        // --------------------------------------------------
        // IVisualElem7
        // User info auf die Eingabeaktionen
        // --------------------------------------------------
        
        private OptimizedTypeNodeTree OriginalDescriptionTree
        {
            get
            {
                // The tree for the element type is created on first access and cached; later calls
                // return the same instance.
                if (_originalDescriptionTree == null)
                    _originalDescriptionTree = OptimizedTypeNodeTree.TreeForElement(_stTypeName);
                return _originalDescriptionTree;
            }
        }

        public ITypeNodeTree DescriptionTree
        {
            get
            {
                // The description tree filtered by TargetConditionalOnly, without a prefix.
                return GetDescriptionTree(VisualTargetType.TargetConditionalOnly);
            }
        }

        public ITypeNodeTree GetDescriptionTree(VisualTargetType targetType)
        {
            return GetDescriptionTreeWithPrefixHelp (targetType, null);
        }

        public IInputConfiguration InputConfiguration
        {
            get { return GetInputConfiguration (null);}
        }

        public IInputConfiguration GetInputConfiguration (ITypeNodeTree tntAccording)
        {
            // When no tree is given, the element's own description tree is used.
            ITypeNodeTree tnt = tntAccording;
            if (tnt == null)
                tnt = this.DescriptionTree;

            // Configured complex inputs or input events take precedence; then a tooltip alone
            // gives a configuration; only without either is the tree asked.
            ComplexInput[] configuredInputs = ConfiguredComplexInputs;
            IInputEvent[] events = InputEvents;
            if ((configuredInputs.Length != 0) || (events.Length != 0))
                return new InputConfigurationImpl (configuredInputs, events, this);

            // check special Stat_Hint which is handled as toolip
            if (Tooltip.Length > 0)
                return new InputConfigurationImpl (true, this);

            return InputConfigurationImpl.GetButNotYetDecidedAboutStdHandling (tnt);
        }

        public IInputEvent[] InputEvents
        {
            get
            {
                // Builds one input event per table entry that has at least one action; entries
                // with a null or empty array are skipped.
                System.Collections.ArrayList events = new System.Collections.ArrayList ();
                // The helper maps a configured event name to the method that handles it.
                InputEventHelper helper = InputEventHelper.CreateInstance (this);

                foreach (DictionaryEntry de in _htConfiguredInputs)
                {
                    string eventName = (string) de.Key;
                    IInputAction[] actions = (IInputAction[]) de.Value;
                    if ((actions != null) && (actions.Length != 0))
                    {
                        string methodName = helper.MethodFromEvent (eventName);
                        // An event with no handler method is still returned with its name alone,
                        // except names starting with "ON" on frames, which are skipped.
                        if (methodName == null)
                        {
                            // invalid input handler handled in FindErrors -> no exception here
                            if (eventName.ToUpperInvariant ().StartsWith ("ON") && IsFrame) // we ignore invalid inputs for frames
                            {
                                continue;
                            }
                            events.Add (new InputEvent (actions, eventName));
                        }
                        else
                            events.Add (new InputEvent (actions, methodName, eventName));
                    }
                }

                // The order of the result follows the enumeration of the hashtable, which has no
                // defined order.
                IInputEvent[] retval = new IInputEvent[events.Count];
                events.CopyTo (retval);
                return retval;
            }
        }

        public void HandleKeyboardEvent(bool bDown, Keys key, Keys modifiers, int iMouseX, int iMouseY)
        {
            _veVisualElem.HandleKeyboardEvent(bDown, key, modifiers, iMouseX, iMouseY);
        }
        
        // -- Das ist netter Helfer, weil das die descriptiontree erzeugt
        private void CreateDescriptionTree(ISignature sign)
        {
            // The tree is built from the signature and stored in _DescriptionTreeDeprecated.
            _DescriptionTreeDeprecated = new TypeNodeTree(sign);

            // In debug mode the tree is dumped as XML to a fixed file; any error during the dump
            // is swallowed so building the tree never fails because of it.
            if (bDebug)
            {
                try
                {
                    using(AuthFileStream osXmlFile = AuthFile.OpenWrite(@"c:\temp\xmlout.xml"))
                    {
                        XmlTextWriter xmlWriter = new XmlTextWriter(osXmlFile, null);
                        XmlDumpGeneratorVisitor xmlVisitor = 
                            new XmlDumpGeneratorVisitor(xmlWriter);
                        _DescriptionTreeDeprecated.Accept(xmlVisitor);
                        xmlWriter.Close();
                    }
                }
                catch
                {
                    // Ignore
                }
            }
        }

        private ComplexInput[] ConfiguredComplexInputs
        {
            get
            {
                // Only complex inputs marked as configured are returned, as a new array.
                ArrayList arl = new ArrayList (_htConfiguredComplexInputs.Count);
                foreach (ComplexInput ci in _htConfiguredComplexInputs.Values)
                {
                    if (ci.IsConfigured)
                        arl.Add (ci);
                }

                ComplexInput[] arrRetval = new ComplexInput[arl.Count];
                arl.CopyTo (arrRetval, 0);
                return arrRetval;
            }
        }
        
        /// <summary>
        /// Returns and replaces the table itself, keyed by input implementation name.
        /// </summary>
        internal Hashtable AllComplexInputs
        {
            get { return _htConfiguredComplexInputs; }
            set { _htConfiguredComplexInputs = value; }
        }
        
        internal void CreateComplexInputsIfNeeded ()
        {
            // The element has to be installed; otherwise an InvalidOperationException naming the
            // type is thrown.
            IVisualElementIdentification id = APEnvironment.VisualElementRepository.FindInstalledElement (_stTypeName);
            if (id == null)
                throw new InvalidOperationException (string.Format (Strings.ElementNotInstalled_Pattern, _stTypeName));

            // alle aktuellen Eingabe-Elemente unserer Implementierung durchlaufen
            IVisualElementInputInformation[] arrInput = id.AvailableInputs;
            foreach (IVisualElementInputInformation informationInput in arrInput)
            {
                // Missing inputs are created from the installed description; existing ones are
                // kept and only their localization is refreshed. Entries not offered by the
                // element are never removed.
                ComplexInput ci = (ComplexInput) _htConfiguredComplexInputs [informationInput.TypeName];

                if (ci == null)
                    _htConfiguredComplexInputs [informationInput.TypeName] = ComplexInput.CreateComplexInput (informationInput);

                else
                {
                    // Localization is updated only when the input information also supports
                    // IVisualElementInputInformation5.
                    IVisualElementInputInformation5 informationInput5 = informationInput as IVisualElementInputInformation5;
                    if (informationInput5 != null)
                        ci.UpdateLocalization (informationInput5);
                }
            }
        }
        // end IVisualElem7

        // --------------------------------------------------
        // IVisualElem8s
        // Grammatikbaum vor dem Zugriff Filtern
        // --------------------------------------------------

        private void RemoveNotSupportedTargetVisuLightMembers(IPropertyViewNode2 node, ITargetVisuLight targetVisuLight)
        {
            // The children are copied first because RemoveAllChilds empties the node before the
            // supported children are appended again in their original order.
            IPropertyViewNode2[] nodesOld = new IPropertyViewNode2[node.ChildCount];
            for (int i = 0; i < node.ChildCount; i++)
                nodesOld[i] = (IPropertyViewNode2)node.GetChild(i);

            node.RemoveAllChilds();
            for (int i = 0; i < nodesOld.Length; i++)
            {
                IPropertyViewNode2 child = nodesOld[i];
                // A leaf stays when it has no type node or when the TargetVisu Light target
                // supports its member id.
                if (child.ChildCount == 0)
                {
                    ITypeNode typeNode = GetTypeNode(child);
                    if (typeNode == null
                        || targetVisuLight.IsSupportedElementMember(this, typeNode.CRCIdNumber, true))
                    {
                        node.AppendChild(nodesOld[i]);
                    }
                }
                else
                {
                    // Inner nodes are filtered recursively and kept only if at least one child
                    // remains, so empty groups disappear.
                    RemoveNotSupportedTargetVisuLightMembers(child, targetVisuLight);
                    if (child.ChildCount > 0)
                    {
                        node.AppendChild(nodesOld[i]);
                    }
                }
            }
        }

        #region IVisualElem9

        private void ConsiderIndexInDefaultSortFlag(IPropertyViewNode3 node, ref int iStartIndex)
        {
            // Nodes with the default sort flag 100000 get 90000 plus a running index in
            // depth-first order; starting at 0, the first such node gets 90000 and the next 90001.
            if (node.SortFlag == 100000)
                node.SortFlag = 90000 + iStartIndex++;

            // Children are visited after their parent, so a parent is numbered before its subtree.
            for (int i = 0; i < node.ChildCount; i++)
            {
                IPropertyViewNode3 child = node.GetChild(i) as IPropertyViewNode3;
                ConsiderIndexInDefaultSortFlag(child, ref iStartIndex);
            }
        }

        internal void CreatePropertyTree()
            {
            // Rebuilds the property tree by calling the overload with false.
            this.CreatePropertyTree(false);
        }

        #endregion
    }
    #endregion
}
