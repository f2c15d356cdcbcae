/*
 * Keeps the SRDO buffer limits in the safety library's parameters in step with the configured SRDO
 * counts. SetLibraryParameters turns the transmit and receive SRDO counts into highest buffer
 * indices and finds the application's library manager. It then locates the node whose managed
 * library carries the safety title and compares that node's two high-limit parameters with those
 * indices. Only when a value differs is the library manager reopened for modification, both
 * parameters replaced with byte literals, and the object handed back to the object manager.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public class CompileHelper
    {
        public static void SetLibraryParameters(SRDOStatistic stat, int ProjectHandle, Guid Application)
        {
            bool bChanged = false;
            // Limits are zero-based indices: 3 transmit SRDOs give 2. A count of 0 leaves the
            // index at 0 instead of wrapping the unsigned subtraction.
            uint uiMaxRxIndex = 0;
            uint uiMaxTxIndex = 0;
            if (stat.uiTxSRDOCount != 0)
                uiMaxTxIndex = stat.uiTxSRDOCount - 1;
            if (stat.uiRxSRDOCount != 0)
                uiMaxRxIndex = stat.uiRxSRDOCount - 1;
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, Application);
            Guid libraryManager = CANHelper.GetLibraryManagerGuid(ProjectHandle,Application);
            // Without a library manager, or when both stored limits already match, the method
            // makes no changes.
            if (libraryManager != Guid.Empty)
            {
                // GetLibrary parameters of CANopenSafety
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, libraryManager);
                ILibManObject6 obj = mo.Object as ILibManObject6;
                IEnumerable<ILibManNode> children = obj.GetLibraryHierarchy();
                // The node id is kept so the same library item can be found again in the
                // modifiable object below. If no node matches, it stays 0 and bChanged stays
                // false.
                long lSafetyNodeID = 0;
                foreach (ILibManNode node in children)
                {
                    if (node.ManagedLibrary != null && node.ManagedLibrary.Title == "PELTELOR CANopenSafety")
                    {
                        lSafetyNodeID = node.Id;
                        ILibManItem3 item = obj.Find(lSafetyNodeID) as ILibManItem3;
                        if (item == null)
                            break;
                        Dictionary<string, IExpression> dict = item.GetParameterValues();
                        if (dict.ContainsKey("GC_TXSRDOBUFFER_HIGH_LIMIT"))
                        {
                            ILiteralExpression exp = dict["GC_TXSRDOBUFFER_HIGH_LIMIT"] as ILiteralExpression;
                            // A mismatch in either limit is enough, so the loop stops at the first
                            // difference; both parameters are rewritten afterwards anyway.
                            if (exp.LongValue != uiMaxTxIndex)
                            {
                                bChanged = true;
                                break;
                            }
                        }
                        if (dict.ContainsKey("GC_RXSRDOBUFFER_HIGH_LIMIT"))
                        {
                            ILiteralExpression exp = dict["GC_RXSRDOBUFFER_HIGH_LIMIT"] as ILiteralExpression;
                            if (exp.LongValue != uiMaxRxIndex)
                            {
                                bChanged = true;
                                break;
                            }
                        }
                        break;//exit for loop, only one CANopenSafety item
                    }
                }
                if (bChanged)
                {
                    bool bDone = false;
                    try
                    {
                        // The read-only object from above is replaced by one opened for
                        // modification, and the item is looked up again in it by the saved node
                        // id.
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(stub.ProjectHandle, libraryManager);
                        if (mo != null)
                        {
                            obj = (mo.Object as ILibManObject6);
                            ILibManItem3 item = obj.Find(lSafetyNodeID) as ILibManItem3;
                            ILanguageModelBuilder builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
                            Dictionary<string, IExpression> dict = item.GetParameterValues();
                            // Both limits are written even if only one differed, keeping the pair
                            // consistent.
                            dict["GC_TXSRDOBUFFER_HIGH_LIMIT"] = builder.CreateLiteralExpression(null, (long)uiMaxTxIndex, TypeClass.Byte);
                            dict["GC_RXSRDOBUFFER_HIGH_LIMIT"] = builder.CreateLiteralExpression(null, (long)uiMaxRxIndex, TypeClass.Byte);
                            bDone = true;
                        }
                    }
                    finally
                    {
                        // Runs even when an exception is thrown, so an object opened for
                        // modification is always passed back. bDone tells SetObject whether the
                        // writes above completed.
                        if (mo != null && mo.IsToModify)
                            APEnvironment.ObjectMgr.SetObject(mo, bDone, null);
                    }
                }
            }
        }
    }
}
