/*
 * Deletes a set of library items as one undoable step. Redo deletes each id through the control
 * and turns every returned item into a snapshot, managed, unmanaged or placeholder, that holds
 * what is needed to add it back. Undo calls ReAdd on each snapshot and keeps the new ids. The
 * action alternates between two states: _itemIds set and _removedLibraries null before Redo, and
 * the reverse after it, so each method throws when called out of turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class RemoveLibrariesAction : AbstractLibManAction
    {
		/// <summary>
		/// Ids to delete; null while the snapshots are held.
		/// </summary>
		private long[] _itemIds;
		/// <summary>
		/// Snapshots of the deleted items, filled by Redo and cleared by Undo.
		/// </summary>
		private AbstractRemovedLibrary[] _removedLibraries;

        public RemoveLibrariesAction(LibManControl control, long[] itemIds)
            : base(control)
        {
            if (itemIds == null) {
                throw new ArgumentNullException("itemIds");
            }
            _itemIds = itemIds;
        }

        public override object Undo()
        {
			if (_removedLibraries == null) {
				throw new InvalidOperationException("This action has never been redone.");
			}
			// The ids returned by ReAdd replace the old ones, so the next Redo deletes the items
			// as they were re-added.
			_itemIds = new long[_removedLibraries.Length];
			for (int i = 0; i < _removedLibraries.Length; ++i) {
				_itemIds[i] = _removedLibraries[i].ReAdd(Control);
			}

			// removed item references become invalid here, so don't use them anymore.
			_removedLibraries = null;

            return _itemIds;
        }

        public override object Redo()
        {
			if (_itemIds == null) {
				throw new InvalidOperationException("This action has never been undone.");
			}
			LList<AbstractRemovedLibrary> removedLibraries = new LList<AbstractRemovedLibrary>();
            for (int i = 0; i < _itemIds.Length; ++i) {
                // When DoDelete returns null for an id, that id gets no snapshot, so Undo does not
                // bring it back.
                ILibManItem libManItem = Control.DoDelete(_itemIds[i]);
                if (libManItem != null) {
                    ExtendedLibManItemAttributes attributes = ExtendedLibManItemAttributes.CreateFromItem(libManItem);

					// Parameter values are read only from items implementing ILibManItem3 and stay
					// null otherwise.
					IDictionary<string, IExpression> parameterValues = null;
					if (libManItem is ILibManItem3) {
						parameterValues = ((ILibManItem3)libManItem).GetParameterValues();
					}

                    if (libManItem is IManagedLibManItem) {
                        removedLibraries.Add(new RemovedManagedLibrary(libManItem.Id, libManItem.Name, libManItem.Namespace, attributes, parameterValues));
                    } else if (libManItem is IUnmanagedLibManItem) {
                        // A plain unmanaged item has no converter, so Guid.Empty is stored; a
                        // converted item, in the next branch, keeps its project converter factory
                        // guid and is re-added through the same unmanaged snapshot type.
                        removedLibraries.Add(new RemovedUnmanagedLibrary(libManItem.Id, ((IUnmanagedLibManItem)libManItem).Path, Guid.Empty, libManItem.Namespace, attributes));
                    } else if (libManItem is IConvertedLibManItem) {
                        removedLibraries.Add(new RemovedUnmanagedLibrary(libManItem.Id, ((IConvertedLibManItem)libManItem).Path, ((IConvertedLibManItem)libManItem).ProjectConverterFactoryGuid, libManItem.Namespace, attributes));
                    } else if (libManItem is IPlaceholderLibManItem) {
						string redirection = null;
						ILibManObject5 libMan = Control.GetLibManObject(true) as ILibManObject5;
						IPlaceholderRedirection placeholderRedirection = libMan != null ? libMan.PlaceholderRedirection : null;
						string placeholderName = ((IPlaceholderLibManItem)libManItem).PlaceholderName;
                        // If the redirection was set for this placeholder and if this is the only occurrence of this placeholder, then remove the redirection
                        if (placeholderRedirection != null && placeholderRedirection.GetRedirectedPlaceholderResolution(placeholderName) != null
                            && !libMan.GetAllLibraries(true).OfType<IPlaceholderLibManItem>().Where(plmi => plmi.PlaceholderName == placeholderName).Any()) {
                            // This check runs after the item is deleted, so finding no remaining
                            // placeholder with this name means this was the last one; the
                            // redirection is saved for ReAdd and then cleared.
                            redirection = placeholderRedirection.GetRedirectedPlaceholderResolution(placeholderName);
                            placeholderRedirection.SetRedirectedPlaceholderResolution(placeholderName, null);
                        }
                        // Items that are not IPlaceholderLibManItem2 get Guid.Empty as resolver.
                        Guid resolverGuid = libManItem is IPlaceholderLibManItem2 ? ((IPlaceholderLibManItem2)libManItem).ResolverGuid : Guid.Empty;
                        removedLibraries.Add(new RemovedPlaceholderLibrary(libManItem.Id, libManItem.Name, ((IPlaceholderLibManItem)libManItem).DefaultResolution, resolverGuid, 
                            redirection, libManItem.Namespace, attributes, parameterValues));
                    } else {
                        // Any other item type stops Redo here with an exception, before _itemIds
                        // and _removedLibraries are updated.
                        throw new InvalidOperationException("Unknown library type.");
                    }
                }
            }
			// Clearing the ids makes a second Redo throw until Undo has run.
			_itemIds = null;
			_removedLibraries = removedLibraries.ToArray();
            return null;
        }

		/// <summary>
		/// Base for the snapshots: it stores the fields that every item type shares, and ReAdd puts
		/// the item back through the control and returns its id.
		/// </summary>
		private abstract class AbstractRemovedLibrary
		{
			protected long _nItemId;
			protected string _stNamespace;
			protected ExtendedLibManItemAttributes _attributes;
			protected IDictionary<string, IExpression> _parameterValues;

			public AbstractRemovedLibrary(long nItemId, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues)
			{
				_nItemId = nItemId;
				_stNamespace = stNamespace;
				_attributes = attributes;
				_parameterValues = parameterValues;
			}

			/// <summary>
			/// Each ReAdd passes the stored id to the control's add method and returns the id that
			/// call gives back.
			/// </summary>
			public abstract long ReAdd(LibManControl control);
		}

		private class RemovedManagedLibrary : AbstractRemovedLibrary
		{
			private string _stLibrary;

			/// <summary>
			/// stLibrary comes from the item's Name in Redo.
			/// </summary>
			public RemovedManagedLibrary(long nItemId, string stLibrary, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues)
				: base(nItemId, stNamespace, attributes, parameterValues)
			{
				_stLibrary = stLibrary;
			}

			public override long ReAdd(LibManControl control)
			{
				if (control == null) {
					throw new ArgumentNullException("control");
				}
				// add the removed library without making it a placeholder
				return control.DoAddManagedLibrary(_nItemId, _stLibrary, _stNamespace, _attributes, _parameterValues, false);
			}
		}

		private class RemovedUnmanagedLibrary : AbstractRemovedLibrary
		{
			private string _stPath;
			private Guid _projectConverterFactoryGuid;

			/// <summary>
			/// Parameter values are not kept for unmanaged or converted items, so the base gets
			/// null.
			/// </summary>
			public RemovedUnmanagedLibrary(long nItemId, string stPath, Guid projectConverterFactoryGuid, string stNamespace, ExtendedLibManItemAttributes attributes)
				: base(nItemId, stNamespace, attributes, null)
			{
				_stPath = stPath;
				_projectConverterFactoryGuid = projectConverterFactoryGuid;
			}

			public override long ReAdd(LibManControl control)
			{
				if (control == null) {
					throw new ArgumentNullException("control");
				}
				// add the removed library apparently like it has been read from project file.
				return control.DoAddUnmanagedLibrary(_nItemId, _stPath, _projectConverterFactoryGuid, _stNamespace, _attributes);
			}
		}

        private class RemovedPlaceholderLibrary : AbstractRemovedLibrary
        {
            private string _stPlaceholderName;
            private string _stDefaultResolution;
            private Guid _resolverGuid;
            private string _removedPlaceholderRedirection;

            public RemovedPlaceholderLibrary(long nItemId, string stPlaceholderName, string stDefaultResolution, Guid resolverGuid, string removedPlaceholderRedirection,
                string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues)
                : base(nItemId, stNamespace, attributes, parameterValues)
            {
                // A leading '#' is stripped from the name, so "#Lib" becomes "Lib", and this
                // stripped name is used both to add the placeholder back and to restore its
                // redirection.
                _stPlaceholderName = stPlaceholderName.TrimStart('#');
                _stDefaultResolution = stDefaultResolution;
                _resolverGuid = resolverGuid;
                _removedPlaceholderRedirection = removedPlaceholderRedirection;
            }

            public override long ReAdd(LibManControl control)
            {
                if (control == null) {
                    throw new ArgumentNullException("control");
                }
                // add the removed library apparently like it has been read from project file.
                long nNewItemId = control.DoAddPlaceholderLibrary(_nItemId, _stPlaceholderName, _stDefaultResolution, _resolverGuid, _stNamespace, _attributes);
                // A redirection is present only when Redo removed it because this was the last
                // placeholder of that name; it is restored after the item is re-added.
                if(_removedPlaceholderRedirection != null)
                {
                    ILibManObject5 libMan = control.GetLibManObject(true) as ILibManObject5;
                    IPlaceholderRedirection placeholderRedirection = libMan != null ? libMan.PlaceholderRedirection : null;
                    // If the lib-man object is not an ILibManObject5 or has no redirection, the
                    // saved redirection is dropped without notice.
                    if(placeholderRedirection != null)
                    {
                        placeholderRedirection.SetRedirectedPlaceholderResolution(_stPlaceholderName, _removedPlaceholderRedirection);
                    }
                }
                return nNewItemId;
			}
		}
    }
}
