/*
 * Writes the late part of the data server's language model: one program,
 * __DataServerInitFrameManager, registered for an online change slot, whose declarations and body
 * come from a frame call tree. The nested helper builds that tree once from the data server's meta
 * object and updates it with the selections of all data sources. Reading
 * InitFbFrameManagerInterface counts the frame data into _nFrameData, which InitFbFrameManagerBody
 * then passes to the frame manager, so the interface must be read before the body.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
    /// <summary>
    /// Class to generate late language model of DataServerObject
    /// </summary>
    class DataServerLateLanguageModel_Textual : DataServerLanguageModelBase_Textual
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dso">DataServerObject that uses this LangModel</param>
        /// <param name="xmlwriter">XmlWriter to write Languagemodel to.</param>
        internal DataServerLateLanguageModel_Textual(DataServerObject dso, XmlWriter xmlwriter)
            : base(dso, xmlwriter)
        {
        }
        #endregion

        #region Methods
        internal void Generate()
        {
            //create helper
            LanguageModelHelper lmHelper = new LanguageModelHelper(_dso);

            // C# evaluates arguments left to right, so the interface getter runs before the body
            // getter and the frame data count is set when the body needs it; with the arguments
            // swapped, the body would pass a count of zero.
            CreateSlotPOU("__DataServerInitFrameManager", lmHelper.InitFbFrameManagerInterface, lmHelper.InitFbFrameManagerBody,
                2500, true);
        }
        #endregion

        #region Helpers
        void CreateSlotPOU(string stName, string stInterface, string stBody, int iSlotNum, bool bOnlineChangeSlot)
        {
            _xmlWriter.WriteStartElement("pou");
            _xmlWriter.WriteAttributeString("id", XmlConvert.ToString(LMGuids[stName]));
            _xmlWriter.WriteAttributeString("name", stName);

            if (bOnlineChangeSlot)
            {
                _xmlWriter.WriteAttributeString("online_change_slot", XmlConvert.ToString(iSlotNum));
            }
            _xmlWriter.WriteElementString("interface", stInterface);
            _xmlWriter.WriteElementString("body", stBody);
            _xmlWriter.WriteEndElement();
        }

        class LanguageModelHelper : DataServerLanguageModelBase_Textual.LanguageModelHelper_Base
        {
            #region Fields
            /// <summary>
            /// Frame call tree built in the constructor; both getters skip all frame code when it
            /// is null or empty.
            /// </summary>
            IVisualCallTreeNode[] _callTreeNodes;
            // Number of frame data items
            int _nFrameData;
            #endregion

            #region Constructors
            public LanguageModelHelper(DataServerObject dso)
                : base(dso)
            {
                // Selections are gathered in the same order as _dataSourceObjects; the frame table
                // is built for the data server's meta object and then updated with them.
                IVisualObjectSearchAlgorithms2 alg = APEnvironment.CreateCachingVisualizationAlgorithmHelper();

                IDataSourceSelection[] dataSourceSelections = new IDataSourceSelection[_dataSourceObjects.Length];
                for (int i = 0; i < _dataSourceObjects.Length; i++)
                {
                    dataSourceSelections[i] = _dataSourceObjects[i].Selection;
                }
                this._callTreeNodes = Common.CreateFrameTable(_obj.MetaObject, alg);
                Common.UpdateFrameTableForDataServerItems(this._callTreeNodes, dataSourceSelections);
            }
            #endregion

            #region Properties
            #region DataServerInitializeFrameManager functionblock
            public string InitFbFrameManagerInterface
            {
                get
                {
                    _sbTemp.Append("{implicit on}\r\n{attribute 'hide'}{attribute 'call_after_global_init_slot':='500'}\r\n");
                    _sbTemp.AppendFormat("PROGRAM {0}\r\n", "__DataServerInitFrameManager");

                    //variables...
                    _sbTemp.Append("VAR\r\n");

                    if (HasDataSources)  //only if DS is present
                    {
                        if (_callTreeNodes != null && _callTreeNodes.Length != 0)
                        {
                            _sbTemp.Append("\r\n");

                            // Sum up number of frames by counting all C pointers of all objects
                            int nFrameEdges = 0;
                            foreach (IVisualCallTreeNode item in _callTreeNodes)
                            {
                                // Each node adds its frame data and frame edges to the two
                                // counters through ref parameters, so the totals cover the whole
                                // tree; _nFrameData is kept for the body.
                                item.CountFrameData(ref _nFrameData, ref nFrameEdges);
                            }

                            // With no counted frames or edges, the upper bound stays at 0.
                            _sbTemp.AppendFormat("__arrFrameData : ARRAY[0..{0}] OF {1};\r\n", Math.Max(_nFrameData - 1, 0), "DataServer_StructFrameRegistrationData");
                            // Counts become upper bounds: 3 frame data items give __arrFrameData
                            // ARRAY[0..2], and 5 edges give __arrReplacementInfo ARRAY[0..4].
                            _sbTemp.AppendFormat("__arrReplacementInfo : ARRAY[0..{0}] OF {1};\r\n", Math.Max(nFrameEdges - 1, 0), "Data_Server.Dataserver_Interfaces.DataServer_StructReplacementInfo");

                            // Embed the entire call tree as a list of variable declarations
                            foreach (IVisualCallTreeNode item in _callTreeNodes)
                            {
                                // Node declarations follow the two arrays inside the same VAR
                                // block.
                                item.CreateDeclCode(_sbTemp);
                            }
                        }
                    }
                    _sbTemp.Append("END_VAR\r\n");

                    _sbTemp.Append("{implicit off}\r\n");

                    return GetReturnValue();
                }
            }

            public string InitFbFrameManagerBody
            {
                get
                {
                    _sbTemp.Append("{implicit on}\r\n");

                    if (HasDataSources)  // only if DS is present...                        
                    {
                        if (_callTreeNodes != null && _callTreeNodes.Length != 0)
                        {
                            _sbTemp.Append("\r\n");

                            // Embed the entire call tee as a list of initialization instructions
                            foreach (IVisualCallTreeNode item in _callTreeNodes)
                            {
                                // Node init code comes before the frame manager's Initialize,
                                // which receives the address of __arrFrameData and the interface's
                                // count, e.g. Initialize(ADR(__arrFrameData), 3); the two
                                // interface variables are assigned only when g_ElemDataServerItf
                                // is defined.
                                item.CreateBodyCode(_sbTemp);
                            }

                            // Call initialization of frame manager
                            _sbTemp.AppendFormat("{0}.Initialize(ADR(__arrFrameData), {1});\r\n", "g_DataServerFrameManager", _nFrameData);

                            //check if Generic dataserver exists and initialize
                            _sbTemp.AppendFormat(
                                "{{IF defined(variable:g_ElemDataServerItf)}}\r\n" +
                                "\t                                g_ElemDataServerItf := {0};\r\n" +
                                "                                    g_ElemDataServerFrameManagerItf := {1};\r\n" +
                                "                                {{END_IF}}\r\n                                ",
                                "g_DataServer",
                                "g_DataServerFrameManager");
                        }
                    }

                    _sbTemp.Append("{implicit off}\r\n");

                    return GetReturnValue();
                }
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
