using System;
using PELTELOR.ElreVia.Core.Messages;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Composer
{
   /// <summary>Redirect log information from the module to the Information Message Category in the message box</summary>
   internal class GeneratorLogger : ILogger
   {
      #region Fields
      private int                                           m_nProjHandle;
      #endregion

      #region MemberFunctions
      public GeneratorLogger(int nProjHandle)
      {
         m_nProjHandle                                      = nProjHandle;
      }

      /// <summary>
      /// Every message is written with length 0 and goes to the module-tree category, whatever the
      /// kind of position.
      /// </summary>
      public void Log(ELogSeverity severity, ILoggerPos pos, string stMsg)
      {
         int nProj;
         Guid gdObj;
         long lPos                                          = PosFromIPos(pos, out nProj, out gdObj);
         Logging.Write(stMsg, gdObj, nProj, lPos, 0, severity, MessageCatModuleTree.Inst);
      }
      #endregion

      #region Functions
      /// <summary>
      /// Converts to <see cref="MIPosition"/>.
      /// </summary>
      /// <param name="pos"></param>
      /// <param name="nProj"></param>
      /// <param name="gdObj"></param>
      private long PosFromIPos(ILoggerPos pos, out int nProj, out Guid gdObj)
      {
         // Tree and subeditor positions belong to this logger's project and are packed into an
         // MIPosition. An object position already carries its own project and packed position.
         if(pos is ILoggerPosTree)
         {
            ILoggerPosTree p                                = (ILoggerPosTree)pos;
            nProj                                           = m_nProjHandle;
            gdObj                                           = p.ModuleInstanceGuid;
            // The slot index is shifted by one, so -1, used by ErrorTree for the module itself,
            // becomes 0. For example, slot 2 is stored as 3.
            return MIPos(Guid.Empty, (uint)(p.SlotIndex+1)).ToPosition();
         }
         if (pos is ILoggerPosSubeditor)
         {
            ILoggerPosSubeditor p                           = (ILoggerPosSubeditor)pos;
            nProj                                           = m_nProjHandle;
            gdObj                                           = p.ModuleInstanceGuid;
            return MIPos(p.SubeditorGuid, p.Position).ToPosition();
         }
         if (pos is ILoggerPosObject)
         {
            ILoggerPosObject p                              = (ILoggerPosObject)pos;
            nProj                                           = p.Project;
            gdObj                                           = p.ObjectGuid;
            return p.Position;
         }
         // A null or unknown position yields project -1, an empty guid and position -1.
         nProj                                              = -1;
         gdObj                                              = Guid.Empty;
         return -1;
      }

      private static MIPosition MIPos(Guid gdSubeditor, uint uiPosition)
      { return new MIPosition(gdSubeditor, uiPosition); }
      #endregion
   }

   /// <summary>
   /// ILoggerPosTree implementation
   /// </summary>
   internal class LoggerPosTree : ILoggerPosTree
   {
      public LoggerPosTree(Guid gdInst, int iSlotIdx)
      {
         m_gdInst                                           = gdInst;
         m_iSlotIdx                                         = iSlotIdx;
      }
      public Guid ModuleInstanceGuid                        { get { return m_gdInst; } }
      public int SlotIndex                                  { get { return m_iSlotIdx; } }

      private Guid                                          m_gdInst;
      private int                                           m_iSlotIdx;
   }

   /// <summary>
   /// ILoggerPosSubeditor implementation
   /// </summary>
   internal class LoggerPosSubeditor : ILoggerPosSubeditor
   {
      public LoggerPosSubeditor(Guid gdInst, Guid gdSubed, uint uiPos)
      {
         m_gdInst                                           = gdInst;
         m_gdSubed                                          = gdSubed;
         m_uiPos                                            = uiPos;
      }
      public Guid ModuleInstanceGuid                        { get { return m_gdInst; } }
      public Guid SubeditorGuid                             { get { return m_gdSubed; } }
      public uint Position                                  { get { return m_uiPos; } }

      private Guid                                          m_gdInst;
      private Guid                                          m_gdSubed;
      private uint                                          m_uiPos;
   }

   /// <summary>
   /// ILoggerPosObject implementation
   /// </summary>
   internal class LoggerPosObject : ILoggerPosObject
   {
      public LoggerPosObject(int nProj, Guid gdObj, long lPos, short sLen)
      {
         m_nProj                                            = nProj;
         m_gdObj                                            = gdObj;
         m_lPos                                             = lPos;
         m_sLen                                             = sLen;
      }
      public int Project                                    { get { return m_nProj; } }
      public Guid ObjectGuid                                { get { return m_gdObj; } }
      public long Position                                  { get { return m_lPos; } }
      public short Length                                   { get { return m_sLen; } }

      private int                                           m_nProj;
      private Guid                                          m_gdObj;
      private long                                          m_lPos;
      private short                                         m_sLen;
   }

   /// <summary>
   /// MessageCategory for Module Tree
   /// </summary>
   [TypeGuid("{936E1A33-3AF8-47fa-B40B-903F0AE0B6CC}")]
   public class MessageCatModuleTree : IMessageCategory
   {
      /// <summary>
      /// Get Text
      /// </summary>
      public string Text
      {
         get 
         { 
            return Strings.MessageCatModuleTree;
         
         }
      }
      /// <summary>
      /// Get Icon
      /// </summary>
      public System.Drawing.Icon Icon
      {
         get 
         {
            // No icon is supplied for this category.
            return null;
         }
      }

      /// <summary>
      /// One shared instance, so clearing and writing messages use the same category object.
      /// </summary>
      private static IMessageCategory s_inst                = new MessageCatModuleTree();

      /// <summary>
      /// Get instance.
      /// </summary>
      public static IMessageCategory Inst                   { get { return s_inst; } }
   }

   /// <summary>
   /// A message
   /// </summary>
   public class LogMessage : IMessage
   {
      #region Fields
      private string                                        m_stMsg;
      private Guid                                          m_objectGuid;
      private int                                           m_projectHandle;
      private long                                          m_position;
      private Severity                                      m_severity;
      private short                                         m_sLength;
      #endregion

      #region MemberFunctions
      public LogMessage(string stMsg, Guid objectGuid, int projectHandle, long position, short sLength, PELTELOR.ElreVia.Core.Messages.Severity severity)
      {
         m_stMsg                                            = stMsg;
         m_objectGuid                                       = objectGuid;
         m_projectHandle                                    = projectHandle;
         m_position                                         = position;
         m_severity                                         = severity;
         m_sLength                                          = sLength;
      }
      #endregion

      /// <summary>
      /// Gets the handle of the project
      /// </summary>
      public int ProjectHandle                              { get { return m_projectHandle; } }

      /// <summary>
      /// The guid of the reference Object
      /// </summary>
      public Guid ObjectGuid                                { get { return m_objectGuid; } }

      /// <summary>
      /// Gets the position in the document
      /// </summary>
      public long Position                                  { get { return m_position; } }

      /// <summary>
      /// Gets the offset part of the position in the document
      /// </summary>
      public short PositionOffset                           { get
                                                               {
                                                                  long posMI;
                                                                  short posOffset;
                                                                  // Position is a packed value. Only the offset part
                                                                  // is returned here.
                                                                  PositionHelper.SplitPosition(Position, out posMI, out posOffset);
                                                                  return posOffset;
                                                               }
                                                            }

      /// <summary>
      /// Gets the length of the position in the document
      /// </summary>
      public short Length                                   { get { return m_sLength; } }

      #region IMessage Members

      /// <summary>
      /// Gets the text of the message
      /// </summary>
      public string Text { get { return m_stMsg; } }

      /// <summary>
      /// Gets the severity of the message
      /// </summary>
      public Severity Severity { get { return m_severity; } }

      #endregion
   }

   /// <summary>
   /// Logging support class
   /// </summary>
   internal static class Logging
   {
      /// <summary>
      /// Clears the entries in the output window
      /// </summary>
      public static void ClearMessages(IMessageCategory cat)
      { MessageStorage.ClearMessages(cat); }

      /// <summary>
      /// Writes a generic message to the specific category.
      /// </summary>
      /// <param name="msg"></param>
      /// <param name="cat"></param>
      public static void Write(IMessage msg, IMessageCategory cat)
      {  MessageStorage.AddMessage(cat, msg); }

      /// <summary>
      /// Write a log message to the specific category.
      /// </summary>
      public static void Write(string stMsg, Guid guid, int iProject, long lPosition, short sLength, ELogSeverity severity, IMessageCategory cat)
      {
        LogMessage msg = new LogMessage(stMsg, guid, iProject, lPosition, sLength, TranslateSeverity(severity));
      
        Write(msg, cat);
      }

      /// <summary>
      /// Writes an information message that names no object to the specific category.
      /// </summary>
      public static void Log(string stMsg, IMessageCategory cat)
      {
        Write(stMsg, Guid.Empty, -1, -1, 0, ELogSeverity.Info, cat);
      }

      private static Severity TranslateSeverity(ELogSeverity s)
      {
        switch (s)
        {
          case ELogSeverity.Error:
            return Severity.Error;
          case ELogSeverity.Warning:
            return Severity.Warning;
          case ELogSeverity.Info:
            return Severity.Information;
          // Any severity not listed, including future values, is reported as FatalError.
          default:
            return Severity.FatalError;
        }
      }

      /// <summary> Logs a message. </summary>
      public static void Error(ILogger logger, ILoggerPos pos, string stMsg)
      {  logger.Log(ELogSeverity.Error, pos, stMsg); }

      /// <summary> Logs a message. </summary>
      public static void Warning(ILogger logger, ILoggerPos pos, string stMsg)
      {  logger.Log(ELogSeverity.Warning, pos, stMsg); }
      /// <summary> Logs a verbose message. </summary>
      public static void Info(ILogger logger, ILoggerPos pos, string stMsg)
      {  logger.Log(ELogSeverity.Info, pos, stMsg); }

      /// <summary> Constructs a position for a tree object. </summary>
      public static ILoggerPosTree PosTree(IModuleInstance mi, int iSlotIndex)
      {  return new LoggerPosTree(mi.InstanceGuid, iSlotIndex); }
      /// <summary> Constructs a position for a sub editor. </summary>
      public static ILoggerPosSubeditor PosSubed(IModuleInstance mi, Guid gdSubed, uint uiPos)
      {  return new LoggerPosSubeditor(mi.InstanceGuid, gdSubed, uiPos); }
      /// <summary> Constructs a position for an object. </summary>
      public static ILoggerPosObject PosObj(int nProj, Guid gdObj, long lPos, short sLen)
      { return new LoggerPosObject(nProj, gdObj, lPos, sLen); }

      /// <summary> Shortcut to log a message for a module.</summary>
      public static void ErrorTree(ILogger logger, IModuleInstance mi, string stMsg)
      {
         System.Diagnostics.Debug.Assert(logger!=null);
         // Slot -1 marks the module as a whole, not one of its slots.
         ILoggerPosTree pos                                 = PosTree(mi, -1);
         Error(logger, pos, stMsg);
      }

      /// <summary> Shortcut to log a message for a slot of a module. </summary>
      public static void ErrorTree(ILogger logger, IModuleInstance mi, string stSlotId, string stMsg)
      {
         System.Diagnostics.Debug.Assert(logger!=null);
         // The slot id is matched case-insensitively, and the first match is used.
         int iSlotIdx                                       = Fun.FindFirstIdx(si => GenH.StrEqCI(stSlotId, si.SlotId), mi.Slots);
         ILoggerPosTree pos                                 = PosTree(mi, iSlotIdx);
         Error(logger, pos, stMsg);
      }

      /// <summary>
      /// Converts a source position to a logger pos.
      /// </summary>
      public static ILoggerPosObject PosFromSourcePos(ISourcePos sp)
      { return PosObj(sp.ProjectHandle, sp.ObjectGuid, sp.Offset, sp.Length); }

   }
}
