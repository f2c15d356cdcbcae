/*
 * Rewrites objects while they are pasted in the structured view: ordinary property accessors and
 * methods become interface ones when the target is an interface, and interface accessors and
 * methods get implementations when the target is a POU or, for accessors, a GVL. CheckInstance
 * creates one instance, whose constructor subscribes OnSVNodesPastingInterception to the object
 * manager's pasting event. For each paste the handler finds the nearest non-folder object above
 * the selected node, classifies it, and replaces matching entries of ObjectsToPaste in place.
 * Declining a prompt, cancelling the language dialog or any exception empties ObjectsToPaste for
 * the whole paste.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.VarDeclObject;


namespace PELTELOR.ElreVia.POUObject
{
	internal class CopyPasteHelper
	{
		/// <summary>
		/// CheckInstance creates an instance only while this is null, so repeated CheckInstance
		/// calls attach the handler once.
		/// </summary>
		private static CopyPasteHelper _instance;

		public CopyPasteHelper()
		{
			// If the object manager offers no interception, no handler is attached and pastes are
			// not rewritten.
			if (APEnvironment.ObjectMgr is ISVInterceptionProvider provider)
			{
				provider.SVNodesPastingInterception += new SVNodesPastingInterceptionHandler(OnSVNodesPastingInterception);
			}
		}

		/// <summary>
		/// Starts at the given node and climbs past folders to the first real object, returning its
		/// meta object stub; returns null when GetNode gives null or only folders lie above.
		/// </summary>
		private IMetaObjectStub GetTargetObject(IStructuredView sview, int nProjectHandle, Guid SelectedNodeGuid)
		{			
			IMetaObjectStub destination = null;
			ISVNode node = sview.GetNode(SelectedNodeGuid);
			while (node != null && node.IsFolder)
				node = node.Parent;
			if (node != null)
				destination = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, node.ObjectGuid);
			return destination;
		}

		/// <summary>
		/// True when the object has no parent node, or when its parent chain, after skipping pasted
		/// folders, leaves the set of pasted objects. For example, an accessor pasted together with
		/// its property finds the property in objects and is not a root; an accessor copied alone
		/// is.
		/// </summary>
		private bool IsRootObject(IPastedObject pastedobject, System.Collections.Hashtable objects)
		{
			if (pastedobject.ParentSVNodeGuid == Guid.Empty)
				return true;
			do 
			{ 
				pastedobject = objects[pastedobject.ParentSVNodeGuid] as IPastedObject;
			}
			while (pastedobject != null && pastedobject.Object is Core.Objects.IFolderObject);
			return pastedobject == null || pastedobject.Object is Core.Objects.IFolderObject;
		}

		private void OnSVNodesPastingInterception(object sender, SVNodesPastingEventArgs e)
		{
			try 
			{
				// Shared by both "implementations will be lost" prompts, so after one Yes later
				// conversions in the same paste are not asked about again.
				bool bAskForConfirmation = true;
				// Chosen at most once per paste through the language dialog and reused for every
				// object that needs a new implementation.
				IImplementationObjectFactory factory = null;
				IStructuredView sview = sender as IStructuredView;
				if (e.SelectedNodeGuid != Guid.Empty && sview != null)
				{
					IMetaObjectStub destination = GetTargetObject(sview, e.ProjectHandle, e.SelectedNodeGuid);
					if (destination != null)
					{
						bool bTargetInterfaceAvailable = typeof(IInterfaceObject).IsAssignableFrom(destination.ObjectType);
						bool bTargetPropertyAvailable = typeof(IPropertyObject).IsAssignableFrom(destination.ObjectType);
						bool bTargetMethodAvailable = typeof(IPOUObject).IsAssignableFrom(destination.ObjectType);
						bool bTargetGVLAvailable = typeof(PELTELOR.ElreVia.GVLObject.IGVLObject).IsAssignableFrom(destination.ObjectType);
						// None of these targets needs a conversion, so the paste goes ahead
						// untouched.
						if (!bTargetInterfaceAvailable && !bTargetPropertyAvailable && !bTargetMethodAvailable && !bTargetGVLAvailable)
							return;
						// handle situation where interface method is destinated into property
						if (bTargetPropertyAvailable)
						{
							// On a property target the flags are recomputed for the object above
							// it, so a property inside an interface counts as an interface target;
							// if none is found they keep their values for the property itself.
							IMetaObjectStub destinationParent = GetTargetObject(sview, e.ProjectHandle, destination.ParentObjectGuid);
							if (destinationParent != null)
							{
								bTargetInterfaceAvailable = typeof(IInterfaceObject).IsAssignableFrom(destinationParent.ObjectType);
								bTargetMethodAvailable = typeof(IPOUObject).IsAssignableFrom(destinationParent.ObjectType);
								bTargetGVLAvailable = typeof(PELTELOR.ElreVia.GVLObject.IGVLObject).IsAssignableFrom(destinationParent.ObjectType);
							}
						}

						// Keyed by ObjectGuid so IsRootObject can find a pasted object's parent
						// among the pasted items.
						System.Collections.Hashtable objects = new System.Collections.Hashtable();
						foreach (IPastedObject p in e.ObjectsToPaste)
						{
							objects[p.ObjectGuid] = p;
						}
						foreach (IPastedObject pastedobject in e.ObjectsToPaste)
						{
							if (TypeGuidAttribute.FromObject(pastedobject.Object).Guid == APEnvironment.PropertyAccessorObjectTypeGuid)
							{
								bool bIsRootObject = IsRootObject(pastedobject, objects);
								// Either the accessor alone is pasted onto a property of an
								// interface, or it arrives inside a pasted property placed
								// straight under an interface.
								if ((bTargetPropertyAvailable && bIsRootObject && bTargetInterfaceAvailable) ||
									(!bTargetPropertyAvailable && bTargetInterfaceAvailable && !bIsRootObject))
								{
									if (bAskForConfirmation)
                                    {
                                        if (APEnvironment.MessageService.Prompt(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Prompt_ImplementionsWillBeLost"), PromptChoice.YesNo, PromptResult.Yes, "Prompt_ImplementionsWillBeLost") == PromptResult.Yes)
										{
											bAskForConfirmation=false;
										}
										else
										{
                                            e.ObjectsToPaste.Clear();
											return;
										}
									}
									// Only the get/set flag survives, because the replacement
									// accessor is created fresh.
									bool isGetAccessor = (pastedobject.Object as IPropertyAccessorObject).IsGetAccessor;
									pastedobject.Object = APEnvironment.CreateInterfacePropertyAccessorObject();
									(pastedobject.Object as IInterfacePropertyAccessorObject).IsGetAccessor = isGetAccessor;
								}
							}
							else if (TypeGuidAttribute.FromObject(pastedobject.Object).Guid == APEnvironment.InterfacePropertyAccessorObjectTypeGuid)
							{
								bool bIsRootObject = IsRootObject(pastedobject, objects);
								if ((bTargetPropertyAvailable && bIsRootObject && (bTargetMethodAvailable || bTargetGVLAvailable)) ||
									(!bTargetPropertyAvailable && (bTargetMethodAvailable || bTargetGVLAvailable) && !bIsRootObject))
								{
									if (factory == null)
									{
										SelectImplementationLanguageDialog dlg = new SelectImplementationLanguageDialog(true);
										if (dlg.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK && dlg.Factory != null)
										{
											factory = dlg.Factory;
										}
										else
										{                                            
											e.ObjectsToPaste.Clear();
											return;
										}
									}
									bool isGetAccessor = (pastedobject.Object as IInterfacePropertyAccessorObject).IsGetAccessor;
									IPropertyAccessorObject accessor = APEnvironment.CreatePropertyAccessorObject();
									accessor.IsGetAccessor = isGetAccessor;
									// Each converted accessor gets its own implementation from the
									// shared factory and an empty VAR/END_VAR declaration.
									accessor.Implementation = factory.Create();
									(accessor.Interface as ITextVarDeclObject).TextDocument.Text = "VAR\r\nEND_VAR\r\n";
									pastedobject.Object = accessor;
								}
							}
							else if (TypeGuidAttribute.FromObject(pastedobject.Object).Guid == APEnvironment.POUMethodObjectTypeGuid)
							{
								// A method pasted straight under an interface becomes an interface
								// method that keeps only its declaration text.
								if (!bTargetPropertyAvailable && bTargetInterfaceAvailable)
								{
									if (bAskForConfirmation)
                                    {
                                        if (APEnvironment.MessageService.Prompt(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Prompt_ImplementionsWillBeLost"), PromptChoice.YesNo, PromptResult.Yes, "Prompt_ImplementionsWillBeLost") == PromptResult.Yes)
										{
											bAskForConfirmation=false;
										}
										else
										{
                                            e.ObjectsToPaste.Clear();
											return;
										}
									}
									IInterfaceMethodObject interface_ = APEnvironment.CreateInterfaceMethodObject();
									(interface_.Interface as ITextVarDeclObject).TextDocument.Text = 
										((pastedobject.Object as IPOUMethodObject).Interface as ITextVarDeclObject).TextDocument.Text;
									pastedobject.Object = interface_;
								}
							}
							else if (TypeGuidAttribute.FromObject(pastedobject.Object).Guid == APEnvironment.InterfaceMethodObjectTypeGuid &&
								IsRootObject(pastedobject, objects) && !bTargetPropertyAvailable)
							{
								// Only root interface methods pasted onto a POU are converted;
								// with an interface or GVL target nothing changes.
								if (bTargetMethodAvailable)
								{
									if (factory == null)
									{
										SelectImplementationLanguageDialog dlg = new SelectImplementationLanguageDialog(true);
										if (dlg.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK && dlg.Factory != null)
										{
											factory = dlg.Factory;
										}
										else
										{
                                            e.ObjectsToPaste.Clear();
											return;
										}
									}
									IPOUMethodObject method = APEnvironment.CreatePOUMethodObject();
									(method.Interface as ITextVarDeclObject).TextDocument.Text = 
										((pastedobject.Object as IInterfaceMethodObject).Interface as ITextVarDeclObject).TextDocument.Text;
									method.Implementation = factory.Create();
									pastedobject.Object = method;
								}
							}
						}
					}
				}
			}
            catch(Exception ex)
            {
                // The whole paste is emptied, including objects already converted.
                APEnvironment.MessageService.Error(ex.Message, "PasteError", ex);
                e.ObjectsToPaste.Clear();
            }
		}

		public static void CheckInstance()
		{
			if (CopyPasteHelper._instance == null)
				CopyPasteHelper._instance = new CopyPasteHelper();
		}
	}
}
