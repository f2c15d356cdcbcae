/*
 * Sets up a visual element after it is created, cloned or deserialized, answers update requests,
 * and routes edits made in its property view. AfterDuplication binds the member list to this
 * element and renames some element kinds. It also recreates any delegate and picks the geometry
 * helper kept in _veVisualElem, which is a table, group, rectangle, polygon or pie. It then moves
 * stored values into newer member paths, hooks the helper's events and ends with a property
 * update. IsToUpdate and Update share the cached description trees and property-view lookup
 * tables, and PropertiesChanged sorts one edit and hands it to a handler on the element from
 * GetChangeHandlingElement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Trace;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem
{
  public partial class GenericVisualElem : GenericObject2, IVisualElem20
  {
    /// <summary>
    /// Fixes the trace manager packet name if needed.
    /// </summary>
    /// <param name="initData">The init data.</param>
    /// <param name="stElementName">Name of the element.</param>
    /// <returns></returns>
    private bool SetTraceMgrPacketName(IVisualElemInitData2 initData, string stElementName, string stTypeName)  
    {
      // The result is true whenever the name and type test passes, even if the owning object
      // cannot be read and no packet name gets set.
      bool bTraceSetTraceMgrPacketName = false;
      // Nothing happens unless the given element name equals this element's own _stName and the
      // type name matches initData.TypeName, ignoring case.
      if (stElementName.Equals(_stName) && stTypeName.Equals(initData.TypeName, StringComparison.OrdinalIgnoreCase))
      {
        //HACK  ECO 64187 unter 2.3...
        bTraceSetTraceMgrPacketName = true; 

        IMetaObject eOwningObject = null;
        // An InvalidObjectGuidException is swallowed, so an unknown owner leaves eOwningObject
        // null and the naming below is skipped.
        try
        {
          eOwningObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, _guidOwningObject); 
        }
        catch (InvalidObjectGuidException)
        {
          //ignore
        }
        if (eOwningObject != null)
        {
          // The owning object is cast directly, so an owner that is not an IVisualObject throws
          // InvalidCastException here.
          IVisualObject iVisual = (IVisualObject)eOwningObject.Object;
          IVisualElemList visualElemList = iVisual.VisualElemList;

          // Counts every element in the owner's list whose type name equals stTypeName, ignoring
          // case. A null list leaves the count at zero.
          int nVisualElementsExistingWithCurrentName = 0;
          if (visualElemList != null)
          {
            foreach (IVisualElem visualElem in visualElemList)
            {
              if (stTypeName.Equals (visualElem.TypeName, StringComparison.OrdinalIgnoreCase))
              {
                nVisualElementsExistingWithCurrentName++;
              }
            }
          }
          // When no Trace member exists yet, one is created that holds a new ElementPacketBundle
          // wrapping a fresh trace packet, so a container can be found below.
          IVisualElemMember entryTracePacketContainer = GetVisualElemMember("Trace");
          if (entryTracePacketContainer == null)
          {
            ElementPacketBundle elementPacketBundle = new ElementPacketBundle(TraceMgrPacket.CreateInstance());
            entryTracePacketContainer = GetVisualElemMember("Trace",
                                                            true /*bCreate*/,
                                                            elementPacketBundle);            
          }
          ITraceMgrPacketContainer iTraceMgrPacketContainer = null;
          if (entryTracePacketContainer != null)
          {
            if (null != entryTracePacketContainer.Value)
            {              
              // The as-cast leaves the container null when the member holds some other type, and
              // then no packet name is written.
              iTraceMgrPacketContainer = entryTracePacketContainer.Value as ITraceMgrPacketContainer;             
            }
          }
          // The number is the count plus one. Example: owner "Visu", element name "Line" and two
          // existing elements of the type give "Visu_Line3".
          if (iTraceMgrPacketContainer != null)
          {
            // Format: <object name>_<element name><count>        (e.g. MeineVisu_Line1)
            iTraceMgrPacketContainer.Packet.PacketName = string.Format("{0}_{1}{2}", eOwningObject.Name,
                                                                       stElementName, nVisualElementsExistingWithCurrentName + 1);            
          }
        }
      }
      return bTraceSetTraceMgrPacketName;
    }

    private IVisualizationStyleEntry VisualizationStyleFont(object p)
    {
      throw new Exception("The method or operation is not implemented.");
    }	

    /// <summary>
    /// Walks every top-level node of the description tree and creates members for the nodes that
    /// carry initial values.
    /// </summary>
    private void CreateMemberEntriesForInializedValues(int iProjectHandle, Guid owningObjectGuid) 
    {
      foreach (ITypeNode tn in DescriptionTree.TypeNodes)
        CreateMemberEntriesForInializedValues(tn, iProjectHandle, owningObjectGuid);
    }

    /// <summary>
    /// Basic type nodes are leaves and get members; any other node is a container whose children
    /// are visited recursively.
    /// </summary>
    private void CreateMemberEntriesForInializedValues(ITypeNode tn, int iProjectHandle, Guid owningObjectGuid) 
    {
      Debug.Assert(tn!=null);
      IBasicTypeNode bt = tn as IBasicTypeNode;
      if (bt != null)
      {
        // Only a non-null initial value creates a member; a null value leaves the member missing.
        if (bt.Value != null)
          GetVisualElemMember(bt.CRCIdNumber, bt.CompletePath, true/*create*/, bt.Value);
        // A node marked for a default toggle/tap variable gets one only when the option is on and
        // neither the node nor any of its ancestors carries NoDefaultToggleTapVariable.
        if (tn.Attributes.HasAttribute("UseDefaultToggleTapVariable")) 
        {
          if (OptionHelper.UseToggleTapVariable) 
          {
            bool bCreate = true;
            bool bFound = false;
            ITypeNode ctTypeNode = tn;
            // The walk starts at the node itself and stops at the first node with the blocking
            // attribute or after the root, whose Parent is null.
            while (!bFound && ctTypeNode != null)
            {
              if (ctTypeNode.Attributes.HasAttribute("NoDefaultToggleTapVariable"))
              {
                bFound = true;
                bCreate = false;
              } 
              else 
              {
                ctTypeNode = ctTypeNode.Parent;
              }
            }
            if (bCreate) 
            {
              // Set storage format to new version.

              // We must only do this, if the element is not a template, therefore the condition. The storage format haven't been updated yet, if this element
              // is created by a template (in this case, the object is a general window and if we update the storage format now, the visualization files won't be serialized).
              if (0 <= iProjectHandle)
                ToogleTapLinkStorageFormatUpdater.UpdateStorageFormatIfNeccesario(iProjectHandle, owningObjectGuid);
              GetVisualElemMember(bt.CRCIdNumber, bt.CompletePath, true/*create*/, "<toggle/tap variable>");
            }
          }
        }
      }
      else 
      {
        foreach (ITypeNode stn in tn) 
          CreateMemberEntriesForInializedValues(stn, iProjectHandle, owningObjectGuid);
      }
    }

    /// <summary>
    /// The member is first looked up without creating it, so a member that already exists keeps its
    /// value and only a missing one is added with objValue.
    /// </summary>
    private void AddDefaultMemberIfNeeded(string stPath, bool bCreate, object objValue)
    {
      if (GetVisualElemMember(stPath, false, null) == null)
        GetVisualElemMember(stPath, bCreate, objValue);
    }

    /// <summary>
    /// Erzeugt den VisualElemDelegate für das Element, wenn er benötigt wird 
    /// (entsprechender Eintrag im VisualElemRepository vorhanden). 
    /// 
    /// </summary>
    /// <param name="elem">Identifikationsinformation für das Element.</param>
    private void CreateVisualElemDelegate(IVisualElementIdentification elem)
    {      
      // Only identifications that implement IVisualElementIdentification4 can name a delegate; for
      // all others no delegate is created.
      if (elem is IVisualElementIdentification4)
      {
        string delegateGuid = ((IVisualElementIdentification4)elem).GetVisualElemDelegateGuid();
        if (!string.IsNullOrEmpty(delegateGuid))
        {
          CreateVisualElemDelegate(delegateGuid);
          // The GUID string is stored as a member so that AfterDuplication can recreate the same
          // delegate after a clone or deserialize.
          GetVisualElemMember("@@IVisualElemDelegate", true, delegateGuid);
        }
      }
    }

    /// <summary>
    /// Erzeugt den VisualElemDelegate mit der angegebenen Guid für das Element.
    /// 
    /// </summary>
    /// <param name="stGuid">Guid des VisualElemDelegate.</param>
    private void CreateVisualElemDelegate(string stGuid)
    {
      // A malformed GUID string throws FormatException from the Guid constructor.
      Guid guid = new Guid(stGuid);
      _visualElemDelegate = APEnvironment.TryCreateVisualElemDelegate(guid);
      // If no delegate can be created, an error is reported and _visualElemDelegate stays null;
      // callers check for null before using it.
      if (_visualElemDelegate == null)
      {
        string msg = string.Format(Strings.NoIVisualElemDelegate_Message, stGuid);
        APEnvironment.MessageService.Error(msg, 
                                           "VisualElem_NoIVisualElemDelegate_Message");        
      }

    }

    private void SetDefaultValue(string stPath, object initValue) 
    {
      // Unlike AddDefaultMemberIfNeeded, the value is assigned again after the lookup, so an
      // existing member is overwritten with initValue.
      IVisualElemMember member = GetVisualElemMember(stPath, true, initValue);
      if (member != null) 
        member.Value = initValue;
    }

    /// <summary>
    /// With None, an update is due if a deprecated description tree still waits to be converted or
    /// Repaint is set. The three description and name flags always report true. Every other flag,
    /// and any case still false, is decided by the geometry helper. Example:
    /// VisualElementProperties returns whatever _veVisualElem.IsToUpdate returns.
    /// </summary>
    public bool IsToUpdate(VisualUpdateFlags updateFlags)
    { 
      bool bRet = false;
      if (updateFlags == VisualUpdateFlags.None)
      {
        bRet |= (_DescriptionTreeDeprecated != null);
        bRet |= Repaint;
      }
      else
      {
        if (updateFlags == VisualUpdateFlags.VisualElementPropertiesNameOnly ||
		    updateFlags == VisualUpdateFlags.VisualElementDescriptionWithoutCache ||
            updateFlags == VisualUpdateFlags.VisualElementDescription)
	      bRet = true;
      }

      if (!bRet)
        bRet = _veVisualElem.IsToUpdate(updateFlags);

      return bRet;
    }
    
    public void Update(VisualUpdateFlags updateFlags)
    {
      // Each case drops only the state that the flag makes stale, and then every flag is passed on
      // to the geometry helper after the switch.
      switch (updateFlags)
      {
        case VisualUpdateFlags.None:
          // Converts a pending deprecated description tree into the member list before any repaint
          // uses the members.
          if (_DescriptionTreeDeprecated != null)
            CreateMemberListFromDescriptionTree();

          // The refresh of all elements of interest is done on the level of the following if expression.
          if (Repaint)
            OnElementChanged();

          break;
        case VisualUpdateFlags.VisualElementPropertiesNameOnly:
          // A non-empty static text is registered in the global text list and its id is kept; a
          // null or empty text clears TextId. The tooltip follows the same rule.
          if (_vemText.Value != null && (_vemText.Value).ToString().Length > 0)
            TextId = Utilities.AddTextToGlobalTextList(_guidOwningObject, (_vemText.Value).ToString(), null);
          else
            TextId = string.Empty;
          
          if (_vemTooltip.Value != null && (_vemTooltip.Value).ToString().Length > 0)
            TooltipId = Utilities.AddTextToGlobalTextList(_guidOwningObject, (_vemTooltip.Value).ToString(), null);
          else
            TooltipId = string.Empty;

          break;
        case VisualUpdateFlags.VisualElementDescription:
          // Dropping the sentinel and both description trees makes them rebuild on next use.
          _sentinel = null;
          _originalDescriptionTree = null;
          _cachedDescriptionTree = null;
          break;
        case VisualUpdateFlags.VisualElementProperties:
          _sentinel = null;
          _originalDescriptionTree = null;
          _cachedDescriptionTree  = null;
          // Besides the trees, the property-view lookup tables are cleared and each configured
          // complex input is told its property view is no longer valid.
          m_htObject2PropertyViewNode.Clear();
          m_htPropertyViewItem2TypeNodeId.Clear();
          foreach (ComplexInput ci in _htConfiguredComplexInputs.Values)
          {
            ci.InvalidatePropertyView();
          }
          break;
        case VisualUpdateFlags.VisualElementDescriptionWithoutCache:
          // Only the cached tree is dropped; the original description tree and the property-view
          // tables are kept.
          _cachedDescriptionTree  = null;
          break;
      }
      _veVisualElem.Update(updateFlags);
    }

    private void AssignRectElemDelegate(bool bInitByDefault) 
    {
      // The table variants differ only in the member paths passed for row header width, row header
      // visibility and row height. Null means the element has no such member, and AlarmBanner uses
      // its own height as the row height.
      switch (_stName)
      {
        case "Table":
          _veVisualElem = new VisualTableElem(this, _memberList, bInitByDefault, "RowHeaderWidth", "ShowRowHeader", "RowHeight");
          break;
        case "ComboBoxTable":
          _veVisualElem = new VisualTableElem(this, _memberList, bInitByDefault, null, null, "RowHeight");
          break;
          // Alarm Manager - Table element which has two of the necessary member names as subs on the level of GeneralTableConfiguration.
        case "AlarmTable":
          _veVisualElem = new VisualTableElem(this, _memberList, bInitByDefault, "GeneralTableConfiguration.RowHeaderWidth", "GeneralTableConfiguration.ShowRowHeader", "GeneralTableConfiguration.RowHeight");
          break;
          // Alarm Manager - 2:
        case "AlarmBanner":
          _veVisualElem = new VisualTableElem(this, _memberList, bInitByDefault, null, null, "m_StaticPosition.iHeight");
          break;
        case "Group":
        case "GroupBox":
          _veVisualElem = new VisualGroupElem(this, _memberList, bInitByDefault);
          break;
        // Any element name not listed above gets the plain rectangle helper.
        default:
          _veVisualElem = new VisualRectElem(this, _memberList, bInitByDefault);
          break;
      }
    }

    public override void AfterClone()
    {
      // A clone gets the same post-processing as a deserialized element through AfterDuplication.
      base.AfterClone();
      AfterDuplication();
    }

    public override void AfterDeserialize()
    {
      base.AfterDeserialize();
      // Paint commands kept from deserialization are discarded.
      _ObsoletePaintCommands = null;

      AfterDuplication();

      // A complex input stored under the upper-case key is moved to the key "Visu_ToggleInput" and
      // its implementation name is changed to match. The new key is set before the old one is
      // removed, so the entry is never missing.
      if (_htConfiguredComplexInputs.Count > 0)
      {
        if (_htConfiguredComplexInputs.ContainsKey("VISU_TOGGLEINPUT"))
        {
          ComplexInput loComplexInput = (ComplexInput)_htConfiguredComplexInputs["VISU_TOGGLEINPUT"];
          _htConfiguredComplexInputs["Visu_ToggleInput"] = loComplexInput;
          loComplexInput.ImplementationNameInternal = "Visu_ToggleInput";
          _htConfiguredComplexInputs.Remove("VISU_TOGGLEINPUT");
        }
      }
    }

    private void AfterDuplication()
    {
      // Binds the member list to this element before any member lookup below.
      _memberList.SetOwner(this);

      // An element stored as Bitmap with type VISUFBELEMBITMAP is renamed to Image with type
      // VISUFBELEMIMAGE, so all later steps treat it as an image element.
      if (_stName == "Bitmap" && _stTypeName == "VISUFBELEMBITMAP")
      {
        _stName = "Image";
        _stTypeName = "VISUFBELEMIMAGE";
      }
      // An element carrying the fixed identification GUID gets a new unique one.
      if (_guidIdentification == GUID_FIX_ELEM_GUID_FROM23)
      {
        _guidIdentification = Guid.NewGuid();
      }

      // A pending deprecated tree must become the member list before the delegate member is read
      // on the next line.
      if( _DescriptionTreeDeprecated!= null ) 
        CreateMemberListFromDescriptionTree();

      // A stored delegate GUID takes precedence. Without one, Table and Histogram elements fall
      // back to the table delegate GUID.
      IVisualElemMember member = GetVisualElemMember("@@IVisualElemDelegate");
      if (member != null && member.Value != null && member.Value is string)
      {
        CreateVisualElemDelegate((string)member.Value);
      }
      else if ("Table".Equals(_stName) || "Histogram".Equals(_stName))
      {
        CreateVisualElemDelegate(GUID_VISUAL_TABLE_DELEGATE);    
      }      
      


      // Rectangle-based elements pick their helper by name. Frames are also attached to their
      // frame info and have their positions adjusted for the isotropic factor.
      if( m_bRectElement ) 
      {
        AssignRectElemDelegate(false);
        if (IsFrame)
        {
          AttachToFrameInfo();
          // Update frame positions if there was a change in the isotropic factor.
          DoFrameIsotropicConversionIfNeeded();
        }
      }
      else 
      {
        // Every element that is not rectangle-based becomes a pie when named Pie and a polygon
        // otherwise.
        if ("Pie".Equals(_stName))
          _veVisualElem = new VisualPie( this, _memberList, false, true );
        else  
          _veVisualElem = new VisualPolygon( this, _memberList, false, true );
      }

      // Anpassungen bei Upgrade von 2.x
      _originalDescriptionTree = OptimizedTypeNodeTree.TreeForElement( _stTypeName );

      // Bei unbekanntem Element brechen wir hier ab
      if (_originalDescriptionTree == null)
        return;

      // Generate static text and tooltip for IO-Mapping Visu
      InitStaticTextAndTooltip();

      // At this point the description tree is known to exist, because the method has already
      // returned when none was found for the type.
      _veVisualElem.DetermineHasStaticCenter(this, false);

      ITypeNodeTree typeNodeTree = DescriptionTree;

      // The delegate gets its own deserialize step with the current description tree.
      if (_visualElemDelegate != null)
      {
        _visualElemDelegate.AfterDeserialize(DescriptionTree, this);
      }
      
      #region Element-Specific

      // A Line is converted between its rectangle and polygon forms, depending on whether its
      // description tree has a top-level m_StaticPositionPolygon node.
      if( "Line".Equals( _stName )) 
      {
        bool bHasStaticPositionPolygon = false;
        foreach( ITypeNode node in typeNodeTree.TypeNodes ) 
          if( node.Name.Equals( "m_StaticPositionPolygon" ) )
            bHasStaticPositionPolygon = true;
        
        // Linienposition von Alt-Projekten auswerten
        IVisualElemMember iX = GetVisualElemMember("m_StaticPosition.iX", false/*create*/, 0);
        // These lookups do not create members, so a missing member gives null to the
        // TypeSafeInteger wrappers.
        IVisualElemMember iY = GetVisualElemMember("m_StaticPosition.iY", false/*create*/, 0);
        IVisualElemMember iWidth = GetVisualElemMember("m_StaticPosition.iWidth", false/*create*/, 0);
        IVisualElemMember iHeight = GetVisualElemMember("m_StaticPosition.iHeight", false/*create*/, 0);
        IVisualElemMember linFromTopLeftIVEM = GetVisualElemMember("m_StaticElementLook._bLineFromTopLeft", false/*create*/, 0);
        TypeSafeInteger tsiX = new TypeSafeInteger(iX);
        TypeSafeInteger tsiY = new TypeSafeInteger(iY);
        TypeSafeInteger tsiWidth = new TypeSafeInteger(iWidth);
        TypeSafeInteger tsiHeight = new TypeSafeInteger(iHeight);
        
        // Linienposition konvertieren
        if( bHasStaticPositionPolygon ) 
        {
          // The conversion to a polygon runs only if the current helper is a rectangle; otherwise
          // the line is left as it is.
          VisualRectElem elem = _veVisualElem as VisualRectElem;
          if( elem != null ) 
          {
            bool bLineFromTopLeft = false;
            if (linFromTopLeftIVEM != null  && 
                (bool) linFromTopLeftIVEM.Value)
            {            
              iY.Value = tsiY.AsInt + tsiHeight.AsInt;
              iHeight.Value = -tsiHeight.AsInt;
              bLineFromTopLeft = true;
            }
            VisualPolygon polyElem = new VisualPolygon(this, _memberList, true, false);
            // Without the top-left flag, the line runs from bottom-left to top-right. Example:
            // X=10, Y=20, width=30, height=40 give start (10,60) and end (40,20).
            polyElem.ModifyPoint(0, new Point(tsiX.AsInt, (bLineFromTopLeft ? tsiY.AsInt : tsiY.AsInt + tsiHeight.AsInt)));
            polyElem.ModifyPoint(1, new Point(tsiX.AsInt + tsiWidth.AsInt, (bLineFromTopLeft ? tsiY.AsInt + tsiHeight.AsInt : tsiY.AsInt)));

            // The element is now polygon-based, and the new polygon helper replaces the rectangle
            // helper.
            m_bRectElement = false;
            _veVisualElem = polyElem;
          }
        }
        else 
        {
          // Vorher schon sicherstellen, dass Element Polygon ist!
          VisualPolygon polyElem = _veVisualElem as VisualPolygon;
          // The conversion to a rectangle runs only if the current helper is a polygon.
          if( polyElem != null ) 
          {
            // The first two polygon points are the start and end of the line.
            System.Drawing.Point ptStart = polyElem.GetPoint( 0 );
            System.Drawing.Point ptEnd = polyElem.GetPoint( 1 );
            // rechtwinkliges Rechteck aufspannen - oben Links nach unten Rechts oder unten Rechts nach oben Links
            if ( ptStart.X > ptEnd.X && ptStart.Y > ptEnd.Y || ptStart.X < ptEnd.X && ptStart.Y < ptEnd.Y )
            {
              // Points that rise or fall together mark a top-left to bottom-right diagonal and set
              // the flag. Example: (10,10) to (50,40) sets true, while (10,40) to (50,10) sets
              // false.
              IVisualElemMember bLinFromTopLeftIVEM = GetVisualElemMember("m_StaticElementLook._bLineFromTopLeft", true/*create*/, 0);
              bLinFromTopLeftIVEM.Value = true;
            }
            else if (linFromTopLeftIVEM != null)
              linFromTopLeftIVEM.Value = false;

            // The rectangle form needs a positive width and height. A negative width is flipped
            // and X is moved by that amount. Example: X=100, width=-30 gives X=70, width=30.
            if (tsiWidth.AsInt < 0)
            {
              // Flipping uses the values before this block; the height below is handled the same
              // way as the width.
              iWidth.Value = -tsiWidth.AsInt;
              iX.Value = tsiX.AsInt + tsiWidth.AsInt;
            }
            if (tsiHeight.AsInt < 0)
            {
              iHeight.Value = -tsiHeight.AsInt;
              iY.Value = tsiY.AsInt + tsiHeight.AsInt;
            }

            // The line is now rectangle-based, and a rectangle helper replaces the polygon helper.
            _veVisualElem = new VisualRectElem(this, _memberList, false);
            m_bRectElement = true;
          }
        }
      }
      else if( "Meter".Equals( _stName ) ) 
      {
        // Avoid creating of "ColorAreas" by "Meter"
        member = GetVisualElemMember("m_Colors.m_ColorAreasConf.ColorAreas", true/*create*/, null);
      }
      else if( "Bar Display".Equals( _stName ) || "BarDisplayImage".Equals( _stName ) ) 
      {
        // The same as for Meter: ColorAreas is created with a null value.
        member = GetVisualElemMember("m_Colors.ColorAreas", true/*create*/, null);
      }
      else if( "Scrollbar".Equals( _stName ) ) 
      {
        // Mapping from m_rMin/MaxVal to m_pValue..m_rMin/MaxVal
        string [,] rawData = {
                               {"m_pValue..pValue", "m_pCurrentValue..pVarNumber"},
                               {"MinVal",       "m_rMinVal"},
                               {"MaxVal",       "m_rMaxVal"}
                             };
        // Each row maps an old member path (column 0) to a new one (column 1). A value is copied
        // only when the old member exists and its value is not null.
        int colName = 0;
        int colValue = 1;
        for (int i = 0; i < rawData.GetLength(0); i++)
        {
          member = GetVisualElemMember(rawData[i, colName], false, null);
          if (member != null) 
          {
            if (member.Value != null)
            {
              GetVisualElemMember(rawData[i, colValue], true, member.Value);
            }
          }
        }
        // Mapping from scrollbar variable to min/maxval
        string[,] reverseRawData = {
                                      {"m_rMinVal", "m_prMinVal..pVarNumber"},
                                      {"m_rMaxVal", "m_prMaxVal..pVarNumber"}
                                    };
        // The min and max values are copied as strings into the variable paths.
        for (int i = 0; i < reverseRawData.GetLength(0); i++)
        {
          member = GetVisualElemMember(reverseRawData[i, colName], false, null);
          if (member != null)
          {
            if (member.Value != null)
            {
              GetVisualElemMember(reverseRawData[i, colValue], true, member.Value.ToString());
            }
          }
        }
        // Init own values for BarOrientation and RunningDirection if not existing
        if (GetVisualElemMember("m_Bar.BarOrientation", false, null) == null)
        {
          // Test if horizontal
          int width = 0;
          // Width and height are read only when they are short or int; any other type, or a
          // missing member, leaves 0.
          int height = 0;
          member = GetVisualElemMember("m_StaticPosition.iWidth", false, null);
          if (member != null)
          {
            if (member.Value != null)
            {
              if (member.Value is short) width = (short)member.Value;
              else if (member.Value is int) width = (int)member.Value;
            }
          }
          member = GetVisualElemMember("m_StaticPosition.iHeight", false, null);
          if (member != null)
          {
            if (member.Value != null)
            {
              if (member.Value is short) height = (short)member.Value;
              else if (member.Value is int) height = (int)member.Value;
            }
          }
          // Only a height strictly greater than the width gives VERTICAL. Example: width 20 and
          // height 200 give VERTICAL, while equal or both missing sizes give HORIZONTAL.
          if (height > width)
            GetVisualElemMember("m_Bar.BarOrientation", true, "VERTICAL");
          else
            GetVisualElemMember("m_Bar.BarOrientation", true, "HORIZONTAL");
          GetVisualElemMember("mBar.RunningDirectionHorizontal", true, "LEFT_RIGHT");
          GetVisualElemMember("mBar.RunningDirectionVertical", true, "TOP_DOWN");
        }
      }
      else if ("Pie".Equals(_stName))
      {
        // The position members are read without being created, and the pie helper gets its
        // rectangle from them.
        IVisualElemMember iX = GetVisualElemMember("m_StaticPosition.iX", false, 0);
        IVisualElemMember iY = GetVisualElemMember("m_StaticPosition.iY", false, 0);
        IVisualElemMember iWidth = GetVisualElemMember("m_StaticPosition.iWidth", false, 150);
        IVisualElemMember iHeight = GetVisualElemMember("m_StaticPosition.iHeight", false, 150);
        TypeSafeInteger tsiX = new TypeSafeInteger(iX);
        TypeSafeInteger tsiY = new TypeSafeInteger(iY);
        TypeSafeInteger tsiWidth = new TypeSafeInteger(iWidth);
        TypeSafeInteger tsiHeight = new TypeSafeInteger(iHeight);
        VisualPie visualPie = new VisualPie(this, _memberList, true, false);
        visualPie.SetRectAfterDuplication(tsiX.AsInt, tsiY.AsInt, tsiWidth.AsInt, tsiHeight.AsInt);
        // A pie is always polygon-based, so the flag is cleared and the pie helper replaces the
        // helper chosen earlier.
        m_bRectElement = false;
        _veVisualElem = visualPie;
      }

        #endregion
      

      #region  Convert values of version <= 3.1
      //	store the value of the old image element into the new variable
      //  the value is copied from the old variable to the new (creating a new variable) ... 
      //  including the default value. This should be ok...
      else if ("ComboBoxInteger".Equals(_stName))
      {
        // The old image pool value is copied only when the new member is still missing. It is
        // wrapped in single quotes, so Pool1 becomes 'Pool1'.
        member = GetVisualElemMember("m_stImagePool", false/*create*/, null);
        if (member != null)
        {
          if (member.Value != null)
          {
            string st = member.Value.ToString();
            member = GetVisualElemMember("m_pDynamicImagePool..m_stImagePool", false/*create*/, null);
            if (member == null)
            {
              string stValue = string.Format("'{0}'", st);
              GetVisualElemMember("m_pDynamicImagePool..m_stImagePool", true/*create*/, stValue);
            }
          }
        }
      }

      #endregion

      // Events are hooked only now, because the branches above may have replaced _veVisualElem.
      // Only rectangle helpers raise RectangleChanged.
      _veVisualElem.ElementDescriptionChanged += new VisualElementDescriptionChangedHandler(OnElementDescriptionChanged);
      VisualRectElem rectElem = _veVisualElem as VisualRectElem;
      if (rectElem != null)
        rectElem.RectangleChanged += new VisualElementRectangleChangedHandler(OnRectangleChanged);

      // Binds the list again after the members created above.
      _memberList.SetOwner(this);

      // Besonders für Kopien: Gruppiere NestedElements erneut in 
      // die NestedElementParent, nachdem die Gruppierung in GenericVisualElem gekommen ist.
      if (_stName == "Group" || _stName == "GroupBox")      
        foreach (IVisualElem nestedElem in NestedElements)
          if (nestedElem is IVisualElem13)
            ((IVisualElem13)nestedElem).NestedElementParent = this;

      // Ends by clearing the trees and property-view tables so they rebuild from the new state.
      Update (VisualUpdateFlags.VisualElementProperties);
    }   

    /// <summary>
    /// Attach this element to the frame obtaining it to current position and size.
    /// Then the position and size of this element are obtained by its framing element.
    /// </summary>
    /// <seealso cref="DoFrameIsotropicConversionIfNeeded"/>
    private void AttachToFrameInfo()
    {
      // Requires _FrameInfo to be set; IsFrame is checked before this is called.
      Debug.Assert(_FrameInfo != null);

      // Complete path to the Tabs node in Description Tree to Identify it!
      ITypeNode tnTab = null;
      // Reference to a node in the Description Tree which specify the corresponding node
      // of the frame object.
      IVisualElemMember iVEMFrameRef = GetVisualElemMember("m_References", true, null);
      IVisualElemMember iVEMFrameTabRef = null;
      // Only a TabControl with a description tree looks up the top-level "Tabs" node. If none is
      // found, the Tabs member is created with a null node.
      if (ElementName.Equals("TabControl") && DescriptionTree != null) 
      {
        // Search Tabs element in Description Tree
        foreach (ITypeNode tn in DescriptionTree.TypeNodes) 
          if (tn.CompletePath.Equals("Tabs")) 
          {
            tnTab = tn;
            break;
          }
        iVEMFrameTabRef = GetVisualElemMember("Tabs", true, tnTab);
      }
      
      // The member value is cast directly, so it must hold an ITypeNode.
      ITypeNode tnFrameReference = (ITypeNode) iVEMFrameRef.Value;

      // Each dynamic array child overwrites FrameElementInfo, so the last one found is the one
      // kept.
      foreach (ITypeNode tn in tnFrameReference) 
      {
          // Test if clone of child node! Parent node is no dynamic array.
          if (tn is IDynamicArrayNode)
            _FrameInfo.FrameElementInfo = new KeyValuePair<DynamicArrayNode, GenericVisualElem>((DynamicArrayNode)tn, this);
      }
      // Obtain info for tab element.
      if (iVEMFrameTabRef != null)
      {
        // Reference to a node in the Description Tree which specify the corresponding node
        // of the frame tab object.
        
        ITypeNode tnFrameTabRef = (ITypeNode) iVEMFrameTabRef.Value;

        // The tab reference is handled the same way and fills FrameElementInfoTab.
        foreach (ITypeNode tn in tnFrameTabRef) 
        {
          // Test if clone of child node! Parent node is no dynamic array.
          if (tn is IDynamicArrayNode)
            _FrameInfo.FrameElementInfoTab = new KeyValuePair<DynamicArrayNode, GenericVisualElem>((DynamicArrayNode)tn, this);
        }
      }

      // Register frame reference change handler.
      _FrameInfo.FrameReferenceChanged += OnFrameReferenceChanged;
    }

    public override void BeforeSerialize() 
    {
      // Before serializing, asks the delegate whether it needs a step after serializing and keeps
      // the answer.
      if (_visualElemDelegate != null) 
      {
        _bDelayedAfterSerialize = _visualElemDelegate.NeedsAfterSerialize();
      }
    }

    private void AfterSerialize()
    {
      // Runs the delegate's step only if it was requested, then clears the flag so a second call
      // does nothing.
      if (_bDelayedAfterSerialize && _visualElemDelegate != null) 
      {
        _visualElemDelegate.AfterSerialize(DescriptionTree, this);
        _bDelayedAfterSerialize = false;
      }
    }

    public void CreateMemberListFromDescriptionTree()
    {
      // Builds a new member list instead of updating the old one; the visitor fills it from the
      // deprecated tree.
      _memberList = new VisualElemMemberList();
      _memberList.SetOwner( this );
      VisualElemMemberListGeneratorVisitor veMemberListGenerator = new VisualElemMemberListGeneratorVisitor( _memberList );
      _DescriptionTreeDeprecated.Accept( veMemberListGenerator );
      // Clearing the deprecated tree stops IsToUpdate, Update and AfterDuplication from converting
      // it again.
      _DescriptionTreeDeprecated = null;
    }

    public IVisualElem Duplicate() 
    {
      // The clone then goes through the full AfterDeserialize processing, which gives it its own
      // delegate, geometry helper and event hooks.
      GenericVisualElem veClone = (GenericVisualElem) Clone();
      veClone.AfterDeserialize();
      return veClone;
    }

    public object GetPropertyRootNode() 
    {
      return GetPropertyRootNode(false);
    }

    /// <summary>
    /// Builds the dotted path by adding each parent's name in front, up to and including the root.
    /// Example: root "A", child "B" and node "C" give "A.B.C".
    /// </summary>
    public string GetCompletePath(IPropertyViewNode node)
    {
      string path = node.Item.Name;
      for (IPropertyViewNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
      {
	path = parent.Item.Name + "." + path;
      }
      return path;
    }

    /// <summary>
    /// Erzeugt einen ComplexPropertyChangeListener für den übergebenen Typknoten,
    /// sofern der Knoten das entsprechende Attribut trägt.
    /// 
    /// </summary>
    /// <param name="typeNode"></param>
    /// <returns></returns>
    private IComplexPropertyChangeListener GetComplexPropertyChangeListener(ITypeNode typeNode)
    {
      IComplexPropertyChangeListener iCPCL = null;
      // A node without the attribute gets no listener. A malformed GUID throws FormatException,
      // and a failed creation is reported before null is returned.
      if (typeNode.Attributes.HasAttribute("ComplexPropertyChangeListener"))
      {
        string strGuid = typeNode.Attributes.GetAttributeValue("ComplexPropertyChangeListener");
        Guid guid = new Guid(strGuid);
        iCPCL = APEnvironment.TryCreateComplexPropertyChangeListener(guid);
        if (iCPCL == null)
        {
          string msg = string.Format(Strings.NoIComplexPropertyChangeListener_Message, strGuid);
          APEnvironment.MessageService.Error(msg, 
                                             "VisualElem_NoIComplexPropertyChangeListener_Message");        
        }
      }
      return iCPCL;
    }

    private bool IsTextChange(ITypeNode typeNode) 
    {
      bool bRet = false;
      if (typeNode != null)
      {
        // Tests the end of the node's complete path; a null node counts as no text change.
        bRet = typeNode.CompletePath.EndsWith("m_StaticTexts.pstText")
               || typeNode.CompletePath.EndsWith("m_StaticTexts.pstToolTip");
      }
      return bRet;
    }

    /// <summary>
    /// checkt anhand der Attribute, ob der Knoten den Konstruktor für eine Enumeration TextList benutzt.
    /// </summary>
    /// <param name="typeNode"></param>
    /// <returns></returns>
    private bool AcceptsTextListEnum(ITypeNode typeNode)
    {
      return typeNode != null && typeNode.Attributes.HasAttribute("AcceptsTextListEnum");
    }

    /// <summary>
    /// Searches the original description tree for every node marked ImageIdNode and updates
    /// _vemImageId as a side effect.
    /// </summary>
    private bool IsImageChange(long id, ITypeNode node)
    {
      ITypeNode[] nodeIds = Utilities.FindTypeNodesByAttribute(_originalDescriptionTree, "ImageIdNode");
      if (nodeIds != null && nodeIds.Length > 0 && nodeIds[0] != null)
      {
        // When several nodes are marked, the member is set only for the node whose path matches
        // the changed node; with no match, _vemImageId keeps its earlier value.
        if (nodeIds.Length > 1) // ImagePool in ImagePool could exist. Look for correct path (e.g. ImagePool element)
        {
          foreach (ITypeNode n in nodeIds)
          {
            if (node.CompletePath == n.CompletePath)
            {
              _vemImageId = GetVisualElemMember(node.CRCIdNumber, node.Name, true/*create*/, null);
            }
          }
        }
        else
          _vemImageId = GetVisualElemMember(nodeIds[0].CRCIdNumber, nodeIds[0].Name, false/*create*/, null);
      }
      // Fill _vemImageId member.
      else if (node != null && node.Attributes.HasAttribute("ImageIdNode")) 
        _vemImageId = GetVisualElemMember(node.CRCIdNumber, node.Name, true/*create*/, null);
      // True only when the image id member exists and its Id equals the changed node's id.
      return _vemImageId != null && _vemImageId.Id == id;
    }

    private bool IsObjectWrapperChange(IPropertyViewNode pn)
    {
      return pn.Item.ObjectWrapper != null;
    }

    private bool IsPropertyViewItemTagChange(IPropertyViewNode pn)
    {
      return pn.Item.Tag is PropertyViewItemTag;
    }

    private bool IsUserManagementItemTagChange(IPropertyViewNode pn)
    {
      return pn.Item.Tag is UserManagementTag;
    }

    private bool IsComplexInputTagChange(IPropertyViewNode pn)
    {
      return pn.Item.Tag is ComplexInputTag;
    }

    private bool IsInputDataChange(IPropertyViewNode pn)
    {
      // The tag must be a PropertyViewItemTag equal to InputData.
      return pn.Item.Tag is PropertyViewItemTag &&
             (PropertyViewItemTag)pn.Item.Tag == PropertyViewItemTag.InputData;
    }

    private void PropertiesChanged(IPropertyViewNode pn, ITypeNode typeNode, object nTypeNodeId, ref object currentValue, ArrayList oldValues, object[] changedNodes, ArrayList values)
    {
      bool bIsText;
      bool bIsMultitouchElement = false;
      // eOwner is the element that handles the change, which may be a different element than this
      // one.
      GenericVisualElem eOwner = GetChangeHandlingElement(typeNode, out bIsText);
      if (nTypeNodeId != null)
      {
        // A non-null id that is not a property view node must be a boxed long, because the cast
        // throws for any other type.
        if (!(nTypeNodeId is IPropertyViewNode))
        {
          long nNodeId = (long)nTypeNodeId;

          // The image, text list, wrapper or base type, and text checks are independent, so one
          // change can trigger several handlers.
          if (IsImageChange(nNodeId, typeNode))
          {
            eOwner.HandleImageChange(ref currentValue, typeNode);
          }

          if (AcceptsTextListEnum(typeNode))
          {
            eOwner.HandleTextVarChange(pn.Item, ref currentValue);
          }

          if (IsObjectWrapperChange(pn))
          {
            eOwner.HandleObjectWrapperChange(pn, nNodeId, typeNode, currentValue, oldValues);
            bIsMultitouchElement = true;
          }
          else
          {
            // The marker string in IsValueToIgnore skips only the base type handler; the text
            // check and invalidation still run.
            if (!IsValueToIgnore(currentValue))
              eOwner.HandleBaseTypeChange(this, pn, nNodeId, typeNode, ref currentValue, oldValues);
          }

          if (IsTextChange(typeNode))
            eOwner.HandleTextChange(typeNode.CompletePath.EndsWith("m_StaticTexts.pstText"),
                                typeNode.CompletePath.EndsWith("m_StaticTexts.pstToolTip"),
                                pn, currentValue, bIsText);

          _veVisualElem.Invalidate(InvalidationFlags.IF_ELEMMEMBER);
        }
        else if (IsPropertyViewItemTagChange(pn))
        {
          eOwner.HandlePropertyViewItemTagChange(pn, ref currentValue, oldValues);
        }
        else if (IsUserManagementItemTagChange(pn))
        {
          eOwner.HandleUserManagementItemTagChange(pn, ref currentValue, oldValues);
          // Check for change of the _userManagementAccessRights list
          if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
          {
            VisualElementHotkeysPropertiesChangedHelper_AccessRights helper = new VisualElementHotkeysPropertiesChangedHelper_AccessRights(
              currentValue, _Id);
            // compare old and new version of the list
            if (_userManagementAccessRights.Count == 0)
              helper.HandlePropertiesChanged(null, this, currentValue, null);
            else
              helper.HandlePropertiesChanged(null, this, currentValue, _userManagementAccessRights);
          }
        }
      }
      else if (IsComplexInputTagChange(pn))
      {
        eOwner.HandleComplexInputTagChange(pn, oldValues, changedNodes, values, currentValue);
      }
      else if (IsInputDataChange(pn))
      {
        eOwner.HandleInputDataChange(pn, currentValue);
      }
      else if (pn.Item.Tag is VisualElementHotkeysPropertiesChangedHelper)
      {
        // The update of the list have to work for both parameterized methods during the first compare!
        if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
        {
          if (_userManagementAccessRights.Count == 0)
            oldValues.Add(((VisualElementHotkeysPropertiesChangedHelper)pn.Item.Tag).HandlePropertiesChanged(pn, this, currentValue, null));
          else
            oldValues.Add(((VisualElementHotkeysPropertiesChangedHelper)pn.Item.Tag).HandlePropertiesChanged(pn, this, currentValue, _userManagementAccessRights));
        }
        else
          oldValues.Add(((VisualElementHotkeysPropertiesChangedHelper)pn.Item.Tag).HandlePropertiesChanged(pn, this, currentValue, null));
      }
      else
      {
        // For any other change, the item's data object is recorded in oldValues.
        oldValues.Add(pn.Item.DataObject);
      }

      if (typeNode != null && typeNode.Attributes.HasAttribute("RebuildPropertiesOnChanges"))
      {
        // Nodes marked RebuildPropertiesOnChanges rebuild this element's property tree after every
        // change.
        CreatePropertyTree();
      }

      // Fix color alpha bug. Ticket: 37435
      if (bIsMultitouchElement)
      {
        // Only object-wrapper changes on color nodes that show a transparency node reach this
        // step.
        if (typeNode != null && typeNode.Attributes.HasAttribute("EditorType") && typeNode.Attributes.HasAttribute("ShowTransparencyNode"))
        {
          string stEditor = typeNode.Attributes.GetAttributeValue("EditorType");
          if (stEditor.Equals("Color"))
          {
            eOwner.CreatePropertyTree();
            uint? i = null;
            // An array value needs at least two entries whose first is a Color; otherwise no value
            // is taken.
            if (currentValue is object[])
            {
              object[] values_flex = (object[])currentValue;
              if (values_flex != null && 1 < values_flex.Length)
              {
                if (values_flex[0] is Color)
                {
                  // The ARGB value is stored as uint. Example: Color.Red gives ToArgb -65536,
                  // which becomes 4294901760.
                  i = (uint)((Color)values_flex[0]).ToArgb();
                }
              }
            }
            else if (currentValue is Color)
            {
              i = (uint)((Color)currentValue).ToArgb();
            }

            if (i.HasValue)
            {
              IPropertyViewNode2 loDataObjectOfComplexArt = pn as IPropertyViewNode2;
              if (loDataObjectOfComplexArt != null)
              {
                // The value is stored in the Tag of the first child node, and only when the node
                // has children.
                if (0 < loDataObjectOfComplexArt.ChildCount)
                {
                  // This is the top-color node
                  IPropertyViewNode loTopColorNode = loDataObjectOfComplexArt.GetChild(0);
                  IPropertyViewItem loTopColorItem = loTopColorNode.Item;
                  loTopColorItem.Tag = i.Value;
                }
              }
            }
          }
        }
      }
    }

    private bool IsValueToIgnore(object value)
    {
      // Only a string equal to this exact marker is ignored; any other value, including
      // non-strings, is handled.
      return value is string && (string)value == "UGLYHACK_RaisePropertiesChanged_{6490893A-F058-4F9C-93A6-179A743A27E5}";
    }
  } 
}
