/*
 * Turns the text of an asynchronous PLC exception log entry into a compiled POU name and, when
 * possible, a source position. The text must carry "App=[name]", "area=N" and "offset=N". The
 * application name selects an application object under the device's PLC logic objects, whose
 * compile context then maps the area and offset to a POU and breakpoint. Callers construct it with
 * the device GUID, call TranslateOffsetToPOUAndSourcePosition once, and then read POUName and
 * SourcePosition, which stay "" and null at every step that fails.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{

    /// <summary>
    /// Async Exceptions from a PLC yield a info message..
    /// 
    /// </summary>
    internal class ExceptionLogEntryInformation
    {
        Guid _plcGuid;
        ICompileContext11 _comcon;
        ICompiledPOU _crashedPOU;
        /// <summary>
        /// Offset within the code area, parsed from "offset=N"; it stays 0 when that value is
        /// missing from the message.
        /// </summary>
        uint _areaOffset;
        ISourcePosition _sourcePosition;
        String _applicationName = "";
        /// <summary>
        /// Starts at UInt16.MaxValue and keeps that value when the message has no "area=" followed
        /// by digits.
        /// </summary>
        UInt16 _area = UInt16.MaxValue;
        string _completePOUName = "";

        /// <summary>
        /// The non-greedy group stops at the first closing bracket, so "App=[PLC_App] area=3
        /// offset=1024" yields PLC_App, area 3 and offset 1024 through the three patterns.
        /// </summary>
        static Regex s_applicationValueRegex = new Regex("App=\\[(.*?)\\]", RegexOptions.Compiled);
        static Regex s_areaValueRegex = new Regex("area=(\\d+)", RegexOptions.Compiled);
        static Regex s_offsetValueRegex = new Regex("offset=(\\d+)", RegexOptions.Compiled);


        public ExceptionLogEntryInformation()
        {
        }

        public ExceptionLogEntryInformation(Guid plcGuid)
        {
            _plcGuid = plcGuid;
        }

        public void TranslateOffsetToPOUAndSourcePosition(string logEntry)
        {
            // The substring test only needs the three keys to be present; a key without a matching
            // value, such as "area=x", passes here and leaves that field at its default.
            if (!LogEntryHasAreaAndOffset(logEntry))
                return;
            ExtractAppnameAreaAndOffsetFromMessage(logEntry);
            // Returns Guid.Empty when no application with the parsed name exists under the device;
            // the compile context lookup then receives Guid.Empty.
            Guid applicationGuidForDevice = GetApplicationGuidForDevice();
            // compile context
            _comcon = APEnvironment.LanguageModelMgr.GetCompileContext(applicationGuidForDevice) as ICompileContext11;
            // A missing context, or one that is not ICompileContext11, ends the translation with
            // no POU name.
            if (_comcon == null)
                return; // not compiled
            // find breakpoint by code position
            IBreakpoint bp = _comcon.FindBreakpointByCodePosition(_area, _areaOffset, true, ref _crashedPOU);
            // FindBreakpointByCodePosition fills _crashedPOU through the ref argument. A null POU
            // leaves both results empty, while a found POU without a breakpoint still gets a name
            // but no source position.
            if (_crashedPOU == null) 
                // didn't find any POU, maybe its out of a library?
                return;
            CreateCompletePOUName(_crashedPOU);
            // is it a 'special' breakpoint
            if (bp != null)
                // display the source position of the breakpoint
                _sourcePosition = _crashedPOU.GetSourcePositionOfBreakpoint(bp);
        }

        /// <summary>
        /// Plain case-sensitive substring checks; all three keys must appear.
        /// </summary>
        private bool LogEntryHasAreaAndOffset(string logEntry)
        {
            if (logEntry.Contains("App=")&&logEntry.Contains("area=") && logEntry.Contains("offset="))
                    return true;
            
            return false;
        }

        /// <summary>
        /// Searches the primary project from the device object (_plcGuid), which must exist there,
        /// as the assertion expects.
        /// </summary>
        private Guid GetApplicationGuidForDevice()
        {
            int devicePrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub deviceObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(devicePrimaryProjectHandle, _plcGuid);
            System.Diagnostics.Debug.Assert(deviceObjectStub != null); // must exist!
            

            // First pass keeps only the device's direct children whose type implements
            // IPlcLogicObject; only their subtrees are searched.
            LList<Guid> deviceSubObjects = new LList<Guid>();
            foreach (Guid subObjectGuid in deviceObjectStub.SubObjectGuids)
            {
                IMetaObjectStub subObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObjectStub.ProjectHandle, subObjectGuid);
                if ((typeof(IPlcLogicObject)).IsAssignableFrom(subObjectStub.ObjectType))
                {
                    deviceSubObjects.Add(subObjectGuid);
                }
            }

            foreach (Guid subObjectGuid in deviceSubObjects)
            {
                IMetaObjectStub subObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObjectStub.ProjectHandle, subObjectGuid);
                List<Guid> childSubObjects = new List<Guid>();
                foreach (Guid subObjectChildGuid in subObjectStub.SubObjectGuids)
                {
                    childSubObjects.Add(subObjectChildGuid);
                }
                // Walks each PLC logic subtree level by level: every round replaces the list with
                // the children of the current level and stops once a level has no children. The
                // first match in this order is returned.
                bool repeat=true;
                while(repeat) {
                    List<Guid> childSubObjectsTemp = new List<Guid>(childSubObjects);
                    childSubObjects.Clear();
                    repeat = false;
                    foreach (Guid subObjectChildGuid in childSubObjectsTemp)
                    {
                        IMetaObjectStub subObjectChildStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObjectStub.ProjectHandle, subObjectChildGuid);
                        if ((typeof(IApplicationObject)).IsAssignableFrom(subObjectChildStub.ObjectType))
                        {
                            String subObjectChildName = String.Empty;
                            IMetaObject applicationObject = APEnvironment.ObjectMgr.GetObjectToRead(deviceObjectStub.ProjectHandle, subObjectChildGuid);
                            IApplicationObject4 as4 = applicationObject.Object as IApplicationObject4;
                            if (as4 != null)
                            {
                                subObjectChildName = as4.ApplicationName;
                            }
                            else
                            {
                                subObjectChildName = applicationObject.Name;
                            }
                            
                            // The name comes from IApplicationObject4.ApplicationName when
                            // available, otherwise from the object name. The comparison ignores
                            // case, so "app" matches "App".
                            if (_applicationName.Equals(subObjectChildName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                return subObjectChildGuid;
                            }
                        }

                        // Children of every visited object, application objects included, are
                        // queued, so applications nested below other objects are still found.
                        foreach (Guid subObjectGrandChildGuid in subObjectChildStub.SubObjectGuids)
                        {
                            repeat = true;
                            childSubObjects.Add(subObjectGrandChildGuid);
                        }
                    }
                }
            }
            // No application with a matching name was found under any PLC logic object.
            return Guid.Empty;
        }

        /// <summary>
        /// Each regex that fails leaves its field at the earlier value. Values above the UInt16 or
        /// UInt32 range make the Convert calls throw OverflowException.
        /// </summary>
        private void ExtractAppnameAreaAndOffsetFromMessage(string exceptionMessage)
        {
            Match matchApp = s_applicationValueRegex.Match(exceptionMessage);
            if (matchApp.Success)
            {
                _applicationName = matchApp.Groups[1].Value;
            }

            Match matchArea = s_areaValueRegex.Match(exceptionMessage);
            if (matchArea.Success)
            {
                _area = System.Convert.ToUInt16(matchArea.Groups[1].Value);
            }

            Match matchOffset = s_offsetValueRegex.Match(exceptionMessage);
            if (matchOffset.Success)
            {
                _areaOffset = System.Convert.ToUInt32(matchOffset.Groups[1].Value);
            }
        }

        /// <summary>
        /// Builds the dotted name shown to the user. With parent FB_Motor, child Start and library
        /// path Lib, it gives Lib.FB_Motor.Start; without a parent signature, it gives the POU's
        /// own name with its own library path.
        /// </summary>
        private void CreateCompletePOUName(ICompiledPOU crashedPOU)
		{
			ISignature4 crashedPOUSignature = _comcon.GetSignatureById(crashedPOU.SignatureId) as ISignature4;
            ISignature4 crashedPOUParentSignature = _comcon.GetSignatureById(crashedPOUSignature.ParentSignatureId) as ISignature4;
            String libraryPath = "";
            if (crashedPOUParentSignature != null)
            {
                libraryPath = crashedPOUParentSignature.LibraryPath;
                // A child signature named __MAIN is reported under its parent's name alone, with
                // no child part added.
                if(crashedPOUSignature.Name.Equals("__MAIN"))
                    _completePOUName = crashedPOUParentSignature.OrgName;
                else
                    _completePOUName = crashedPOUParentSignature.OrgName + "." + crashedPOUSignature.OrgName;
            }
            else
            {
                libraryPath = crashedPOUSignature.LibraryPath;
                _completePOUName = crashedPOUSignature.OrgName;
            }

            // The library path is added in front only when it is non-empty.
            if (!string.IsNullOrEmpty(libraryPath))
            {
                _completePOUName = libraryPath + "." + _completePOUName;
            }
		}

        public string POUName
        {
            get { return _completePOUName; }
        }

        public ISourcePosition SourcePosition
        {
            get { return _sourcePosition; }
        }

    }
}
