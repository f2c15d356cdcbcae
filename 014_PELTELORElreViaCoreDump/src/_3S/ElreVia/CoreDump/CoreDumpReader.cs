/*
 * Opens a core dump file for reading and ties it to one application's compile context.
 * LoadAllSections reads the header and checks that its code and data identifiers match the
 * application's compiled ones. It then builds the table of contents through a reader that accounts
 * for the dump's byte order and the code generator's. GetSection, HasCallstack and
 * GetValueForMonitoringExpression depend on that table, so LoadAllSections must run first, and
 * Close releases the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CoreDump
{
    internal class CoreDumpReader
    {
        private FileStream _fileStream = null;
        private BinaryReader _binReader = null;
        private CoreDumpHeader _header = null;
        private TableOfContents _toc = null;
        private Guid _appGuid = Guid.Empty;
        private ICompileContext10 _comcon = null;
        private string _filePath = string.Empty;

        /// <summary>
        /// Holds Callstackindex for every monitoring expression, in order to resolve 
        /// monitoring expressions in stack frames...
        /// </summary>
        private LDictionary<IMonitoringExpression, int> _monExprToCallstackIdx = new LDictionary<IMonitoringExpression, int>();

        internal CoreDumpReader(string filePath, Guid appGuid)
        {
            _filePath = filePath;
            _appGuid = appGuid;
            _fileStream = File.Open(_filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            _binReader = new BinaryReader(_fileStream);
            // The compile context may be null here; LoadAllSections reports that case with an
            // exception instead of the constructor failing.
            _comcon = (SystemInstances.LanguageModelMgr as ILanguageModelManager21).GetReferenceContextIfAvailable(_appGuid) as ICompileContext10;
        }

        internal ICoreDumpHeader GetHeader()
        {
            return _header;
        }

        internal ICoreDumpSection GetSection(TOC_TAGS tag)
        {
            return _toc.GetSection(tag);
        }

        internal byte[] GetValueForMonitoringExpression(IMonitoringExpression monExp)
        {
            byte[] retVal = new byte[]{};
            // Any failure while translating the expression, including a null compile context or
            // table, yields an empty array rather than an exception.
            try
            {
                ByteOrder bo = _comcon.Codegenerator.MotorolaByteOrder ? ByteOrder.Motorola : ByteOrder.Intel;
                AddressInfoTranslator ait = new AddressInfoTranslator(_appGuid, _comcon, monExp, _toc, bo);
                return ait.GetRawValue();
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Adds Stack Position for a monitoring expression...
        /// </summary>
        /// <param name="i"></param>
        /// <param name="monExp"></param>
        internal void AddCallstackIdxForMonExp(int i, IMonitoringExpression monExp)
        {
            _monExprToCallstackIdx.Add(monExp, i);
        }

        /// <summary>
        /// Removes Callstack number for monitoring expression
        /// </summary>
        /// <param name="monExp"></param>
        internal void RemoveStackMonExp(IMonitoringExpression monExp)
        {
            _monExprToCallstackIdx.Remove(monExp);
        }

        internal void LoadHeaderOnly()
        {
            // Any read failure, such as a file shorter than the header, is reported as an
            // incomplete dump.
            try
            {
                _header = new CoreDumpHeader();
                _header.Load(_binReader);
            }
            catch (Exception)
            {
                throw new ApplicationException(Strings.CoreDumpIncomplete);
            }
        }

        internal bool LoadAllSections()
        {
            // The stub is looked up before the checks only so that the error messages below can
            // name the application.
            IMetaObjectStub metaObjStub = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, _appGuid);
            if (_comcon == null)
            {
                throw new ApplicationException(string.Format(Strings.NoCompileContext, metaObjStub.Name));
            }
            LoadHeaderOnly();
            if (!DumpIsForCompileContext())
            {   
                throw new ApplicationException(string.Format(Strings.DonwloadIdMismatch, metaObjStub.Name));
            }

            // The first flag gives the byte order the dump was written in and the second the order
            // the code generator uses, so the reader's handling follows from comparing the two.
            SwappingBinaryReader swappingBinReader = new SwappingBinaryReader(_binReader, _header.MotorolaByteOrder, _comcon.Codegenerator.MotorolaByteOrder);
            _toc = new TableOfContents(_appGuid, swappingBinReader, _comcon.PointerSize);
            _toc.Load();
            return true;
        }

        internal bool DumpIsForCompileContext()
        {
            Guid codeId = Guid.Empty;
            Guid dataId = Guid.Empty;
            SystemInstances.LanguageModelMgr.GetCompiledIds(_appGuid, out codeId, out dataId);
            // Both identifiers must match; a dump whose code or data identifier differs from the
            // current compile result is rejected by LoadAllSections.
            if ((_header.CodeId == codeId) && (_header.DataId == dataId))
                return true;
            return false;
        }

        internal bool HasCallstack()
        {
            CallstackSection callStackSect = _toc.GetSection(TOC_TAGS.CALLSTACK) as CallstackSection;
            // Only the first CALLSTACK section is checked.
            if ((callStackSect != null) && (callStackSect.CallStackList.Length > 0))
                return true;
            return false;
        }

        internal void Close()
        {
            _binReader.Close();
            _fileStream.Close();
        }

    }
}
