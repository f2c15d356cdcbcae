/*
 * Builds a visualization element's complete starting state from the given init data. The element
 * type is resolved in the installed-element repository, and a fresh member list and property tree
 * are created. A geometry delegate is chosen by element type, and member defaults are then applied
 * in layers: fixed defaults per element name, a background bitmap that a style image may replace,
 * animation init values, style-driven colors, fonts and enums, ensured members and text alignment.
 * The property tree is rebuilt after members are added, and change events are hooked last. In a
 * target-visu-light project, members the target does not support are removed at the very end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem
{
#region VisualElem CLASS

    /// <summary>
    /// implementation of a generic visualization element
    /// </summary>
    public partial class GenericVisualElem : GenericObject2, IVisualElem20, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo
    {
        /// <summary>
        /// Initializes this element in place and is written to run as one pass over a freshly
        /// cleared sentinel and a new member list. Each later step reads _stName, _memberList or
        /// the derived style set by earlier steps, so the order of the steps must be kept.
        /// </summary>
        internal void Init(IVisualElemInitData2 initData)
        {
            // Member and value of a background bitmap whose default may be replaced by the style's image
            string szMemberID = String.Empty, szMemberValue = String.Empty;
            // Set by any branch that assigns a background bitmap default. Later branches overwrite
            // szMemberID and szMemberValue, so only the last pair set is passed to the style-image
            // lookup near the end.
            bool bDefaultValueForMemberIdHandled = false;

            // The caller's identifier becomes the instance name before any other state is touched.
            InstanceName = initData.Identifier;

            // Clears the sentinel's children so a repeated Init does not keep children from an
            // earlier initialization.
            _sentinel.RemoveAllChilds();

            // Check, if the element that should be initialized is installed at this project
            IVisualElementIdentification vei = APEnvironment.VisualElementRepository.FindInstalledElement(initData.TypeName);
            
            // An element type that is not installed aborts initialization before any member list
            // or delegate exists; the message shows the requested type name.
            if (vei == null)
                throw new System.InvalidOperationException(String.Format(Strings.ElementNotInstalled_Pattern, initData.TypeName));

            // The repository's type name and name replace the requested one; _stName is the key
            // that every name-based default below compares against.
            _stTypeName = vei.TypeName;
            _stName = vei.Name;
            // The sentinel item carries the same name as the element.
            _sentinel.Item.Name = _stName;

            // Only elements whose identification supports language models get GUIDs, one freshly
            // generated per slot; for example, a count of 3 yields three new random GUIDs on every
            // Init.
            if (vei is IVisualElementIdentification3)
            {
                // The array length comes directly from the identification, so a count of 0 leaves
                // an empty array and skips the loop.
                _guidsLanguageModel = new Guid[((IVisualElementIdentification3)vei).NumberOfLanguageModelGuids];
                for (int i = 0; i < _guidsLanguageModel.Length; ++i)
                    _guidsLanguageModel[i] = Guid.NewGuid();
            }

            // The Id is taken only from init data of version 3 or later; otherwise _Id is left
            // unchanged.
            if (initData is IVisualElemInitData3)
                _Id = ((IVisualElemInitData3)initData).Id;

            // Hotkey information is passed on only for version 4 init data; the 'as' casts hand
            // null to SetHoteysInfo when a provider or configuration has another type.
            IVisualElemInitData4 initWithStyle = initData as IVisualElemInitData4;
            if (initWithStyle != null)
                _editorContext.SetHoteysInfo(initWithStyle.AvailableHotkeysProvider as IAvailableHotkeysProvider, initWithStyle.HotkeysConfiguration as IHotkeysConfiguration);

            // New member list, owned by this element; the visual delegates created below receive
            // this same list instance.
            _memberList = new VisualElemMemberList();
            _memberList.SetOwner(this);

            // Looks up the type description tree for the canonical type name before any members
            // are built.
            _originalDescriptionTree = OptimizedTypeNodeTree.TreeForElement( _stTypeName );
            
            // Without a description tree the method returns here with only the name, ids and an
            // empty member list set; no visual delegate, defaults or event hooks exist afterwards.
            if( _originalDescriptionTree == null )
                return;

            // The owning object GUID must be set before CreatePropertyTree and before the style
            // derivation below, which both read it.
            OwningObjectGuid = initData.OwningObjectGuid;
            CreatePropertyTree();
            
            // A style is derived only for version 5 init data with a real project handle; a handle
            // of -1 leaves assignedStyle null, and every later style lookup then falls back to its
            // hard-coded default.
            IVisualizationStyle assignedStyle = null;
            if (initData is IVisualElemInitData5)
            {
                string baseStyleName = String.Empty;
                if (((IVisualElemInitData5)initData).ProjectHandle != -1)
                    assignedStyle = APEnvironment.StyleUtilities.DeriveStyle(((IVisualElemInitData5)initData).ProjectHandle, OwningObjectGuid, out baseStyleName);
            }

            // Shared out-variable reused by every style lookup in this method; it is reset to null
            // before the lookups that test it, so a value from an earlier entry is not mistaken
            // for the current one.
            IVisualizationStyleEntry defaultStyleEntry = null;

            //  create and initialize the needed visulizationelements-delegate
            CreateVisualElemDelegate(vei);

            // Project handle for the initialized-value entries: the primary project's handle, or 0
            // when there is none.
            int projHadle = 0;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                projHadle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            IVisualElemInitData5 visuElemInitData5 = initData as IVisualElemInitData5;
            // Version 5 init data always wins over the primary project, even when its handle is
            // -1.
            if (visuElemInitData5 != null)
            {
                projHadle = visuElemInitData5.ProjectHandle;
            }
            Guid owner = initData.OwningObjectGuid;
            // Creates member entries for values already initialized in the given project and
            // owner, before the type-specific delegate below is built on the same member list.
            CreateMemberEntriesForInializedValues(projHadle, owner);

            //Create the element-delegate depending on the type
            switch (vei.ElementType)
            {
                // Rectangular elements: Calendar and DateTimePicker get a rectangle delegate with
                // an explicit size (200x200 and 200x30); every other rectangular element goes
                // through AssignRectElemDelegate.
                case VisualElementType.Rectangular:
                    if ("Calendar".Equals(_stName))
                    {
                        _veVisualElem = new VisualRectElem(this, _memberList, initData.InitByDefault, 200, 200);
                    }
                    else if ("DateTimePicker".Equals(_stName))
                    {
                        _veVisualElem = new VisualRectElem(this, _memberList, initData.InitByDefault, 200, 30);
                    }
                    else
                    {
                        AssignRectElemDelegate(initData.InitByDefault);

                        // Image, Button, Line and Group additionally receive frame and static
                        // color defaults, followed by a property tree rebuild.
                        if ("Image".Equals(_stName)
                            || "Button".Equals(_stName)
                            || "Line".Equals(_stName)
                            || _stName == "Group")
                        {
                            if ("Image".Equals(_stName))
                            {
                                // Image frame visibility comes from the style's bool entry, stored
                                // as an int: a value of 1 gives true, 0 gives false, and no style
                                // or a wrong entry type keeps false.
                                bool value = false;
                                defaultStyleEntry = null;
                                if (assignedStyle!=null)
                                    assignedStyle.TryGetEntry("Image-Default-Show-Frame", out defaultStyleEntry);
                                if (defaultStyleEntry != null && defaultStyleEntry.Type == VisualizationStyleEntryType.Bool)
                                    value = (int)defaultStyleEntry.Value > 0;

                                AddDefaultMemberIfNeeded("m_bShowFrame", true, value); 

                                // Image scaling defaults to "ANISOTROPIC" unless the style
                                // supplies an Enum entry, whose string replaces it.
                                string scaleValue = "ANISOTROPIC";
                                defaultStyleEntry = null;
                                if (assignedStyle != null)
                                    assignedStyle.TryGetEntry("Image-Default-Scale-Type", out defaultStyleEntry);
                                if (defaultStyleEntry != null && defaultStyleEntry.Type == VisualizationStyleEntryType.Enum)
                                    scaleValue = (string)defaultStyleEntry.Value;

                                AddDefaultMemberIfNeeded("m_nIsotropicType", true, scaleValue);
                            }
                            else
                                AddDefaultMemberIfNeeded("m_bShowFrame", true, true);
                            
                            // Button's normal color is the opaque ARGB 0xFFD4D0C8; the others get
                            // black, whose ToArgb value -16777216 casts to the uint 0xFF000000.
                            if ("Button".Equals(_stName))
                                AddDefaultMemberIfNeeded("m_StaticColors.dwNormalColor", true, 0xFFD4D0C8);
                            else
                                AddDefaultMemberIfNeeded("m_StaticColors.dwNormalColor", true, (uint)System.Drawing.Color.Black.ToArgb());
                            
                            AddDefaultMemberIfNeeded("m_StaticColors.dwAlarmColor", true, (uint)System.Drawing.Color.Black.ToArgb());

                            // Rebuilt so the members added just above appear in the property tree.
                            CreatePropertyTree();
                        }
                    }
                    // Both the named rectangular cases and the generic case are marked as
                    // rectangle elements.
                    m_bRectElement = true;
                    break;
                case VisualElementType.Polygonal:
                    // Polygonal elements first go through AssignRectElemDelegate, after which
                    // _veVisualElem is set to a polygon delegate on the same member list.
                    AssignRectElemDelegate(initData.InitByDefault);

                    _veVisualElem = new VisualPolygon(this, _memberList, initData.InitByDefault, true);
                    m_bRectElement = false;
                    break;
                // Pie elements follow the same pattern with a pie delegate, and are also not
                // marked as rectangle elements.
                case VisualElementType.Pie:
                    AssignRectElemDelegate(initData.InitByDefault);

                    _veVisualElem = new VisualPie(this, _memberList, initData.InitByDefault, true);
                    m_bRectElement = false;
                    break;
                // Nested elements always use a rectangle delegate; Frame and Reference
                // additionally get frame, scale and color defaults from the Frame-* style entries.
                case VisualElementType.Nested:
                    _veVisualElem = new VisualRectElem(this, _memberList, initData.InitByDefault);

                    if ( _stName == "Frame"
                      || _stName == "Reference")
                    {
                        // Same int-to-bool rule as for Image: a style value greater than 0 means
                        // draw the frame, otherwise it stays false.
                        bool value = false;
                        defaultStyleEntry = null;
                        if (assignedStyle != null)
                            assignedStyle.TryGetEntry("Frame-Default-Show-Frame", out defaultStyleEntry);
                        if (defaultStyleEntry != null && defaultStyleEntry.Type == VisualizationStyleEntryType.Bool)
                            value = (int)defaultStyleEntry.Value > 0;

                        string scaleValue = "ANISOTROPIC";
                        defaultStyleEntry = null;
                        if (assignedStyle != null)
                            assignedStyle.TryGetEntry("Frame-Default-Scale-Type", out defaultStyleEntry);
                        if (defaultStyleEntry != null && defaultStyleEntry.Type == VisualizationStyleEntryType.Enum)
                            scaleValue = (string)defaultStyleEntry.Value;

                        AddDefaultMemberIfNeeded("m_bDrawFrame", true, value);
                        // The frame type string mirrors the bool: true gives "FRAME", false gives
                        // "NO_FRAME".
                        AddDefaultMemberIfNeeded("m_nShowFrameType", true, value ? "FRAME" : "NO_FRAME");
                        AddDefaultMemberIfNeeded("m_nIsotropicType", true, scaleValue);

                        if( _stName == "Button")
                            AddDefaultMemberIfNeeded("m_StaticColors.dwNormalColor", true, 0xFFD4D0C8);
                        else
                            AddDefaultMemberIfNeeded("m_StaticColors.dwNormalColor", true, (uint)System.Drawing.Color.Black.ToArgb());

                        AddDefaultMemberIfNeeded("m_StaticColors.dwAlarmColor", true, (uint)System.Drawing.Color.Black.ToArgb());
                        

                        // Property tree rebuilt so the frame defaults added above are visible.
                        CreatePropertyTree();
                    }

                    m_bRectElement = true;


                    // Only nested elements get a frame-info object, and it is attached right after
                    // creation.
                    _FrameInfo = new VisualFrameInfo();
                    AttachToFrameInfo();
                    break;
                default:
                    // Any other element type aborts after the member list, property tree and
                    // delegate setup have already run.
                    throw new System.ArgumentException("Unknown VisualElementType");
            }

            // The delegate created by CreateVisualElemDelegate, if any, sees the element after the
            // geometry delegate exists.
            if (_visualElemDelegate != null)
            {
                _visualElemDelegate.AfterCreate(this);
            }
            // Stays true unless a Meter or Potentiometer branch clears it; when still true at the
            // end, ImageId is set to an empty string.
            bool setGeneralDefaultSize = true;
            if ("Image".Equals( _stName ))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 150);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
            }
            else if ("Scrollbar".Equals( _stName ))
            {
                // Scrollbar orientation and its min/max values are ensured through
                // GetVisualElemMember with the value to use, while the normal color is set as a
                // default.
                SetDefaultValue("m_StaticColors.dwNormalColor", 0xFFD4D0C8);
                GetVisualElemMember("m_Bar.BarOrientation", true, "HORIZONTAL");
                GetVisualElemMember("m_prMinVal..pVarNumber", true, "0");
                GetVisualElemMember("m_prMaxVal..pVarNumber", true, "100");
            }
            else if ("Meter".Equals( _stName )
                  || "Meter90".Equals( _stName )
                  || "Meter180".Equals( _stName )
                  || "Meter360".Equals( _stName ))
            {
                // The Meter family shares scale, label, size, arrow and background settings; a
                // scale of 0 to 100 with main step 20 and sub step 5.
                SetDefaultValue("m_stBitmapID", "Zeigerinstrument");
                SetDefaultValue("m_Scale.rScaleStart", 0f);
                SetDefaultValue("m_Scale.rScaleEnd", 100f);
                SetDefaultValue("m_Scale.rMainScale", 20f);
                SetDefaultValue("m_Scale.rSubScale", 5f);
                SetDefaultValue("m_Labels.LabelPosition", "INSIDE");
                SetDefaultValue("m_Labels.unitLabelFormat.pstUnitLabelFormat", "%.1f");
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 250);
                SetDefaultValue("m_Colors.m_ColorAreasConf.bDurableColorAreas", true);
                SetDefaultValue("m_nIsotropicType", "FIXED");
                SetDefaultValue("m_Arrow.ArrowType", "THIN_3D_ARROW");

                // Only the plain Meter gets explicit arrow start and end values; the other meters
                // instead get a background bitmap, and Meter90 and Meter180 also get an angle
                // range.
                if ("Meter".Equals(_stName))
                {
                    SetDefaultValue("m_Arrow.iArrowStart", 220);
                    SetDefaultValue("m_Arrow.iArrowEnd", -40);
                }
                else
                {
                    if ("Meter90".Equals(_stName))
                    {
                        SetDefaultValue("m_Arrow.AngleRange", "TOPRIGHT");
                    }
                    else if ("Meter180".Equals(_stName))
                    {
                        SetDefaultValue("m_Arrow.AngleRange", "TOP");
                    }
                    
                    szMemberID = "m_Background.m_stBitmapID";
                    // The bitmap name includes the element name, so Meter90 gives
                    // "Element-Meter-Meter90-Gray".
                    szMemberValue = String.Format("Element-Meter-{0}-Gray", _stName);
                    SetDefaultValue(szMemberID, szMemberValue);
                    bDefaultValueForMemberIdHandled = true;
                }

                SetDefaultValue("m_Scale.dwColor", (uint)System.Drawing.Color.White.ToArgb());
                SetDefaultValue("m_Scale.b3Deffect", true);
                SetDefaultValue("m_Scale.SubScalePosition", "OUTSIDE");
                SetDefaultValue("m_Labels.unitLabel.pstUnit", "");
                SetDefaultValue("m_Background.m_bOptimizedBackgroundDrawing", true);

                // Meters keep their ImageId instead of having it cleared at the end.
                setGeneralDefaultSize = false;
            }
            else if ("Potentiometer".Equals(_stName) || "Potentiometer360".Equals(_stName))
            {
                SetDefaultValue("m_stBitmapID", "Zeigerinstrument");
                SetDefaultValue("m_Scale.rScaleStart", 0f);
                SetDefaultValue("m_Scale.rScaleEnd", 100f);
                SetDefaultValue("m_Scale.rMainScale", 20f);
                SetDefaultValue("m_Scale.rSubScale", 5f);
                SetDefaultValue("m_Labels.LabelPosition", "Outside");
                SetDefaultValue("m_Labels.unitLabelFormat.pstUnitLabelFormat", "%.1f");
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 250);
                SetDefaultValue("m_Colors.m_ColorAreasConf.bDurableColorAreas", true);
                SetDefaultValue("m_nIsotropicType", "FIXED");
                SetDefaultValue("m_Arrow.ArrowType", "CIRCLE");
                SetDefaultValue("m_Arrow.iArrowStart", 220);
                SetDefaultValue("m_Arrow.iArrowEnd", -40);

                SetDefaultValue("m_Labels.unitLabel.pstUnit", "");

                if ("Potentiometer360".Equals(_stName))
                {   
                    szMemberID = "m_Background.m_stBitmapID";
                    // Only Potentiometer360 gets a bitmap,
                    // "Element-Potentiometer-Potentiometer360-Gray", and a needle movement of 85.
                    szMemberValue = String.Format("Element-Potentiometer-{0}-Gray", _stName);
                    SetDefaultValue(szMemberID, szMemberValue);
                    SetDefaultValue("m_Positioning.iNeedleMovement", 85);

                    bDefaultValueForMemberIdHandled = true;
                }

                SetDefaultValue("m_Scale.b3Deffect", true);
                SetDefaultValue("m_Scale.dwColor", (uint)System.Drawing.Color.White.ToArgb());
                SetDefaultValue("m_Background.m_bOptimizedBackgroundDrawing", true);
                setGeneralDefaultSize = false;
            }
            else if (
                    "DipSwitch".Equals(_stName)
                    || "PowerSwitch".Equals(_stName)
                    || "PushSwitch".Equals(_stName)
                    || "PushSwitchLed".Equals(_stName)
                    || "RockerSwitch".Equals(_stName)
                )
            {
                SetDefaultValue("m_StaticPosition.iWidth", 70);
                SetDefaultValue("m_StaticPosition.iHeight", 70);
                szMemberID = "m_Background.m_stBitmapID";
                szMemberValue = String.Format("Element-Switch-{0}-Gray", _stName);
                
                SetDefaultValue(szMemberID, szMemberValue);
                bDefaultValueForMemberIdHandled = true;
            }
            else if ("RotarySwitch".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 70);
                SetDefaultValue("m_StaticPosition.iHeight", 70);
                SetDefaultValue("m_bColorChange", false);
                szMemberID = "m_Background.m_stBitmapID";
                // The format string has no placeholder, so the value is always
                // "Element-Switch-RotarySwitch-Gray".
                szMemberValue = String.Format("Element-Switch-RotarySwitch-Gray", _stName);

                SetDefaultValue(szMemberID, szMemberValue);
                bDefaultValueForMemberIdHandled = true;
            }
            else if ("Lamp1".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 70);
                SetDefaultValue("m_StaticPosition.iHeight", 70);
                szMemberID = "m_Background.m_stBitmapID";
                // Likewise fixed: always "Element-Lamp-Lamp1-Yellow".
                szMemberValue = String.Format("Element-Lamp-Lamp1-Yellow", _stName);

                SetDefaultValue(szMemberID, szMemberValue);
                bDefaultValueForMemberIdHandled = true;
            }
            else if ("WaitingSymbolCube".Equals(_stName) || 
                     "WaitingSymbolFlower".Equals(_stName) )
            {
                SetDefaultValue("m_StaticPosition.iWidth", 70);
                SetDefaultValue("m_StaticPosition.iHeight", 70);
            } 
            else if ("Bar Display".Equals(_stName) || 
                     "BarDisplayImage".Equals(_stName) )
            {
                SetDefaultValue("m_Scale.rScaleStart", 0f);
                SetDefaultValue("m_Scale.rScaleEnd", 100f);
                SetDefaultValue("m_Scale.rMainScale", 20f);
                SetDefaultValue("m_Scale.rSubScale", 5f);
                SetDefaultValue("m_Bar.BarOrientation", "HORIZONTAL");
                SetDefaultValue("m_Labels.unitLabelFormat.pstUnitLabelFormat", "%.1f");
                SetDefaultValue("m_StaticPosition.iWidth", 300);
                GetVisualElemMember("m_Bar", true, null);
                SetDefaultValue("m_nIsotropicType", "FIXED");

                SetDefaultValue("m_Labels.unitLabel.pstUnit", "");

                // The image variant is 50 high with a bitmap; the plain bar display is 30 high
                // with no bitmap.
                if ("BarDisplayImage".Equals(_stName))
                {
                    szMemberID = "m_Background.m_stBitmapID";
                    szMemberValue = "Element-BarDisplayImage-Gray";
                    SetDefaultValue(szMemberID, szMemberValue);
                    SetDefaultValue("m_StaticPosition.iHeight", 50);

                    bDefaultValueForMemberIdHandled = true;
                }
                else
                    SetDefaultValue("m_StaticPosition.iHeight", 30);

                SetDefaultValue("m_Scale.dwColor", (uint)System.Drawing.Color.White.ToArgb());
                SetDefaultValue("m_Scale.b3Deffect", true);
                SetDefaultValue("m_Background.m_bOptimizedBackgroundDrawing", true);
            }
            else if ("Histogram".Equals(_stName))
            {
                SetDefaultValue("m_Scale.rScaleStart", 0f);
                SetDefaultValue("m_Scale.rScaleEnd", 100f);
                SetDefaultValue("m_Scale.rMainScale", 20f);
                SetDefaultValue("m_Scale.rSubScale", 5f);
                SetDefaultValue("m_Labels.unitLabelFormat.pstUnitLabelFormat", "%.1f");
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
                SetDefaultValue("m_Colors.bUseColorAreas", true);
                SetDefaultValue("m_Labels.unitLabel.pstUnit", "");
                SetDefaultValue("m_rRelBarWidth", 60);
            }

            // A second, independent chain: an element handled above can still match here, although
            // the names in the two chains do not overlap.
            if ("Label".Equals( _stName ))
            {
                SetDefaultValue("m_StaticTexts.pstText", Strings.LabelDefaultName);
            }
            else if ("Checkbox".Equals(_stName))
            {
                SetDefaultValue("m_StaticTexts.pstText", Strings.CheckboxDefaultName);
            }
            else if (_stName == "RadioButton")
            {
                ITypeNode tnRadioButtonArea = null;
                // The radio button area is read as a type node; its first child, when it is a
                // dynamic array and the area has more than one child, receives two entries so that
                // the [0] and [1] text paths set next can resolve.
                IVisualElemMember member = GetVisualElemMember("m_Elements.RadioButtonArea", true, null);
                if (member != null && member.Value != null && member.Value is ITypeNode)
                    tnRadioButtonArea = (ITypeNode)member.Value;

                if (tnRadioButtonArea != null && tnRadioButtonArea.ChildCount > 1)
                {
                    IDynamicArrayNode danArea = tnRadioButtonArea.GetChild(0) as IDynamicArrayNode;
                    if (danArea != null)
                        danArea.AddChildren(2);
                }
                SetDefaultValue("m_Elements.RadioButtonArea.Areas.[0].Texts.pstText", Strings.RadioButtonDefaultName);
                SetDefaultValue("m_Elements.RadioButtonArea.Areas.[1].Texts.pstText", Strings.RadioButtonDefaultName);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
                SetDefaultValue("m_StaticPosition.iWidth", 150);
            }
            else if ("TextEditor".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
            }
            else if ("TabControl".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
            }
            else if ("GroupBox".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
                SetDefaultValue("m_bClip", true);
                // Clipping of the group box itself is set only when the compiler version flag
                // allows it.
                if (CompilerVersions.GE_V35_8)
                {
                    SetDefaultValue("m_bClipGroupBox", true);
                }
                SetDefaultValue("m_bDrawFrame", true);
                SetDefaultValue("m_bHeadline", true);
                SetDefaultValue("m_nIsotropicType", "FIXED");
                SetDefaultValue("m_StaticTexts.pstText", Strings.GroupBoxDefaultName);
                // A group box starts with no nested elements.
                NestedElements = new IVisualElem[0];
            }
            else if ("SpinControl".Equals(_stName))
            {
                // The spin interval is stored as the string "1", matching the text form of the
                // other pVarNumber members.
                string stNewValue = "1";
                SetDefaultValue("m_pInterval..pVarNumber", stNewValue);
            }
            else if ("Slider".Equals(_stName))
            {
                SetDefaultValue("m_Scale.unitLabelFormat.pstUnitLabelFormat", "%i");
            }

            // Date / Time / DateAndTime
            if ("DateRangeSelector".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 680);
                SetDefaultValue("m_StaticPosition.iHeight", 50);
            }
            // Legend Displayer
            if ("LegendDisplayer".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 30);
            }

            // Real-Time Visualisierung
            else if (!SetTraceMgrPacketName(initData, "Trace", "VisuFbElemRuntimeTrace"))
            {
                // Trend Visualisierung
                SetTraceMgrPacketName(initData, "Trend", "VisuFbElemTrend");
            }
            // The clock's bitmap lives under the analog clock style path; like the others, it
            // becomes the candidate for the style-image replacement below.
            if ("Clock".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 100);
                SetDefaultValue("m_StaticPosition.iHeight", 100);

                szMemberID = "m_AnalogClockStyleExplicit.m_Background.m_stBitmapID";
                szMemberValue = "Element-Clock-Blue";
                SetDefaultValue(szMemberID, szMemberValue);
                bDefaultValueForMemberIdHandled = true;
            }
            if ("Calendar".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 200);
                SetDefaultValue("m_StaticPosition.iHeight", 200);
            }

            // The repository is queried again by TypeName; only identifications of version 5 can
            // report the attribute that asks for the standard input dialogs library.
            IVisualElementIdentification5 visType = APEnvironment.VisualElementRepository.FindInstalledElement(TypeName) as IVisualElementIdentification5;
            if (visType != null)
            {
                if (visType.HasAttribute("RefStandardInputDialogs"))
                {
                    if (initData is IVisualElemInitData5)
                    {
                        // The library is added only for version 5 init data with a real project
                        // handle.
                        if (((IVisualElemInitData5)initData).ProjectHandle != -1)
                        {
                            InputUtilities.AddVisuDialogsLibrary(((IVisualElemInitData5)initData).ProjectHandle, OwningObjectGuid);
                        }
                    }
                }
            }
            if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
            {
                if ("Checkbox".Equals(_stName) ||
                    "RadioButton".Equals(_stName) ||
                    "ComboBoxTable".Equals(_stName) ||
                    "ComboBoxInteger".Equals(_stName))
                {
                    SetDefaultValue("m_xUseNewLook", true);
                }
            }
            // When a bitmap default was set and the style utilities know additional type
            // information for that bitmap name, its default init value replaces the bitmap under
            // the same member id; this happens only for version 5 init data.
            if (bDefaultValueForMemberIdHandled)
            {
                IStyleElementImageUtilities seiUtil = APEnvironment.CreateStyleElemImageUtil();
                if (initData is IVisualElemInitData5)
                {
                    if (seiUtil.AdditionalTypeInfosExist(szMemberValue, ((IVisualElemInitData5)initData).ProjectHandle, OwningObjectGuid))
                    {
                        string stStyleValue = seiUtil.GetDefaultInitValue(szMemberValue);
                        SetDefaultValue(szMemberID, stStyleValue);
                    }
                }
            }
            // apply initial values that were defined by the animation initialization
            AnimationInitHelper animHelper = new AnimationInitHelper(initData.TypeName);
            foreach (PathAndValue pathAndValue in animHelper.GetInitValues())
            {
                SetDefaultValue(pathAndValue.MemberPath, pathAndValue.Value);
            }

            IStyleEntriesVisualElementAttributesEvaluator styleElemAttrEval = APEnvironment.CreateStyleEntriesVisualElementAttributesEvaluator();
            styleElemAttrEval.Intialize(initData.TypeName);
            // Each style initialization is applied by its type: Color, Font, FontColor and Enum
            // are handled, and any other type is skipped.
            List<IInitializationFromStyle> styleInits = styleElemAttrEval.GetStyleInitializations();
            foreach (IInitializationFromStyle init in styleInits)
            {
                if (init.Type == VisualizationStyleEntryType.Color)
                {
                    // A color default is passed as a one-item ArrayList holding either a named
                    // style color or a plain ARGB uint.
                    ArrayList parameters = new ArrayList();
                    Color defaultColor = (Color)init.DefaultValue;
                    // A name of "empty" marks an initialization with no style entry behind it, so
                    // only the plain color is used.
                    if (init.StyleEntryName != "empty")
                    {
                        bool bAdded = false;
                        if (assignedStyle != null)
                        {
                            // The entry name is only checked for existence; the named color keeps
                            // the attribute's default color and links it to the entry name.
                            assignedStyle.TryGetEntry(init.StyleEntryName, out defaultStyleEntry);
                            if (defaultStyleEntry != null)
                            {
                                NamedStyleColor namedColor = new NamedStyleColor(defaultColor, init.StyleEntryName);
                                parameters.Add(namedColor);
                                bAdded = true;
                            }
                        }
                        // Without a style or without that entry, the default color's ARGB value is
                        // stored as a uint.
                        if (!bAdded)
                            parameters.Add((uint)(defaultColor.ToArgb()));
                    }
                    else
                    {
                        parameters.Add((uint)(defaultColor.ToArgb()));
                    }
                    SetDefaultValue(init.MemberPath, parameters);
                }
                else if (init.Type == VisualizationStyleEntryType.Font)
                {
                    ArrayList fontDescriptions = new ArrayList();
                    IVisualizationStyleFont defaultFont = (IVisualizationStyleFont)init.DefaultValue;
                    // Font color comes from the style's Font-Default-Color entry; Color.Empty
                    // means no entry was found, and black is used instead.
                    Color defaultColor = Color.Empty;
                    defaultStyleEntry = null;
                    if (assignedStyle != null)
                        assignedStyle.TryGetEntry("Font-Default-Color", out defaultStyleEntry);
                    if (defaultStyleEntry != null && defaultStyleEntry.Type == VisualizationStyleEntryType.Color)
                        defaultColor = (Color)defaultStyleEntry.Value;
                    if (init.StyleEntryName != "empty")
                    {
                        // A named font is tied to its style entry name; with "empty", a plain font
                        // description with style index 0 is stored instead.
                        NamedStyleFont namedFont = new NamedStyleFont(init.StyleEntryName, defaultFont.Name, defaultFont.Size, defaultFont.Style, (defaultColor != Color.Empty)?defaultColor : Color.Black);
                        fontDescriptions.Add(namedFont);
                    }
                    else
                    {
                        FontDescription fontDesc = new FontDescription(defaultFont.Name, defaultFont.Size, defaultFont.Style, ((defaultColor != Color.Empty) ? defaultColor : Color.Black), 0);
                        fontDescriptions.Add(fontDesc);
                    }
                    SetDefaultValue(init.MemberPath, fontDescriptions);
                }
                else if (init.Type == VisualizationStyleEntryType.FontColor)
                {
                    ArrayList parameters = new ArrayList();
                    // For FontColor the default value is a pair of font and color, and the entry
                    // name holds both names separated by ';', for example "A;B" gives font entry A
                    // and color entry B.
                    object[] initValues = (object[])init.DefaultValue;
                    string[] names = init.StyleEntryName.Split(';');
                    // When either part does not have exactly two items, nothing is set for this
                    // initialization.
                    if (initValues.Length == 2 && names.Length == 2)
                    {
                        IVisualizationStyleFont defaultFont = (IVisualizationStyleFont)initValues[0];
                        Color defaultColor = (Color)initValues[1];
                        NamedStyleColor namedColor = null;
                        Color inplaceColor = Color.Black;
                        // The color half becomes a named style color only if the style has that
                        // entry; otherwise the attribute's own color is used in place.
                        if (names[1] != "empty")
                        {
                            bool bAdded = false;
                            if (assignedStyle != null)
                            {
                                assignedStyle.TryGetEntry(names[1], out defaultStyleEntry);
                                if (defaultStyleEntry != null)
                                {
                                    namedColor = new NamedStyleColor(defaultColor, names[1]);
                                    bAdded = true;
                                }
                            }
                            if (!bAdded)
                                inplaceColor = defaultColor;
                        }
                        else
                        {
                            inplaceColor = defaultColor;
                        }
                        if (names[0] != "empty")
                        {
                            // A named font carries whichever color object was chosen; an unnamed
                            // font description takes the named color's original color or the
                            // in-place color.
                            object colorToUse = (namedColor != null)? namedColor : inplaceColor;
                            NamedStyleFont namedFont = new NamedStyleFont(names[0], defaultFont.Name, defaultFont.Size, defaultFont.Style, colorToUse);
                            parameters.Add(namedFont);
                        }
                        else
                        {
                            FontDescription fontDesc = new FontDescription(defaultFont.Name, defaultFont.Size, defaultFont.Style, (namedColor != null)?namedColor.OriginalColor : inplaceColor, 0);
                            parameters.Add(fontDesc);
                        }
                        SetDefaultValue(init.MemberPath, parameters);
                    }
                }
                else if (init.Type == VisualizationStyleEntryType.Enum)
                {
                    // Enum defaults are passed through unchanged.
                    SetDefaultValue(init.MemberPath, init.DefaultValue);
                }
            }

            
            // Static-center detection runs only after all defaults that can affect the delegate's
            // geometry are in place.
            _veVisualElem.DetermineHasStaticCenter(this, true);
            // For new added enternal members, ensure that missing values are initialized
            IVisualElemMember ensuredMember = GetVisualElemMember("m_StaticColors.AlarmColors.dwFillColor",	true,  (uint)System.Drawing.Color.White.ToArgb());
            ensuredMember = GetVisualElemMember("m_StaticColors.AlarmColors.dwFrameColor", true, (uint)System.Drawing.Color.Black.ToArgb());
            
            ensuredMember = GetVisualElemMember( "m_StaticElementLook.iLineWidth", true, (uint)1); 

            // Text alignment defaults to centered both ways; a style's Enum entries replace each
            // direction independently.
            string horizontalTextAlignment = "HCENTER";
            string verticalTextAlignment = "VCENTER";
            if (assignedStyle != null)
            {
                assignedStyle.TryGetEntry("Default-Text-Properties_Horizontal-Alignment", out defaultStyleEntry);
                if (defaultStyleEntry != null && defaultStyleEntry.Type == VisualizationStyleEntryType.Enum)
                    horizontalTextAlignment = (string)defaultStyleEntry.Value;
                assignedStyle.TryGetEntry("Default-Text-Properties_Vertical-Alignment", out defaultStyleEntry);
                if (defaultStyleEntry != null && defaultStyleEntry.Type == VisualizationStyleEntryType.Enum)
                    verticalTextAlignment = (string)defaultStyleEntry.Value;


            }
            ensuredMember = GetVisualElemMember("m_pStaticTextProperties..HorizontalAlignment", true, horizontalTextAlignment);
            ensuredMember = GetVisualElemMember("m_pStaticTextProperties..VerticalAlignment", true, verticalTextAlignment);
            
            // A sub element type selects an enum member value, for example a variant of the same
            // element type.
            if( initData.SubElementType != null )
                GetVisualElemMember(	initData.SubElementType.EnumMemberName,
                    true, 
                    initData.SubElementType.EnumValue );

            // The owning GUID is set again and the property tree rebuilt so every member added
            // since the last rebuild is included.
            OwningObjectGuid = initData.OwningObjectGuid;
            CreatePropertyTree();

            // Color-area members are ensured for Meter and for both bar displays after the final
            // property tree rebuild.
            if ("Meter".Equals(_stName))
            {
                GetVisualElemMember("m_Colors.m_ColorAreasConf.ColorAreas", true, null);
            }
            else if ("Bar Display".Equals(_stName) ||
                     "BarDisplayImage".Equals(_stName) )  
            {
                GetVisualElemMember("m_Colors.ColorAreas", true, null);
            }

            // Elements that did not clear the flag, meaning all except the Meter and Potentiometer
            // families, get an empty ImageId.
            if (setGeneralDefaultSize)
                ImageId = String.Empty;
            InitStaticTextAndTooltip();

            // Description changes are always forwarded; rectangle changes are subscribed only when
            // the delegate is a VisualRectElem.
            _veVisualElem.ElementDescriptionChanged += OnElementDescriptionChanged;
            VisualRectElem rectElem = _veVisualElem as VisualRectElem;
            if (rectElem != null)
            {
                rectElem.RectangleChanged += OnRectangleChanged;
            }
            bool needToBeFiltered = false;
            ITargetVisuLight tv = null;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // The target-visu-light check needs a primary project; when no helper can be
                // created, no members are filtered.
                tv = APEnvironment.TryCreateTargetVisuLight();
                if (tv != null)
                {
                    tv.Initialize(projHandle, _guidOwningObject);
                    needToBeFiltered = tv.IsTargetVisuLight();

                    if (needToBeFiltered)
                    {
                        // Unsupported members are collected first and removed afterwards, so the
                        // index loop never runs over a list that is shrinking.
                        IVisualElemMemberList members = this.MemberList;
                        List<IVisualElemMember> toDelete = new List<IVisualElemMember>();
                        for (int j = 0; j < members.Count; j++)
                        {
                            IVisualElemMember vMember = members[j];
                            if (!tv.IsSupportedElementMember(this, vMember.Id, false))
                            {
                                toDelete.Add(vMember);
                            }
                        }
                        foreach (IVisualElemMember deleteMember in toDelete)
                        {
                            members.Remove(deleteMember);
                        }
                    }
                }
            }
        }
#endregion VisualElem CLASS
    }
}
