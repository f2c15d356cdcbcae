/*
 * Holds a cam profile as an ordered list of points joined by segments, plus tappet tracks, and
 * turns it into IEC declaration text for the language model. The editing methods (InsertPoint,
 * ModifyPoint, ModifySegment, DeleteObject, CheckDimension, CheckPeriod) rely on segment i
 * spanning points i and i + 1. They clamp points into the master/slave area. GetLanguageModel
 * needs a bound meta object and writes XML whose global interface comes from
 * GetDeclarationSnippet; it also calls GetImplementationSnippet, which first refreshes continuity
 * messages through CheckContinuity. The output shape depends on the compile type in the properties
 * and on the compiler version queried throughout.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CAMObject
{
    [TypeGuid("{FEA841A8-CB28-421c-8D22-C7226C528B66}")]
    [StorageVersion("3.3.0.0")]
    public partial class CAMObject : GenericObject2, ICAMObject3, ILanguageModelProviderBuildPropertiesControl,
        IRefactoringCommandContext
    {
        /// <summary>
        /// Binding to the project's meta object; it is null until MetaObject is set, and
        /// GetLanguageModel refuses to run without it. Its Name is the prefix of every generated
        /// variable and is what the Name property returns.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// Segment manager shared by every CAMObject instance; the first constructor call creates
        /// it, and CAMSegmentManager hands it out.
        /// </summary>
        private static CAMSegmentManager s_csm;

        /// <summary>
        /// Minimum X gap that ModifyPoint keeps between a point and its neighbours. For example,
        /// with a left neighbour at X 100, the edited point's X becomes at least 100.000001.
        /// </summary>
        private static readonly double _cEpsilon = 1e-06;

        /// <summary>
        /// Builds the default cam: master and slave both 0..360, periodic with period 360, four
        /// points at X 0, 120, 240, 360 with equal Y, the two inner ones with V = 360 / 360 = 1,
        /// and three Poly5 segments joining consecutive points.
        /// </summary>
        public CAMObject()
        {
            if (s_csm == null)
            {
                s_csm = new CAMSegmentManager();
            }

            _Dimension = new CAMArea(0, 0, 360, 360);
            _Dimension.dMasterStart = 0;
            _Dimension.dMasterEnd = 360;
            _Dimension.dSlaveStart = 0;
            _Dimension.dSlaveEnd = 360;

            _Periodic = true;
            _Period = 360;

            _Points = new ArrayList();
            _Points.Add(new CAMPoint(0, 0, 0, 0, 0, false, true, true, true, false));
            _Points.Add(new CAMPoint(_Dimension.dMasterEnd / 3, _Dimension.dSlaveEnd / 3,
                _Dimension.dMasterEnd / _Dimension.dSlaveEnd, 0, 0, true, true, true, true, false));
            _Points.Add(new CAMPoint(_Dimension.dMasterEnd * 2 / 3, _Dimension.dSlaveEnd * 2 / 3,
                _Dimension.dMasterEnd / _Dimension.dSlaveEnd, 0, 0, true, true, true, true, false));
            _Points.Add(new CAMPoint(_Dimension.dMasterEnd, _Dimension.dSlaveEnd, 0, 0, 0, false, true, true, true,false));

            _Segments = new ArrayList();
            _Segments.Add(new CAMSegPoly5((CAMPoint)_Points[0], (CAMPoint)_Points[1]));
            _Segments.Add(new CAMSegPoly5((CAMPoint)_Points[1], (CAMPoint)_Points[2]));
            _Segments.Add(new CAMSegPoly5((CAMPoint)_Points[2], (CAMPoint)_Points[3]));

            _TappetTracks = new ArrayList();

            _Properties = new CAMProperty();

            _Name = "Cam";
        }

        /// <summary>
        /// Floored modulo: for positive m the result lands in 0..m instead of taking the sign of x
        /// as the % operator does. For fmod(-30, 360) the truncated factor 0 drops to -1, giving
        /// -30 + 360 = 330; fmod(725, 360) gives 725 - 2 * 360 = 5. A zero modulus returns 0
        /// instead of dividing.
        /// </summary>
        internal static double fmod(double x, double m)
        {
            if (m == 0)
            {
                return 0;
            }

            int factor = (int)Math.Truncate(x / m);
            if (x < 0)
            {
                factor--;
            }
            return x - factor * m;
        }

        #region ICAMObject3 Members

        /// <exception cref="InvalidOperationException">If this object does not belong to a meta object, 
        /// it may not serialize its language model.</exception>
        public string GetLanguageModel()
        {
            if (_metaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            // The parent decides which owner attribute is written: an application parent yields
            // application-id, a PLC logic parent yields plclogic-id, and any other parent or none
            // yields neither.
            Guid applicationId = Guid.Empty;
            Guid plcLogicId = Guid.Empty;
            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle,
                    _metaObject.ParentObjectGuid);
                Debug.Assert(parent != null);
                if (parent.Object is IApplicationObject)
                {
                    applicationId = parent.ObjectGuid;
                }
                else if (parent.Object is IPlcLogicObject)
                {
                    plcLogicId = parent.ObjectGuid;
                }
            }

            // The XML is written into an in-memory StringWriter; the whole document is returned as
            // one string at the end.
            StringWriter intfW = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(intfW);
            xw.WriteStartElement("language-model");

            if (applicationId != Guid.Empty)
            {
                xw.WriteAttributeString("application-id", applicationId.ToString());
            }

            if (plcLogicId != Guid.Empty)
            {
                xw.WriteAttributeString("plclogic-id", plcLogicId.ToString());
            }

            // The same object guid also serves as the id of the global interface element below.
            xw.WriteAttributeString("object-id", XmlConvert.ToString(_metaObject.ObjectGuid));

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            System.Diagnostics.Debug.Assert(project != null);

            // Library projects additionally carry their project id so the model can be tied to the
            // library.
            if (project.Library)
            {
                xw.WriteAttributeString("library-id", project.Id);
            }

            // Global interface:
            xw.WriteStartElement("global-interface");
            xw.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
            // The global interface name depends on the compiler version through GetGVLName.
            xw.WriteAttributeString("name", GetGVLName(_metaObject.Name));

            // Both snippets are built up front. GetImplementationSnippet runs CheckContinuity, so
            // continuity messages are refreshed on every call even when the POU below is not
            // emitted.
            string strInterface = GetDeclarationSnippet();
            string strImplementation = GetImplementationSnippet();

            if (strInterface.Length > 0)
            {
                xw.WriteElementString("interface", strInterface);
            }
            xw.WriteEndElement(); // global-interface

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0)
                && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
            {
                // also write a POU for calling the generated functions
                Guid guidPou = _metaObject.ObjectGuid;
                // The POU id is derived from the object guid by incrementing byte 10. It is
                // therefore the same on every call and differs from the global interface id.
                byte[] bts = guidPou.ToByteArray();
                bts[10]++;  // Another guid
                xw.WriteStartElement("pou");
                xw.WriteAttributeString("id", XmlConvert.ToString(new Guid(bts)));
                xw.WriteAttributeString("name", _metaObject.Name);

                string strPouInterf = string.Format(
@"
    {{attribute 'hide'}}
    {{attribute 'linkalways'}}
    {{attribute 'call_after_global_init_slot':='51000'}}
    {{implicit on}}
    PROGRAM {0}_POU
    VAR
    END_VAR
    ", _metaObject.Name);
                xw.WriteElementString("interface", strPouInterf);
                xw.WriteElementString("body", strImplementation);
                xw.WriteEndElement();  // pou
            }

            // Closes language-model; closing also flushes the writer, so the StringWriter holds
            // the complete document before it is read.
            xw.WriteEndElement();
            xw.Close();

            return intfW.ToString();
        }

        internal static string GetGVLName(string stMetaObjectName)
        {
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                return stMetaObjectName;
            }

            return "GVL_for_" + stMetaObjectName;
        }

        /// <summary>
        /// Appends one SMC_CAMTappet initializer to the tappet array. bLast closes the array
        /// literal, while every other entry ends with a comma. The caller must therefore pass true
        /// for exactly one entry, the final one, or the array text is left open or closed early.
        /// </summary>
        private void AddTappetDeclarationSnippet(System.Text.StringBuilder sb, IConverterToIEC conv,
            int iID, double x, int ctt, int cta, bool bLast)
        {
            sb.Append("\t(x := ");
            sb.Append(conv.GetReal(x, TypeClass.LReal));
            sb.Append(", ctt := "); sb.Append(ctt);
            sb.Append(", iGroupID := "); sb.Append(iID);
            sb.Append(", cta := "); sb.Append(cta);
            if (bLast)
            {
                sb.Append(")];\n"); // It is still TAPPETENTRY
            }
            else
            {
                sb.Append("),\n");
            }
        }

        /// <summary>
        /// Builds the VAR_GLOBAL block: a cam table named after the object with suffix _A, an
        /// optional tappet array with suffix _T, and an MC_CAM_REF named after the object that
        /// points at both through ADR. XYVA writes explicit points, while V5 and V4 sample the
        /// curve at Properties.Points equidistant master positions. MetaObject must be bound, since
        /// every variable name is taken from it.
        /// </summary>
        internal string GetDeclarationSnippet()
        {
            IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(
                true, true, DisplayMode.Decimal);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
            {
                sb.AppendLine(@"
{attribute 'linkalways'}
");
            }
            sb.Append("VAR_GLOBAL\n");

            // Array A
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)
                && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
            {
                sb.Append("{attribute 'init_on_onlchange'}\n");
            }

            IList<ICAMPoint> points = new ListAdaptor<ICAMPoint>(_Points);

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                points = InsertPointsForLineSegments();
            }

            // Properties is cast to ICAMProperty to reach CompileType.
            switch (((ICAMProperty)Properties).CompileType)
            {
                case CAMCompileType.XYVA:
                    SerializeXYVAPoints(_metaObject.Name, points, sb, conv);
                    break;
                case CAMCompileType.V5:

                    sb.Append(_metaObject.Name);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
                    {
                        sb.Append("_A: SMC_CAMTable_LREAL_");
                    }
                    else
                    {
                        sb.Append("_A: SMC_CAMTable_REAL_");
                    }
                    sb.Append(Properties.Points);
                    sb.Append("_1 := (\r\n\t\t");
                    sb.AppendFormat("fEditorMasterMin := {0}, fEditorMasterMax := {1},",
                        conv.GetReal(Dimension.dMasterStart, TypeClass.LReal), conv.GetReal(Dimension.dMasterEnd, TypeClass.LReal));
                    sb.AppendFormat("fTableMasterMin := {0}, fTableMasterMax := {1},\r\n\t\t",
                        conv.GetReal(Dimension.dMasterStart, TypeClass.LReal), conv.GetReal(Dimension.dMasterEnd, TypeClass.LReal));
                    sb.AppendFormat("fEditorSlaveMin := {0}, fEditorSlaveMax := {1},",
                        conv.GetReal(Dimension.dSlaveStart, TypeClass.LReal), conv.GetReal(Dimension.dSlaveEnd, TypeClass.LReal));
                    sb.AppendFormat("fTableSlaveMin := {0}, fTableSlaveMax := {1},\r\n\t\tTable :=[\r\n",
                        conv.GetReal(Dimension.dSlaveStart, TypeClass.LReal), conv.GetReal(Dimension.dSlaveEnd, TypeClass.LReal));

                    // Sample spacing over the master range: 0..360 with 361 samples gives 1.0 per
                    // step. Math.Min keeps the last sample from overshooting dMasterEnd through
                    // rounding. Only slave values are listed; the master positions follow from the
                    // spacing.
                    double dPointDistance = (Dimension.dMasterEnd - Dimension.dMasterStart) / (Properties.Points - 1);
                    for (int iIndex = 0; iIndex < Properties.Points; iIndex++)
                    {
                        sb.Append("\t\t\t");
                        double x = Math.Min(Dimension.dMasterStart + iIndex * dPointDistance, Dimension.dMasterEnd);
                        sb.Append(conv.GetReal(CalcSlaveValue(x), TypeClass.LReal));
                        // The final sample closes both the array and the structure initializer.
                        if (iIndex == (Properties.Points - 1)) sb.Append("]);\n");
                        else sb.Append(",\n");
                    }

                    break;
                case CAMCompileType.V4:
                    // V4 table: same header as V5 but with suffix _2. Each entry is an [x, y] pair
                    // rather than a bare slave value, so the x written is the clamped sample
                    // position.
                    sb.Append(_metaObject.Name);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
                    {
                        sb.Append("_A: SMC_CAMTable_LREAL_");
                    }
                    else
                    {
                        sb.Append("_A: SMC_CAMTable_REAL_");
                    }
                    sb.Append(Properties.Points);
                    sb.Append("_2 := (\r\n\t\t");
                    sb.AppendFormat("fEditorMasterMin := {0}, fEditorMasterMax := {1},",
                        conv.GetReal(Dimension.dMasterStart, TypeClass.LReal), conv.GetReal(Dimension.dMasterEnd, TypeClass.LReal));
                    sb.AppendFormat("fTableMasterMin := {0}, fTableMasterMax := {1},\r\n\t\t",
                        conv.GetReal(Dimension.dMasterStart, TypeClass.LReal), conv.GetReal(Dimension.dMasterEnd, TypeClass.LReal));
                    sb.AppendFormat("fEditorSlaveMin := {0}, fEditorSlaveMax := {1},",
                        conv.GetReal(Dimension.dSlaveStart, TypeClass.LReal), conv.GetReal(Dimension.dSlaveEnd, TypeClass.LReal));
                    sb.AppendFormat("fTableSlaveMin := {0}, fTableSlaveMax := {1},\r\n\t\tTable :=[\r\n",
                        conv.GetReal(Dimension.dSlaveStart, TypeClass.LReal), conv.GetReal(Dimension.dSlaveEnd, TypeClass.LReal));

                    dPointDistance = (Dimension.dMasterEnd - Dimension.dMasterStart) / (Properties.Points - 1);
                    for (int iIndex = 0; iIndex < Properties.Points; iIndex++)
                    {
                        double x = Math.Min(Dimension.dMasterStart + iIndex * dPointDistance, Dimension.dMasterEnd);
                        sb.Append("\t\t\t[");
                        sb.Append(conv.GetReal(x, TypeClass.LReal));
                        sb.Append(", ");
                        sb.Append(conv.GetReal(CalcSlaveValue(x), TypeClass.LReal));
                        if (iIndex == (Properties.Points - 1)) sb.Append("]]);\n");
                        else sb.Append("],\n");
                    }
                    break;
            }

            // Ok, write tappets.
            int n_tappets = 0;
            for (int i = 0; i < _TappetTracks.Count; i++)
            {
                ICAMTappetTrack tt = (ICAMTappetTrack)_TappetTracks[i];
                for (int t = 0; t < tt.NumberOfTappets; t++)
                {
                    ICAMTappet tappet = tt.GetTappet(t);
                    // Normally, two edges... Unless both are the same.
                    if (tappet.NegativePass.ActionType == tappet.PositivePass.ActionType)
                    {
                        if (tappet.NegativePass.ActionType != CAMTappetActionType.NO_ACTION)
                        {
                            n_tappets++;
                        }
                    }
                    else
                    {
                        if (tappet.PositivePass.ActionType != CAMTappetActionType.NO_ACTION)
                        {
                            n_tappets++;
                        }
                        if (tappet.NegativePass.ActionType != CAMTappetActionType.NO_ACTION)
                        {
                            n_tappets++;
                        }
                    }
                }
            }

            // The total is saved because n_tappets is counted down while entries are written. The
            // total goes into nTappets and decides whether pt is written.
            int n_tappetsTotal = n_tappets;
            if (n_tappets > 0)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)
                    && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                {
                    sb.Append("{attribute 'init_on_onlchange'}\n");
                }
                // Array bound is count - 1, so three entries declare ARRAY[0..2].
                sb.Append(_metaObject.Name); sb.Append("_T: ARRAY[0..");
                sb.Append(n_tappets - 1);
                sb.Append("] OF SMC_CAMTappet := [\n");

                // Array T
                for (int i = 0; i < _TappetTracks.Count; i++)
                {
                    ICAMTappetTrack tt = (ICAMTappetTrack)_TappetTracks[i];
                    for (int t = 0; t < tt.NumberOfTappets; t++)
                    {
                        ICAMTappet tappet = tt.GetTappet(t);
                        // Normally, two edges... Unless both are the same.
                        if (tappet.NegativePass.ActionType == tappet.PositivePass.ActionType)
                        {
                            switch (tappet.NegativePass.ActionType)
                            {
                                case CAMTappetActionType.NO_ACTION:
                                    break;
                                case CAMTappetActionType.SWITCH_ON:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 1, 0, (--n_tappets) == 0);
                                    break;
                                case CAMTappetActionType.SWITCH_OFF:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 1, 1, (--n_tappets) == 0);
                                    break;
                                case CAMTappetActionType.SWITCH_VIA_SIGNAL:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 1, 2, (--n_tappets) == 0);
                                    break;
                            }
                        }
                        else
                        {
                            // With differing actions, the negative pass entry is written before
                            // the positive one. A NO_ACTION negative pass matches no case and
                            // writes nothing, as in the count.
                            switch (tappet.NegativePass.ActionType)
                            {
                                case CAMTappetActionType.SWITCH_ON:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 2, 0, (--n_tappets) == 0);
                                    break;
                                case CAMTappetActionType.SWITCH_OFF:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 2, 1, (--n_tappets) == 0);
                                    break;
                                case CAMTappetActionType.SWITCH_VIA_SIGNAL:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 2, 2, (--n_tappets) == 0);
                                    break;
                            }
                            switch (tappet.PositivePass.ActionType)
                            {
                                case CAMTappetActionType.NO_ACTION:
                                    break;
                                case CAMTappetActionType.SWITCH_ON:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 0, 0, (--n_tappets) == 0);
                                    break;
                                case CAMTappetActionType.SWITCH_OFF:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 0, 1, (--n_tappets) == 0);
                                    break;
                                case CAMTappetActionType.SWITCH_VIA_SIGNAL:
                                    AddTappetDeclarationSnippet(sb, conv, tt.ID, tappet.X, 0, 2, (--n_tappets) == 0);
                                    break;
                            }
                        }
                    }
                }
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)
                && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
            {
                sb.Append("{attribute 'init_on_onlchange'}\n");
            }

            // Ok, write the structure itself
            sb.Append(_metaObject.Name); sb.Append(": MC_CAM_REF := (nElements := ");



            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
            {
                switch (((ICAMProperty)Properties).CompileType)
                {
                    case CAMCompileType.XYVA:
                        sb.Append(points.Count); sb.Append(", byType := 3"); 
                        break;
                    case CAMCompileType.V5:
                        sb.Append(Properties.Points); sb.Append(", byType := 1, byVarType := 6");
                        break;
                    case CAMCompileType.V4:
                        sb.Append(Properties.Points); sb.Append(", byType := 2, byVarType := 6");
                        break;

                }
            }
            else
            {
                sb.Append(NumberOfPoints); sb.Append(", byType := 3");
            }
            
            // The master range written here is the same one used for the table headers and the
            // sample positions.
            sb.Append(", xStart := ");
            sb.Append(conv.GetReal(Dimension.dMasterStart, TypeClass.LReal));
            sb.Append(", xEnd := ");
            sb.Append(conv.GetReal(Dimension.dMasterEnd, TypeClass.LReal));
            sb.Append(", nTappets := ");
            sb.Append(n_tappetsTotal);
            sb.Append(", strCAMName := '");
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
            {
                sb.Append(this.Name);
            }
            else
            {
                sb.Append("Cam");
            }
            sb.Append("', pce := ADR(");
            sb.Append(_metaObject.Name);
            sb.Append("_A)");
            // pt is set only when a tappet array was declared, so ADR never names an undeclared _T
            // variable.
            if (n_tappetsTotal > 0)
            {
                sb.Append(", pt := ADR("); sb.Append(_metaObject.Name); sb.Append("_T)");
            }
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
            {
                sb.Append(", xPartofLM := TRUE");
            }
            sb.Append(");\n");
            sb.Append("END_VAR\n");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the XYVA point list by walking the segments in order. Each segment adds its start
        /// and end points, skipping a point identical to the last one added, so shared end points
        /// appear once. A linear segment of nonzero length also adds copies of its ends with the
        /// slope as V and A = 0, unless the original already has A = 0 and V close to the slope.
        /// Example: a line from (0, 0) to (90, 45) whose start has V 0 gives dV = 0.5, so (0, 0,
        /// 0.5, 0) follows the start.
        /// </summary>
        private IList<ICAMPoint> InsertPointsForLineSegments()
        {
            List<ICAMPoint> plist = new List<ICAMPoint>();

            foreach (ICAMSegment seg in _Segments)
            {
                AddPointIfDifferent(plist, seg.StartPoint);

                // if linear => V.StartPoint=V.EndPoint=EndPoint-StartPoint
                if (seg.Type == CAMSegmentType.LINEAR && seg.EndPoint.X != seg.StartPoint.X)
                {
                    // V.StartPoint and V.EndPoint should be equal
                    double dX = seg.EndPoint.X - seg.StartPoint.X;
                    double dV = (seg.EndPoint.Y - seg.StartPoint.Y) / dX;

                    // Don't emit new point if it is identical with existing point, use a relative epsilon
                    if (seg.StartPoint.A != 0 || !CloseRel(seg.StartPoint.V, dV, 1e-07))
                    {
                        plist.Add(new CAMPoint(seg.StartPoint.X, seg.StartPoint.Y, dV, 0, 0));
                    }
                    
                    if (seg.EndPoint.A != 0 || !CloseRel(seg.EndPoint.V, dV, 1e-07))
                    {
                        plist.Add(new CAMPoint(seg.EndPoint.X, seg.EndPoint.Y, dV, 0, 0));
                    }
                }

                AddPointIfDifferent(plist, seg.EndPoint);
            }
            
            return plist;
        }

        /// <summary>
        /// Relative closeness: the allowed difference scales with the larger magnitude. For
        /// example, 0.5 and 0.50000001 differ by 1e-8, below 1e-7 * 0.50000001. Two zeros count as
        /// close, while 0 and any nonzero value never do.
        /// </summary>
        static bool CloseRel(double d1, double d2, double dEps)
        {
            return Math.Abs(d1 - d2) <= dEps * Math.Max(Math.Abs(d1), Math.Abs(d2));
        }

        /// <summary>
        /// Compares only with the last added point, so equal points that are not adjacent are both
        /// kept.
        /// </summary>
        static void AddPointIfDifferent(IList<ICAMPoint> points, ICAMPoint cp)
        {
            if (points.Count == 0 || !PointEq(cp, points[points.Count - 1]))
            {
                points.Add(cp);
            }
        }

        /// <summary>
        /// Exact floating-point comparison of X, Y, V and A; J is not compared.
        /// </summary>
        static bool PointEq(ICAMPoint cp1, ICAMPoint cp2)
        {
            return cp1.X == cp2.X && cp1.Y == cp2.Y && cp1.V == cp2.V && cp1.A == cp2.A;
        }

        /// <summary>
        /// Writes the points as an ARRAY OF SMC_CAMXYVA with bound count - 1, one (dX, dY, dV, dA)
        /// initializer per point. The last initializer closes the literal.
        /// </summary>
        private static void SerializeXYVAPoints(string stObjectName, IList<ICAMPoint> points,
            System.Text.StringBuilder sb, IConverterToIEC conv)
        {
            int count = points.Count;

            sb.Append(stObjectName);
            sb.Append("_A: ARRAY[0..");
            sb.Append(count - 1);
            sb.Append("] OF SMC_CAMXYVA := [\n");

            for (int idx = 0; idx < count; idx++)
            {
                ICAMPoint p = points[idx];
                sb.Append("\t(dX := ");
                sb.Append(conv.GetReal(p.X, TypeClass.LReal));
                sb.Append(", dY := ");
                sb.Append(conv.GetReal(p.Y, TypeClass.LReal));
                sb.Append(", dV := ");
                sb.Append(conv.GetReal(p.V, TypeClass.LReal));
                sb.Append(", dA := ");
                sb.Append(conv.GetReal(p.A, TypeClass.LReal));

                if (idx == count - 1)
                {
                    sb.Append(")];\n");
                }
                else
                {
                    sb.Append("),\n");
                }
            }
        }

        private string GetImplementationSnippet()
        {
            CheckContinuity();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
            {
                sb.AppendFormat(@"
{{IF defined(pou:SMC_CAM_OBJECTMANAGER)}}
g_CAMManager.Register(ADR({0}));
{{END_IF}}
",
                    _metaObject.Name);
            }
            return sb.ToString();
        }

        #endregion

        #region IMetaObjectStub Members

        /// <summary>
        /// Returns 1 when any child objects are given, -1 when the parent is not accepted, and 0
        /// otherwise. Children are checked first, so a bad parent with children still yields 1.
        /// </summary>
        public int CheckRelationships(IObject parent, IObject[] childObjects)
        {
            if (childObjects.Length != 0)
            {
                return 1;
            }

            if (!AcceptsParentObject(parent))
            {
                return -1;
            }

            return 0;
        }

        public bool CanRename
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Parent and top-level acceptance are delegated to Common; children are never accepted.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return Common.AcceptsTopLevel(nProjectHandle);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        public static Guid NamespaceGuid
        {
            get
            {
                return GUID_POUNAMESPACE;
            }
        }

        /// <summary>
        /// Instance access to the static namespace guid; every cam reports the same value.
        /// </summary>
        public Guid Namespace
        {
            get
            {
                return NamespaceGuid;
            }
        }

        /// <summary>
        /// Both checks must pass, so a valid identifier containing non-ASCII characters is
        /// rejected.
        /// </summary>
        public bool CheckName(string stName)
        {
            // We must enforce an identifier name
            return Common.CheckIdentifier(stName) && Common.IsASCII(stName);
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return null;
            }
        }

        public String GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            long lLine; short sColumn;
            PositionHelper.SplitPosition(nPosition, out lLine, out sColumn);
            return null;
        }

        public void HandleRenamed()
        {
        }

        #endregion

        #region IObjectBinding

        public IMetaObject MetaObject
        {
            get
            {
                return _metaObject;
            }
            set
            {
                _metaObject = value;
            }
        }

        #endregion IObjectBinding

        #region IUniqueIdGeneratorOwner Members

        /// <summary>
        /// Exposes DefaultUniqueIdGenerator through explicit interface methods, each forwarding to
        /// the base class, so its members are reached through IUniqueIdGenerator.
        /// </summary>
        class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator 
        {
            public LocalUniqueIdGenerator()
                : base()
            { }

            void IUniqueIdGenerator.Reset()
            {
                base.Reset();
            }

            long IUniqueIdGenerator.GetNext(bool a)
            {
                return base.GetNext(a);
            }

            void IUniqueIdGenerator.Use(long a)
            {
                base.Use(a);
            }

            bool IUniqueIdGenerator.IsUsed(long a)
            {
                return base.IsUsed(a);
            }

            void IUniqueIdGenerator.RestoreFromString(string a)
            {
                base.RestoreFromString(a);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }

        }
        /// <summary>
        /// Each cam owns its own generator instance, created with the object.
        /// </summary>
        private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return _idGen;
            }
        }
        #endregion

        #region ICAMObject2 Members

        /// <summary>
        /// Returns a snapshot for later use with SetCAMDataContent. The snapshot holds clones of
        /// each point, segment and tappet track, and of the name and area. _Properties is passed
        /// without cloning here; SetCAMDataContent clones it on the way back.
        /// </summary>
        public ICAMDataContent GetCAMDataContent()
        {
            ArrayList pts = new ArrayList(_Points.Count);
            foreach (ICloneable icable in _Points)
            {
                pts.Add(icable.Clone());
            }
            ArrayList segs = new ArrayList(_Segments.Count);
            foreach (ICloneable icable in _Segments)
            {
                segs.Add(icable.Clone());
            }
            ArrayList tappetTracks = new ArrayList(_TappetTracks.Count);
            foreach (ICloneable icable in _TappetTracks)
            {
                tappetTracks.Add(icable.Clone());
            }
            
            return (ICAMDataContent)new CAMDataContent(
                (string)_Name.Clone(),
                (CAMArea)_Dimension.Clone(),
                _Periodic,
                _Period,
                pts,
                segs,
                _ContinuityRequirements,
                tappetTracks,
                _Properties);
        }

        /// <summary>
        /// Restores state from a snapshot, which must be a CAMDataContent or the casts throw
        /// InvalidCastException. The lists are copied with ArrayList.Clone, which is shallow: the
        /// element objects stay shared with the snapshot, so edits to them show up on both sides.
        /// </summary>
        public void SetCAMDataContent(ICAMDataContent cdc)
        {
            _Name = (string)((CAMDataContent)cdc)._Name.Clone();
            _Dimension = (CAMArea)((CAMDataContent)cdc)._Dimension.Clone();
            _Periodic = ((CAMDataContent)cdc)._Periodic;
            _Period = ((CAMDataContent)cdc)._Period;
            _Points = (ArrayList)((CAMDataContent)cdc)._Points.Clone();
            _Segments = (ArrayList)((CAMDataContent)cdc)._Segments.Clone();
            _ContinuityRequirements = ((CAMDataContent)cdc)._ContinuityRequirements;
            _TappetTracks = (ArrayList)((CAMDataContent)cdc)._TappetTracks.Clone();
            _Properties = (CAMProperty)((CAMDataContent)cdc)._Properties.Clone();
        }

        /// <summary>
        /// Name reads the meta object name, so it needs a bound MetaObject. Assignments are
        /// ignored, and _Name only travels through snapshots and storage.
        /// </summary>
        public string Name
        {
            get
            {
                return _metaObject.Name;
            }
            set
            {
            }
        }

        /// <summary>
        /// The setter casts to CAMArea, so other ICAMArea implementations throw. Existing points
        /// are not adjusted until CheckDimension runs.
        /// </summary>
        public ICAMArea Dimension
        {
            get
            {
                return _Dimension;
            }
            set
            {
                _Dimension = (CAMArea)value;
            }
        }

        /// <summary>
        /// Changing Period or Periodic leaves the points as they are; CheckPeriod and ModifyPoint
        /// apply them.
        /// </summary>
        public double Period
        {
            get
            {
                return _Period;
            }
            set
            {
                _Period = value;
            }
        }

        public bool Periodic
        {
            get
            {
                return _Periodic;
            }
            set
            {
                _Periodic = value;
            }
        }

        public ICAMProperty2 Properties
        {
            get
            {
                return _Properties;
            }
        }

        /// <summary>
        /// Evaluates the first segment whose IsInside accepts x; an x outside every segment yields
        /// 0. CalcVelValue, CalcAccValue and CalcJerkValue follow the same pattern for V, A and J.
        /// </summary>
        public double CalcSlaveValue(double x)
        {
            ICAMSegment seg = GetSegmentWithPoint(x);
            double dy = 0;
            if (seg != null) dy = seg.GetY(x);
            return dy;
        }

        public double CalcVelValue(double x)
        {
            ICAMSegment seg = GetSegmentWithPoint(x);
            double dv = 0;
            if (seg != null) dv = seg.GetV(x);
            return dv;
        }

        public double CalcAccValue(double x)
        {
            ICAMSegment seg = GetSegmentWithPoint(x);
            double da = 0;
            if (seg != null) da = seg.GetA(x);
            return da;
        }

        public double CalcJerkValue(double x)
        {
            ICAMSegment seg = GetSegmentWithPoint(x);
            double dj = 0;
            if (seg != null) dj = seg.GetJ(x);
            return dj;
        }

        /// <summary>
        /// Relies on points sorted by ascending X: cpLeft becomes the last point with X &lt;= x,
        /// and cpRight the first with X &gt; x. With points at 0, 120, 240, 360, x = 120 gives left
        /// 120 and right 240, while x = 400 gives left 360 and no right.
        /// </summary>
        private void GetLeftRightPoint(double x, out ICAMPoint cpLeft, out ICAMPoint cpRight)
        {
            cpLeft = null;
            cpRight = null;
            foreach (ICAMPoint cp in _Points)
            {
                if (cp.X > x)
                {
                    cpRight = cp;
                    break;
                }
                else
                {
                    cpLeft = cp;
                }
            }
        }

        /// <summary>
        /// Inserts a new point after its left neighbour and replaces the segment starting there
        /// with two Poly5 segments through the new point, whatever type the old segment had.
        /// Returns false when X lies before the first point or at or after the last, since a
        /// neighbour is then missing. Example: inserting at X 60 in the default cam splits segment
        /// 0..120 into 0..60 and 60..120.
        /// </summary>
        public bool InsertPoint(double X, double Y, double V, double A, double J)
        {
            CAMPoint cp = new CAMPoint(X, Y, V, A, J, true, true, true, true, false);
            ICAMPoint cpLeft;
            ICAMPoint cpRight;
            GetLeftRightPoint(X, out cpLeft, out cpRight);
            if (cpLeft == null || cpRight == null) return false;
            int index = _Points.IndexOf(cpLeft);
            _Points.Insert(index + 1, cp);
            foreach (ICAMSegment cs in _Segments)
            {
                if (cs.StartPoint.Equals(cpLeft))
                {
                    index = _Segments.IndexOf(cs);
                    _Segments.Remove(cs);
                    CAMSegPoly5 seg1 = new CAMSegPoly5(cpLeft, cp);
                    CAMSegPoly5 seg2 = new CAMSegPoly5(cp, cpRight);
                    _Segments.Insert(index, seg1);
                    _Segments.Insert(index + 1, seg2);
                    // Returning right after editing _Segments ends the foreach; its ArrayList
                    // enumerator would throw on the next step over the changed list.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Brings points and tappets into the master/slave area and reports whether anything
        /// changed. Points beyond the master bounds are removed with their segments, the end points
        /// move onto the bounds, and Y values are clamped into the slave range. Fewer than two
        /// points are rebuilt as one Poly5 segment. Example: master shrinks to 0..180 with points
        /// at 0, 120, 240, 360; the point at 240 is removed, the last point moves to 180, and its
        /// segment is refitted from 120.
        /// </summary>
        public bool CheckDimension()
        {
            bool isChanged = false;
            if (GetPoint(0).X != Dimension.dMasterStart)
            {
                while (NumberOfPoints > 1 && GetPoint(1).X < Dimension.dMasterStart)
                {
                    _Points.RemoveAt(1);
                    if (NumberOfSegments > 1) _Segments.RemoveAt(1);
                    isChanged = true;
                }
                if (NumberOfPoints > 1)
                {
                    GetPoint(0).X = Dimension.dMasterStart;
                    GetSegment(0).SetPoints(GetPoint(0), GetPoint(1));
                }
            }
            if ((this.GetPoint(this.NumberOfPoints - 1)).X != this.Dimension.dMasterEnd)
            {
                while (NumberOfPoints > 1 && GetPoint(NumberOfPoints - 2).X > Dimension.dMasterEnd)
                {
                    _Points.RemoveAt(NumberOfPoints - 2);
                    _Segments.RemoveAt(NumberOfPoints - 2);
                    isChanged = true;
                }
                if (NumberOfPoints > 1)
                {
                    GetPoint(NumberOfPoints - 1).X = Dimension.dMasterEnd;
                    GetSegment(NumberOfSegments - 1).SetPoints(GetPoint(NumberOfPoints - 2), GetPoint(NumberOfPoints - 1));
                }
            }
            for (int i = 0; i < this.NumberOfPoints; i++)
            {
                // Clamping a Y refits both segments meeting at that point; the index guards skip
                // the missing neighbour at either end.
                if (this.GetPoint(i).Y > this.Dimension.dSlaveEnd || this.GetPoint(i).Y < this.Dimension.dSlaveStart)
                {
                    this.GetPoint(i).Y = Math.Min(Math.Max(this.Dimension.dSlaveStart, this.GetPoint(i).Y), this.Dimension.dSlaveEnd);
                    if (i > 0) this.GetSegment(i - 1).SetPoints(this.GetPoint(i - 1), this.GetPoint(i));
                    if (i < this.NumberOfPoints - 1) this.GetSegment(i).SetPoints(this.GetPoint(i), this.GetPoint(i + 1));
                    isChanged = true;
                }
            }
            if (NumberOfPoints < 2)
            {
                while (NumberOfPoints > 0)
                {
                    _Points.RemoveAt(0);
                    _Segments.RemoveAt(0);
                    isChanged = true;
                }
                // The rebuilt cam runs from the lower-left to the upper-right corner of the area.
                _Points.Insert(0, new CAMPoint(Dimension.dMasterStart, Dimension.dSlaveStart, 0, 0, 0));
                _Points.Insert(1, new CAMPoint(Dimension.dMasterEnd, Dimension.dSlaveEnd, 0, 0, 0));
                _Segments.Insert(0, new CAMSegPoly5(GetPoint(0), GetPoint(1)));
            }

            // Also check dimensions of tappets
            for (int i = 0; i < this.NumberOfTappetTracks; i++)
            {
                ICAMTappetTrack tt = this.GetTappetTrack(i);
                for (int j = 0; j < tt.NumberOfTappets; j++)
                {
                    ICAMTappet tappet = tt.GetTappet(j);
                    if (tappet.X < Dimension.dMasterStart || tappet.X > Dimension.dMasterEnd)
                    {
                        tt.DeleteTappet(j);
                        isChanged = true;
                    }
                }
                // If this tappettrack is empty, delete it.
                if (tt.NumberOfTappets == 0)
                {
                    this.DeleteTappetTrack(tt.ID);
                }
            }

            return isChanged;
        }

        /// <summary>
        /// For a periodic cam, moves the last point's Y so the total slave travel is a whole number
        /// of periods, then refits the last segment. Example: first Y 0, last Y 350, period 360;
        /// 350 / 360 rounds to 1, so the last Y becomes 360. The comparison is exact, so any
        /// mismatch triggers the change.
        /// </summary>
        public bool CheckPeriod()
        {
            bool isChanged = false;
            if (Periodic && this.Period != 0)
            {
                double length = GetPoint(NumberOfPoints - 1).Y - GetPoint(0).Y;
                double factor = Math.Round(length / Period);
                if (factor * Period != length)
                {
                    GetPoint(NumberOfPoints - 1).Y = (GetPoint(0).Y + factor * Period);
                    GetSegment(NumberOfSegments - 1).SetPoints(GetPoint(NumberOfPoints - 2), GetPoint(NumberOfPoints - 1));
                    isChanged = true;
                }
            }
            return isChanged;
        }
        #endregion

        #region		ICAMObject3 Members

        /// <summary>
        /// Uses Equals, so the result depends on how the point type defines equality; returns -1
        /// when no point matches.
        /// </summary>
        public int GetIndexOfPoint(ICAMPoint cp)
        {
            for (int i = 0; i < this._Points.Count; i++)
            {
                if (_Points[i].Equals(cp))
                {
                    return i;
                }
            }
            return -1;
        }

        public int NumberOfPoints
        {
            get
            {
                if (_Points != null)
                {
                    return _Points.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// A match requires the same segment Type as well as Equals.
        /// </summary>
        public int GetIndexOfSegment(ICAMSegment cs)
        {
            for (int i = 0; i < this._Segments.Count; i++)
            {
                if (((ICAMSegment)_Segments[i]).Type == cs.Type && _Segments[i].Equals(cs))
                {
                    return i;
                }
            }
            return -1;
        }

        public int NumberOfSegments
        {
            get
            {
                if (_Segments != null)
                {
                    return _Segments.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Returns the first segment in list order whose IsInside accepts x, so at a shared
        /// boundary the earlier segment wins if both accept it. Returns null when none does.
        /// </summary>
        public ICAMSegment GetSegmentWithPoint(double x)
        {
            ICAMSegment cs = null;
            foreach (ICAMSegment sog in _Segments)
            {
                if (sog.IsInside(x))
                {
                    cs = sog;
                    break;
                }
            }
            return cs;
        }

        /// <summary>
        /// Out-of-range indices yield null rather than an exception; GetPoint behaves the same way.
        /// </summary>
        public ICAMSegment GetSegment(int n)
        {
            if (n < 0 || n >= this._Segments.Count)
            {
                return null;
            }

            return (ICAMSegment)_Segments[n];
        }

        public ICAMPoint GetPoint(int n)
        {
            if (n < 0 || n >= this._Points.Count)
            {
                return null;
            }

            return (ICAMPoint)_Points[n];
        }

        /// <summary>
        /// Picks the nearer of the two neighbouring points, with a tie going to the left point. For
        /// example, points at 0 and 120 with x = 60 return the point at 0.
        /// </summary>
        public ICAMPoint GetClosestPoint(double x)
        {
            ICAMPoint cpLeft, cpRight;
            GetLeftRightPoint(x, out cpLeft, out cpRight);
            if (cpLeft == null && cpRight == null) return null;
            if (cpLeft == null) return cpRight;
            if (cpRight == null) return cpLeft;
            if (Math.Abs(cpLeft.X - x) > Math.Abs(cpRight.X - x)) return cpRight;
            return cpLeft;
        }

        /// <summary>
        /// Stores point at index n after constraining it, then refits the segments around it; for a
        /// periodic cam it mirrors the change onto the opposite end point. X stays at least
        /// _cEpsilon inside both neighbours and is pinned to dMasterStart or dMasterEnd at the
        /// ends; Y is clamped into the slave range. The passed object itself is modified and
        /// stored. Returns false only for an index out of range.
        /// </summary>
        public bool ModifyPoint(int n, ICAMPoint point)
        {
            if (n < 0 || n >= NumberOfPoints)
            {
                return false;
            }

            if (n > 0)
            {
                point.X = Math.Max(point.X, ((ICAMPoint)_Points[n - 1]).X + _cEpsilon);
            }
            else
            {
                //  n == 0;
                point.X = this._Dimension.dMasterStart;
            }

            if (n < NumberOfPoints - 1)
            {
                point.X = Math.Min(point.X, ((ICAMPoint)_Points[n + 1]).X - _cEpsilon);
            }
            else
            {
                point.X = this._Dimension.dMasterEnd;
            }

            point.Y = Math.Min(Math.Max(point.Y, this._Dimension.dSlaveStart), this._Dimension.dSlaveEnd);

            ICAMPoint cpClone = (ICAMPoint)(((ICloneable)_Points[n]).Clone());
            _Points[n] = point;

            int j = 0;
            bool ret = true;
            // At most two passes run. ret is set from the right segment's SetPoints result, and a
            // second pass happens only when that call returned false.
            while (j++ < 2 && ret != false)
            {
                // Switch left segment
                ret = false;
                if (n != 0)
                {
                    ((ICAMSegment)_Segments[n - 1]).SetPoints((ICAMPoint)(_Points[(n - 1)]), (ICAMPoint)(_Points[n]));
                }
                else if (_Periodic)
                {
                    // Editing the first point of a periodic cam sets the last point to the new Y
                    // plus the whole number of periods nearest its old offset, and copies V, A and
                    // J. Example: new first Y 0, last Y 358, period 360; round(358 / 360) = 1
                    // gives 360. A result outside the slave range falls back to the first point's
                    // Y.
                    double dFactor = ((ICAMPoint)(_Points[NumberOfPoints - 1])).Y - point.Y;
                    int iFactor = (int)Math.Round(dFactor / Period);
                    double newval = point.Y + iFactor * Period;
                    ((ICAMPoint)(_Points[NumberOfPoints - 1])).Y = (this.Dimension.dSlaveStart <= newval) && (newval <= this.Dimension.dSlaveEnd) ? newval : point.Y;
                    ((ICAMPoint)(_Points[NumberOfPoints - 1])).V = point.V;
                    ((ICAMPoint)(_Points[NumberOfPoints - 1])).A = point.A;
                    ((ICAMPoint)(_Points[NumberOfPoints - 1])).J = point.J;
                    ((ICAMSegment)_Segments[NumberOfSegments - 1]).SetPoints((ICAMPoint)(_Points[(NumberOfPoints - 2)]),
                        (ICAMPoint)(_Points[(NumberOfPoints - 1)]));
                }

                // Switch right segment
                if (n != NumberOfPoints - 1)
                {
                    ret = !((ICAMSegment)_Segments[n]).SetPoints((ICAMPoint)(_Points[n]), (ICAMPoint)(_Points[n + 1]));
                }
                else if (_Periodic)
                {
                    // Mirror case: editing the last point carries its Y, shifted by whole periods,
                    // and its V, A and J to the first point, then refits the first segment.
                    double dFactor = ((ICAMPoint)(_Points[0])).Y - point.Y;
                    int iFactor = (int)Math.Round(dFactor / Period);
                    double newval = point.Y + iFactor * Period;
                    ((ICAMPoint)(_Points[0])).Y = (this.Dimension.dSlaveStart <= newval) && (newval <= this.Dimension.dSlaveEnd) ? newval : point.Y;
                    ((ICAMPoint)(_Points[0])).V = point.V;
                    ((ICAMPoint)(_Points[0])).A = point.A;
                    ((ICAMPoint)(_Points[0])).J = point.J;
                    ((ICAMSegment)_Segments[0]).SetPoints((ICAMPoint)(_Points[0]), (ICAMPoint)(_Points[1]));
                }
            }
            // Segments one step further out are refitted too, so they start or end on the current
            // neighbour points. For n = 1 or n = count - 2 on a periodic cam, the wrap-around end
            // point instead takes V, A and J from the opposite end.
            if (n > 1)
            {
                ((ICAMSegment)_Segments[n - 2]).SetPoints((ICAMPoint)(_Points[(n - 2)]), (ICAMPoint)(_Points[(n - 1)]));
            }
            else if (n == 1 && _Periodic)
            {
                cpClone = (ICAMPoint)(((ICloneable)_Points[n - 1]).Clone());
                ((ICAMPoint)(_Points[NumberOfPoints - 1])).Y += ((ICAMPoint)(_Points[0])).Y - cpClone.Y;
                ((ICAMPoint)(_Points[NumberOfPoints - 1])).V = ((ICAMPoint)(_Points[0])).V;
                ((ICAMPoint)(_Points[NumberOfPoints - 1])).A = ((ICAMPoint)(_Points[0])).A;
                ((ICAMPoint)(_Points[NumberOfPoints - 1])).J = ((ICAMPoint)(_Points[0])).J;
                ((ICAMSegment)_Segments[NumberOfSegments - 1]).SetPoints((ICAMPoint)(_Points[(NumberOfPoints - 2)]),
                    (ICAMPoint)(_Points[(NumberOfPoints - 1)]));
            }
            if (n < NumberOfPoints - 2)
            {
                ret = !((ICAMSegment)_Segments[n + 1]).SetPoints((ICAMPoint)(_Points[(n + 1)]), (ICAMPoint)(_Points[(n + 2)]));
            }
            else if (n == NumberOfPoints - 2 && _Periodic)
            {
                cpClone = (ICAMPoint)(((ICloneable)_Points[n + 1]).Clone());
                ((ICAMPoint)(_Points[0])).Y += ((ICAMPoint)(_Points[NumberOfPoints - 1])).Y - cpClone.Y;
                ((ICAMPoint)(_Points[0])).V = ((ICAMPoint)(_Points[NumberOfPoints - 1])).V;
                ((ICAMPoint)(_Points[0])).A = ((ICAMPoint)(_Points[NumberOfPoints - 1])).A;
                ((ICAMPoint)(_Points[0])).J = ((ICAMPoint)(_Points[NumberOfPoints - 1])).J;
                ((ICAMSegment)_Segments[0]).SetPoints((ICAMPoint)(_Points[0]), (ICAMPoint)(_Points[1]));
            }

            return true;
        }

        /// <summary>
        /// Resolves pOrig by equality; if it is not found, the index -1 makes ModifyPoint return
        /// false.
        /// </summary>
        public bool ModifyPoint(ICAMPoint pOrig, ICAMPoint pNew)
        {
            return ModifyPoint(GetIndexOfPoint(pOrig), pNew);
        }

        /// <summary>
        /// Replaces segment n and recomputes the editability of its two end points. A point's Y, V,
        /// A or J stays editable only if neither the new segment nor the other segment meeting
        /// there determines it. ModifyPoint then runs on both end points so clamping and neighbour
        /// refits apply. Point n + 1 must exist, which holds while there is one more point than
        /// segments.
        /// </summary>
        public bool ModifySegment(int n, ICAMSegment segment)
        {
            if (n < 0 || n >= _Segments.Count)
            {
                return false;
            }

            ICAMSegment2 newSegment = segment as ICAMSegment2;
            ICAMSegment2 pSegBefore = null;
            ICAMSegment2 pSegAfter = null;

            if (_Points[n] is ICAMPoint2 && newSegment != null)
            {
                ICAMPoint2 pOld = (ICAMPoint2)_Points[n];
                bool pointDeterminedY = newSegment.DeterminesY;
                bool pointDeterminedV = newSegment.DeterminesV;
                bool pointDeterminedA = newSegment.DeterminesA;
                bool pointDeterminedJ = newSegment.DeterminesJ;
                // Only segments implementing ICAMSegment2 report which quantities they determine;
                // other neighbours add no restriction.
                if (n > 0 && _Segments[n - 1] is ICAMSegment2)
                {
                    pSegBefore = (ICAMSegment2)_Segments[n - 1];
                    pointDeterminedY = pointDeterminedY || pSegBefore.DeterminesY;
                    pointDeterminedV = pointDeterminedV || pSegBefore.DeterminesV;
                    pointDeterminedA = pointDeterminedA || pSegBefore.DeterminesA;
                    pointDeterminedJ = pointDeterminedJ || pSegBefore.DeterminesJ;
                }
                pOld.IsYEditable = !pointDeterminedY;
                pOld.IsVEditable = !pointDeterminedV;
                pOld.IsAEditable = !pointDeterminedA;
                pOld.IsJEditable = !pointDeterminedJ;

                if (!((ICAMPoint)_Points[n]).Equals(pOld))
                {
                    (segment).SetPoints(pOld, segment.EndPoint);
                    if (pSegBefore != null)
                    {
                        pSegBefore.SetPoints(pSegBefore.StartPoint, (ICAMPoint)pOld);
                    }
                }
            }

            if (_Points[(n + 1)] is ICAMPoint2 && newSegment != null)
            {
                ICAMPoint2 pOld = (ICAMPoint2)_Points[(n + 1)];
                bool pointDeterminedY = newSegment.DeterminesY;
                bool pointDeterminedV = newSegment.DeterminesV;
                bool pointDeterminedA = newSegment.DeterminesA;
                bool pointDeterminedJ = newSegment.DeterminesJ;
                if (n < _Segments.Count - 1 && _Segments[n + 1] is ICAMSegment2)
                {
                    pSegAfter = (ICAMSegment2)_Segments[n + 1];
                    pointDeterminedY = pointDeterminedY || pSegAfter.DeterminesY;
                    pointDeterminedV = pointDeterminedV || pSegAfter.DeterminesV;
                    pointDeterminedA = pointDeterminedA || pSegAfter.DeterminesA;
                    pointDeterminedJ = pointDeterminedJ || pSegAfter.DeterminesJ;
                }
                pOld.IsYEditable = !pointDeterminedY;
                pOld.IsVEditable = !pointDeterminedV;
                pOld.IsAEditable = !pointDeterminedA;
                pOld.IsJEditable = !pointDeterminedJ;

                if (!((ICAMPoint)_Points[(n + 1)]).Equals(pOld))
                {
                    (segment).SetPoints(segment.StartPoint, pOld);
                    if (pSegAfter != null)
                    {
                        pSegAfter.SetPoints((ICAMPoint)pOld, pSegAfter.EndPoint);
                    }
                }
            }

            // Removing and then inserting at the same index keeps every other segment at its
            // position.
            _Segments.RemoveAt(n);
            _Segments.Insert(n, segment);

            // Running ModifyPoint on both ends refits the neighbouring segments to the new one and
            // re-applies the periodic mirroring.
            ModifyPoint(n, (ICAMPoint)_Points[n]);
            ModifyPoint((n + 1), (ICAMPoint)_Points[n + 1]);
            return true;
        }

        #endregion

        #region ICAMObject3 Members

        public ICAMSegmentManager CAMSegmentManager
        {
            get { return s_csm; }
        }

        #endregion		ICAMObject3 Members

        #region ICAMObject3 Members
        /// <summary>
        /// Tests bit iOrder of the mask: 0 position, 1 velocity, 2 acceleration, 3 jerk, as checked
        /// by CheckContinuity.
        /// </summary>
        public bool GetContinuityRequirement(int iOrder)
        {
            return (_ContinuityRequirements & (1 << iOrder)) != 0;
        }

        /// <summary>
        /// Sets or clears one bit. For example, SetContinuityRequirement(3, true) turns the default
        /// 7 into 15, so jerk is checked too.
        /// </summary>
        public void SetContinuityRequirement(int iOrder, bool value)
        {
            uint u = 0x000000001;
            u <<= iOrder;
            if (value)
            {
                _ContinuityRequirements |= u;
            }
            else
            {
                _ContinuityRequirements &= ~u;
            }
        }

        /// <summary>
        /// Deletes a point, tappet or tappet track, returning false for null or anything else. An
        /// inner point is removed with its two segments, which are replaced by one Poly5 segment
        /// joining its neighbours; the first and last points are refused. A tappet is removed from
        /// its track, and a track left empty is removed through the tappet-track branch.
        /// </summary>
        public bool DeleteObject(object o)
        {
            if (o == null) return false;
            if (o is ICAMPoint)
            {
                ICAMPoint cp = (ICAMPoint)o;
                int index = GetIndexOfPoint(cp);
                if (index == 0 || index == NumberOfPoints - 1) return false;
                // The joining segment is built before removal, while index - 1 and index + 1 still
                // address the neighbours.
                ICAMSegment seg = new CAMSegPoly5((ICAMPoint)_Points[index - 1], (ICAMPoint)_Points[index + 1]);
                _Points.RemoveAt(index);
                _Segments.RemoveAt(index);
                _Segments.RemoveAt(index - 1);
                _Segments.Insert(index - 1, seg);
                return true;
            }
            if (o is ICAMTappet)
            {
                ICAMTappet cs = (ICAMTappet)o;
                foreach (ICAMTappetTrack track in _TappetTracks)
                {
                    if (track.GetIndexOfTappet(cs) != -1)
                    {
                        track.DeleteTappet(cs);
                        if (track.NumberOfTappets == 0)
                        {
                            this.DeleteObject(track);
                        }
                        // Returning at once ends the foreach before the modified track list is
                        // enumerated again.
                        return true;
                    }
                }
                return false;
            }
            if (o is ICAMTappetTrack)
            {
                _TappetTracks.Remove(o);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each extreme starts from ±1e10, so any segment value replaces it; with no segments the
        /// start value itself is returned. Every segment must implement ICAMSegment2 or the foreach
        /// cast throws. MaxVelocity and the acceleration and jerk variants work the same way.
        /// </summary>
        public double MinVelocity
        {
            get
            {
                double result = 10000000000.0;
                foreach (ICAMSegment2 segment in _Segments)
                {
                    result = Math.Min(result, segment.MinV);
                }
                return result;
            }
        }

        public double MaxVelocity
        {
            get
            {
                double result = -10000000000.0;
                foreach (ICAMSegment2 segment in _Segments)
                {
                    result = Math.Max(result, segment.MaxV);
                }
                return result;
            }
        }

        public double MinAcceleration
        {
            get
            {
                double result = 10000000000.0;
                foreach (ICAMSegment2 segment in _Segments)
                {
                    result = Math.Min(result, segment.MinA);
                }
                return result;
            }
        }

        public double MaxAcceleration
        {
            get
            {
                double result = -10000000000.0;
                foreach (ICAMSegment2 segment in _Segments)
                {
                    result = Math.Max(result, segment.MaxA);
                }
                return result;
            }
        }

        public double MinJerk
        {
            get
            {
                double result = 10000000000.0;
                foreach (ICAMSegment2 segment in _Segments)
                {
                    result = Math.Min(result, segment.MinJ);
                }
                return result;
            }
        }

        public double MaxJerk
        {
            get
            {
                double result = -10000000000.0;
                foreach (ICAMSegment2 segment in _Segments)
                {
                    result = Math.Max(result, segment.MaxJ);
                }
                return result;
            }
        }

        /// <summary>
        ///  Tappet Tracks
        /// </summary>
        public int NumberOfTappetTracks
        {
            get
            {
                return _TappetTracks.Count;
            }
        }

        /// <summary>
        /// Out-of-range indices yield null.
        /// </summary>
        public ICAMTappetTrack GetTappetTrack(int n)
        {
            if (n < 0 || n > NumberOfTappetTracks - 1)
                return null;
            else return (ICAMTappetTrack)_TappetTracks[n];
        }

        public ICAMTappetTrack GetTappetTrackByID(int iID)
        {
            foreach (ICAMTappetTrack track in _TappetTracks)
            {
                if (track.ID == iID)
                {
                    return track;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the first track with this ID and returns at once, so the foreach does not
        /// continue over the changed list.
        /// </summary>
        public bool DeleteTappetTrack(int iID)
        {
            foreach (ICAMTappetTrack track in _TappetTracks)
            {
                if (track.ID == iID)
                {
                    _TappetTracks.Remove(track);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends a tappet track 
        /// </summary>
        /// <param name="iID">ID of the new tappet track</param>
        /// <returns>false if a tappet track with this ID already exists</returns>
        public bool AppendTappetTrack(int iID)
        {
            // Keeps IDs unique: a duplicate ID is rejected rather than added.
            ICAMTappetTrack tt = GetTappetTrackByID(iID);
            if (tt != null) return false;
            _TappetTracks.Add(new CAMTappetTrack(iID));
            return true;
        }


        #endregion

        #region ILanguageModelProviderBuildPropertiesControl Members

        /// <summary>
        /// These values are constants: the properties dialog is shown and exclusion from build can
        /// be set, while external, system call, link-always and compiler-define settings stay
        /// disabled.
        /// </summary>
        public bool ShowPropertiesDialog
        {
            get { return true; }
        }

        public bool ExcludeFromBuildEnabled
        {
            get { return true; }
        }

        public bool ExternalEnabled
        {
            get { return false; }
        }

        public bool EnableSystemCallEnabled
        {
            get { return false; }
        }

        public bool LinkAlwaysEnabled
        {
            get { return false; }
        }

        public bool CompilerDefinesEnabled
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Clears earlier cam messages, then checks every point where two segments meet. For each
        /// order enabled in _ContinuityRequirements, it compares the left segment's value at its
        /// end with the right segment's value at its start and posts an error when they differ by
        /// more than 1e-6. A non-periodic cam skips the first point; a periodic one checks it
        /// against the last segment. The last point is never checked on its own.
        /// </summary>
        private void CheckContinuity()
        {
            //  Clear messages
            APEnvironment.MessageStorage.ClearMessages(CAMMessageCategory.Instance);
            int iStart = Periodic ? 0 : 1;
            for (int i = iStart; i < NumberOfPoints - 1; i++)
            {
                ICAMPoint pt = GetPoint(i);
                ICAMSegment segleft;
                // For the periodic seam, the left neighbour of point 0 is the last segment;
                // otherwise it is segment i - 1.
                if (i == 0 && Periodic) segleft = GetSegment(NumberOfSegments - 1);
                else segleft = GetSegment(i - 1);
                ICAMSegment segright = GetSegment(i);
                if ((_ContinuityRequirements & 0x00000001) > 0)
                {
                    double dy = segleft.GetY(segleft.EndPoint.X) - segright.GetY(segright.StartPoint.X);
                    if (i == 0 && Periodic)
                    {
                        // At the periodic seam the Y jump is reduced modulo the period and folded
                        // to the nearer side. A last segment ending at 360 and a first starting at
                        // 0 with period 360 give fmod 0, and a jump of 359.9999995 folds to
                        // 0.0000005, within tolerance.
                        dy = fmod(dy, _Period);
                        if (dy > _Period / 2) dy = _Period - dy;
                    }
                    if (Math.Abs(dy) > 0.000001)
                    {
                        string errorMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamContinuityError"),
                            pt.X, pt.Y, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamPosition"));
                        CAMMessage errorMessage = new CAMMessage(errorMsg, Severity.Error);
                        APEnvironment.MessageStorage.AddMessage(CAMMessageCategory.Instance, errorMessage);
                    }
                }
                if ((_ContinuityRequirements & 0x00000002) > 0)
                {
                    if (Math.Abs(segleft.GetV(segleft.EndPoint.X) - segright.GetV(segright.StartPoint.X)) > 0.000001)
                    {
                        string errorMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamContinuityError"),
                            pt.X, pt.Y, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamVelocity"));
                        CAMMessage errorMessage = new CAMMessage(errorMsg, Severity.Error);
                        APEnvironment.MessageStorage.AddMessage(CAMMessageCategory.Instance, errorMessage);
                    }
                }
                if ((_ContinuityRequirements & 0x00000004) > 0)
                {
                    if (Math.Abs(segleft.GetA(segleft.EndPoint.X) - segright.GetA(segright.StartPoint.X)) > 0.000001)
                    {
                        string errorMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamContinuityError"),
                            pt.X, pt.Y, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamAcceleration"));
                        CAMMessage errorMessage = new CAMMessage(errorMsg, Severity.Error);
                        APEnvironment.MessageStorage.AddMessage(CAMMessageCategory.Instance, errorMessage);
                    }
                }
                if ((_ContinuityRequirements & 0x00000008) > 0)
                {
                    if (Math.Abs(segleft.GetJ(segleft.EndPoint.X) - segright.GetJ(segright.StartPoint.X)) > 0.000001)
                    {
                        string errorMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamContinuityError"),
                            pt.X, pt.Y, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CamJerk"));
                        CAMMessage errorMessage = new CAMMessage(errorMsg, Severity.Error);
                        APEnvironment.MessageStorage.AddMessage(CAMMessageCategory.Instance, errorMessage);
                    }
                }
            }
        }

        #region IRefactoringCommandContext Member

        /// <summary>
        /// A bound cam is identified for refactoring by its object guid and name; an unbound cam
        /// reports an undefined context with an empty guid and description.
        /// </summary>
        public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
        {
            if (MetaObject != null)
            {
                signatureGuid = MetaObject.ObjectGuid;
                stDescription = MetaObject.Name;
                return RefactoringContextType.SignatureID;
            }

            signatureGuid = Guid.Empty;
            stDescription = "";
            return RefactoringContextType.Undefined;
        }

        /// <summary>
        /// Rename operations on the object, its signature or its variables count as supported only
        /// while bound. Perform still does nothing and returns false.
        /// </summary>
        public bool Supports(System.Type operation)
        {
            return MetaObject != null && 
              (typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation) ||
              typeof(PELTELOR.ElreVia.Refactoring.IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
              typeof(PELTELOR.ElreVia.Refactoring.IRefactoringRenameVariableOperation).IsAssignableFrom(operation));
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            return false;
        }

        #endregion

        #region TypeGuid

        /// <summary>
        /// The type Guid which is derived from the <see cref="TypeGuidAttribute"/> attribute.
        /// </summary>
        public static Guid TypeGuid
        {
            // Reflection runs on every access. The attribute is declared on this class, so index 0
            // is present.
            get
            {
                return ((TypeGuidAttribute)(typeof(CAMObject).GetCustomAttributes(
                    typeof(TypeGuidAttribute), false)[0])).Guid;
            }
        }

        #endregion
    }
}
