/*
 * Defines two message types kept in the message storage, plus a category whose text labels
 * auto-format-correction results. NWLFormatCheckMessage carries a position inside an object and a
 * RepairContext. Its details handler opens the object's default editor at that position and asks
 * the user whether to apply the guessed repair. It then changes the matching item's flags in a
 * modifiable object, removes every stored format-check message for that object, and writes the
 * object back. NWLAutoFormatCorrectionResultsCheckMessage keeps only the handle, object guid, text
 * and severity, and reports a fixed position.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Drawing;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
    /// Helper class to implement the IMessage interface.
    /// </summary>
    public class NWLFormatCheckMessage : IMessage3
    {
        #region fields
        string _stText;
        Severity _severity;
        int _nProjectHandle;
        Guid _objectGuid;        
        long _lPosition;
        /// <summary>
        /// Returned as DetailsHandlerData. Authorize only repairs anything when its data argument
        /// is a RepairContext, so this value supplies the item ids, index and guessed action when
        /// the caller passes it through.
        /// </summary>
        RepairContext _repairContext;
        #endregion
        
        #region Konstruktoren
        /// <summary>
        /// Constructor. Creates a multi character message with a given message and
        /// the appropriate reference.
        /// </summary>
        /// <param name="nProjectHandle">Project Handle</param>
        /// <param name="objectGuid">Guid of the object the message belongs to.</param>
        /// <param name="lPosition">Position of the message within the object.</param>
        /// <param name="stText">Message text.</param>
        /// <param name="severity">Severity.</param>
		/// <param name="repairContext">RepairContext.</param>
        public NWLFormatCheckMessage(int nProjectHandle, Guid objectGuid, long lPosition, string stText,
            Severity severity, RepairContext repairContext)
        {
            this._nProjectHandle = nProjectHandle;
            this._objectGuid = objectGuid;
            this._lPosition = lPosition;
            this._stText = stText;
            this._severity = severity;
			this._repairContext = repairContext;                
        }
        #endregion

        #region IMessage Member
        #region ProjectHandle
        public int ProjectHandle { get { return _nProjectHandle; } }
        #endregion

        #region ObjectGuid
        public System.Guid ObjectGuid { get { return _objectGuid; } }
        #endregion
        
        #region Position
        public long Position
        {
            get
            {
                return _lPosition;
            }
        }
        #endregion

        /// <summary>
        /// Offset and length are always zero, so the message marks a single position rather than a
        /// text span.
        /// </summary>
        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }
                    
        #region Text
        public string Text
        {
            get { return _stText; }
        }
        #endregion
        #endregion
	
        #region IMessage2 Member
        #region Severity
        public Severity Severity
        {
            get { return _severity; }
        }
        #endregion
        #endregion


        #region IMessage3 Member
        #region DetailsHandler
        /// <summary>
        /// A new delegate bound to Authorize is built on every get. Because it is bound to this
        /// instance, the handler always works on this message's project handle, object guid and
        /// position.
        /// </summary>
        public MessageDetailsHandler DetailsHandler
        {
            get
            {
                return new MessageDetailsHandler(Authorize);
            }
        }
        #endregion
        #region DetailsHandlerData
        public object DetailsHandlerData
        {
            get
            {
				return _repairContext;
            }
        }
        #endregion

        #region FontColor
        public Color FontColor
        {
            get
            {
                // Color.Empty requests no particular font color.
                return Color.Empty;
            }
        }
        #endregion        
        #endregion

        /// <summary>
        /// Runs in three stages: it navigates to the reported position, prompts the user, and then,
        /// unless the user cancels, edits and saves the object. Only the navigation uses the stub.
        /// The repair itself goes through a separate modifiable object.
        /// </summary>
        private void Authorize(IMessage msg, object data)
        {
            // The stub's object type and embedded types are what select the default editor view
            // factory.
            IMetaObjectStub pouObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            Debug.Assert(pouObject != null);

            Type type = pouObject.ObjectType;
            Type[] embTypes = pouObject.EmbeddedObjectTypes;
            Guid guidView = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embTypes);

            IEditorView pouView = APEnvironment.Engine.Frame.OpenEditorView(pouObject, guidView, null);
            if (pouView != null)
            {
                // The stored position is combined with offset 0 and selected with length 0, which
                // places a caret rather than selecting a range.
                long lPosition = PositionHelper.CombinePosition(_lPosition, 0);
                pouView.Select(lPosition, 0);
            }
            // Adjust the modifier
			if (data is RepairContext)
			{
				RepairContext repCtx = (RepairContext) data;
				
                // These defaults (text "?", Yes/No/Cancel, preset No) remain in effect when
                // GuessAction matches none of the cases below.
                string stText = "?";
				PromptChoice promptChoice = PromptChoice.YesNoCancel;
				PromptResult promptResult = PromptResult.No;

                // ClearModifier and LeaveAsIs ask the same clear-or-leave question and differ only
                // in the preset answer (Yes or No). TransferRight switches to OK/Cancel with a
                // different question.
                switch (repCtx.GuessAction)
                {
                    case GuessAction.ClearModifier:
                        stText = Strings.NWLClearOrLeave;
                        promptResult = PromptResult.Yes;
                        break;
                    case GuessAction.LeaveAsIs:
						stText = Strings.NWLClearOrLeave;
						promptResult = PromptResult.No;
                        break;
                    case GuessAction.TransferRight:
                        stText = Strings.NWLTransferOrLeave;
                        promptResult = PromptResult.Yes;
                        promptChoice = PromptChoice.OKCancel;
                        break;
                }

                if (!string.IsNullOrEmpty(repCtx.Hint))
                {
                    stText += "\r\n\r\n" + repCtx.Hint;
                }
                // The user's answer replaces the preset. Cancel skips all changes. No still marks
                // the item fixed, removes the object's messages and saves it, but leaves the
                // modifiers unchanged. Yes or OK applies the guessed action as well.
                promptResult = Common.ShowPrompt(stText, promptChoice, promptResult, "NWLAuthorizeModifier");
                if (promptResult != PromptResult.Cancel)
                {
                    try
                    {
						// The changes below are made on this object and only take effect through
						// the SetObject call after the item search.
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

                        Debug.Assert(mo != null); // muss ja funktionieren

                        Debug.Assert(APEnvironment.ObjectMgr.IsObjectToModify(mo));
                        
                        if (mo.Object.EmbeddedObjects.Length > 0)
                        {
							// The last embedded object is treated as the network-list
							// implementation. If it is not an INWLImplementationObject2, nothing
							// is changed or saved.
							INWLImplementationObject2 nwimp2 = mo.Object.EmbeddedObjects[mo.Object.EmbeddedObjects.Length - 1] as INWLImplementationObject2;
                            if (nwimp2 != null)
                            {                                
								// find item
								NWLItemFinder finder = new NWLItemFinder(repCtx.ItemId);
								// The visitor walks the whole implementation and lets the finder
								// pick out the item whose id equals RepairContext.ItemId.
								NWLItemVisitor visitor = new NWLItemVisitor(finder);
								nwimp2.Accept(visitor);
								if (finder.Item != null)
								{
									// Only box-tree items get their flags changed and their
									// messages removed. For any other found item, or for no item
									// at all, the object is still saved unchanged.
									IBoxTree flagsItem = finder.Item as IBoxTree;
									if (flagsItem != null)
									{
                                        (flagsItem.Flags as Flags).Fixed = true;
										// On No, the only change to the item is the Fixed mark set
										// above.
										if (promptResult == PromptResult.Yes || promptResult == PromptResult.OK)
										{
											// Both of these actions replace the item's flags with
											// a fresh Flags, so a Yes answer clears the modifiers
											// even for LeaveAsIs.
											if (repCtx.GuessAction == GuessAction.ClearModifier || repCtx.GuessAction == GuessAction.LeaveAsIs)
											{
												(flagsItem.Flags as IFlags2).CopyFrom(new Flags());
											}
											else if (repCtx.GuessAction == GuessAction.TransferRight && repCtx.ParentItemId != -1)
											{
												// A ParentItemId of -1 means there is no parent, so
												// the transfer is skipped. Otherwise the parent is
												// located with a second full walk.
												NWLItemFinder parentFinder = new NWLItemFinder(repCtx.ParentItemId);
												NWLItemVisitor parentVisitor = new NWLItemVisitor(parentFinder);
												nwimp2.Accept(parentVisitor);
												if (parentFinder.Item != null)
												{
													IBoxTree parentItem = parentFinder.Item as IBoxTree;
													if (parentItem != null)
													{
														IBoxTreeBox6 box = flagsItem as IBoxTreeBox6;
														// The index must lie inside the box's input list.
														// For example, IndexInParent 1 with three inputs
														// copies the parent's flags onto input 1 and then
														// clears the parent's flags, which moves the
														// modifier.
														if (box != null && repCtx.IndexInParent < box.InputItemList.Length)
														{
															IFlags2 inputFlags = new Flags();
															inputFlags.CopyFrom(parentItem.Flags as IFlags2);
															box.SetInputFlag(repCtx.IndexInParent, inputFlags);
															(parentItem.Flags as IFlags2).CopyFrom(new Flags());
														}
													}
												}
											}
										}

										// Works on a copy of every message in the format-check
										// category. Iterating backwards keeps RemoveAt from
										// shifting indices that have not yet been visited: with
										// three entries, removing index 2 and then index 1 leaves
										// index 0 intact.
										LList<IMessage> allMessages = new LList<IMessage>(APEnvironment.MessageStorage.GetMessages(NWLSystemInterface.s_formatCheckMessageCategory));
										for (int i = allMessages.Count - 1; i >= 0; --i)
										{
											if (allMessages[i].ObjectGuid == _objectGuid)
											{
												allMessages.RemoveAt(i);
											}
										}
										// The storage is cleared and refilled from the filtered
										// copy. Every message for this object, including this one,
										// disappears, while messages for other objects are kept in
										// their original order.
										APEnvironment.MessageStorage.ClearMessages(NWLSystemInterface.s_formatCheckMessageCategory);
										foreach (IMessage im in allMessages)
										{
                                            APEnvironment.MessageStorage.AddMessage(NWLSystemInterface.s_formatCheckMessageCategory, im);
                                        }
									}
                                }

								APEnvironment.ObjectMgr.SetObject(mo, true, null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception is reported only as its message text. If it occurs before
                        // SetObject, the object is not written back.
                        APEnvironment.Engine.MessageService.Error(ex.Message);
                    }
                }

            }
        }
    }

	/// <summary>
    /// Type guid attribute implementing the IMessageCategory interface.
    /// </summary>
    [TypeGuid("{207897CA-D9E6-4537-9118-DF228A267919}")]
    public class NWLAutoFormatCorrectionResultsMessageCategory : IMessageCategory
    {
        #region IMessageCategory members
        /// <summary>
        /// The attribute's text.
        /// </summary>
        public string Text
        {
            // The category's display text is read from the localized string resources on every
            // get.
            get { return Strings.NWLAutoFormatCorrectionMessageCategory; }
        }

        /// <summary>
        /// Returns null.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }
        #endregion
    }
	
    /// <summary>
    /// Helper class to implement the IMessage interface.
    /// </summary>
    public class NWLAutoFormatCorrectionResultsCheckMessage : IMessage
    {
        #region fields
        string _stText;
        Severity _severity;
        int _nProjectHandle;
        Guid _objectGuid;        
        #endregion
        
        #region Konstruktoren
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="nProjectHandle">Project Handle</param>
        /// <param name="objectGuid">Guid of the object the message belongs to.</param>
        /// <param name="stText">Message text.</param>
        /// <param name="severity">Severity.</param>
        public NWLAutoFormatCorrectionResultsCheckMessage(int nProjectHandle, Guid objectGuid, string stText,
            Severity severity)
        {
            this._nProjectHandle = nProjectHandle;
            this._objectGuid = objectGuid;
            this._stText = stText;
            this._severity = severity;
        }
        #endregion

        #region IMessage Member
        #region ProjectHandle
        public int ProjectHandle { get { return _nProjectHandle; } }
        #endregion

        #region ObjectGuid
        public System.Guid ObjectGuid { get { return _objectGuid; } }
        #endregion
        
        #region Position
        /// <summary>
        /// Unlike the format-check message, no stored position exists here, and the value is fixed
        /// at -1.
        /// </summary>
        public long Position { get { return -1; } }
        #endregion

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }
                    
        #region Text
        public string Text { get { return _stText; } }
        #endregion

        #region Severity
        public Severity Severity
        {
            get { return _severity; }
        }
        #endregion
        #endregion

    }

}
