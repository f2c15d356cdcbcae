/*
 * Provides the visual editor's commands with shared helpers: finding visual objects, running one
 * command across all of them, and working out from the frame's views which visual editor is
 * showing and whether a menu action is enabled. ExecuteForAllVisualObjects collects the visual
 * meta objects. It then either refreshes each object's language model or checks the object out,
 * runs the command on it and writes it back, and gathers every failure into one error message.
 * ProjectHasVisualizations caches whether the primary project holds any visual objects. Its first
 * read subscribes to object add/remove and project-switch events so the cache is recomputed later.
 * The nested helpers decide enabled states from the selection count and online state of the editor
 * that CurrentOpenVisualEditorWithinCompoundElementList finds. The file also holds a command
 * category and a paint command stream that enumerates an array.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.PlugIns;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualObject;

using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.VisualEditor
{
	abstract class VisualCommandHelper
	{
		#region Public methods

		/// <summary>
		/// Runs cmd once per visual object. A progress display appears only when
		/// cmd.LenghtyOperation is set, and a failure on one object does not stop the loop.
		/// </summary>
		public static void ExecuteForAllVisualObjects( IVisualObjectCommand cmd )
		{
			// With RefreshLanguageModelOnly set, library projects are included as well as the
			// primary project; the objects come back read-only.
			ICollection<IMetaObject> metaObjects = AllVisualMetaObjects( cmd.RefreshLanguageModelOnly );
			IProgressCallback iProgress = null;
			try
			{
				if( cmd.LenghtyOperation )
				{
					iProgress = SystemInstances.Engine.StartLengthyOperation();
					// The loop never checks for cancellation, so the progress display is made
					// non-abortable.
					iProgress.Abortable = false;
					// The task length is the number of objects, but progress only advances in the
					// modify branch, so a refresh-only run does not move it.
					iProgress.NextTask( cmd.LenghtyOperationTitle, metaObjects.Count, SystemInstances.Engine.ResourceManager.GetString( typeof( Strings ), "Unit_Visualizations" ) );
				}
				// Messages are collected here so that all objects are processed before a single
				// error report is shown.
				ArrayList errorMsgList = new ArrayList();
				foreach( IMetaObject metaObject in metaObjects )
				{
					IMetaObject metaObjToModify = null;
					try
					{
						if( cmd.RefreshLanguageModelOnly )
						{
							// The cast expects the object to implement ILanguageModelProvider; if
							// it does not, the InvalidCastException is caught below and its
							// message is collected.
							SystemInstances.LanguageModelMgr.PutLanguageModel( (ILanguageModelProvider)metaObject.Object, false );
						}
						else
						{
							// Kept in metaObjToModify so the finally block can write the object
							// back even when Execute throws.
							metaObjToModify = SystemInstances.ObjectMgr.GetObjectToModify( metaObject );
							IVisualObject visualObject = (IVisualObject)metaObjToModify.Object;
							cmd.Execute( visualObject );
							if( iProgress != null )
							{
								iProgress.TaskProgress( visualObject.MetaObject.Name );
							}
						}
					}
					catch( Exception e )
					{
						errorMsgList.Add( e.Message );
					}
					finally
					{
						if( metaObjToModify != null )
						{
							// Writes the checked-out object back whether or not the command
							// succeeded, so no object stays checked out after a failure.
							SystemInstances.ObjectMgr.SetObject( metaObjToModify, true );
						}
					}
				}
				if( errorMsgList.Count > 0 )
				{
					// Combines the collected messages under a heading string from the resources
					// into one message box text.
					string msg = Utilities.BuildMessageBoxText( errorMsgList, SystemInstances.Engine.ResourceManager.GetString( typeof( Strings ), "FollowingProblemsOccured" ), 10 );
					SystemInstances.MessageService.Error( msg, "VisualEditor_ExecuteForAllVisualObjects_Error" );
				}
			}
			finally
			{
				if( iProgress != null )
				{
					// Finishing in the outer finally closes the progress display even if an
					// exception escapes the loop.
					iProgress.Finish();
				}
			}
		}

		/// <summary>
		/// The first flag guards the one-time event subscription; the second field holds the last
		/// computed answer.
		/// </summary>
		static bool _bFirstCallForCaching = true;
		static bool _projectHasVisusCache = false;

		public static bool ProjectHasVisualizations
		{
			get
			{
				// On the first read, the handlers are subscribed and the cache is computed once.
				// Every later read returns the cached value without scanning the project.
				if( _bFirstCallForCaching )
				{
					SystemInstances.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler( OnObjectRemoved );
					SystemInstances.ObjectMgr.ObjectAdded += new ObjectEventHandler( OnObjectAdded );
					SystemInstances.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler( OnProjectSwitched );

					UpdateHasVisusCache();
					_bFirstCallForCaching = false;
				}
				return _projectHasVisusCache;
			}
		}

		/// <summary>
		/// Returns an empty array when no visual editor is active, so callers never get null.
		/// </summary>
		public static string[] GetAvailableElements()
		{
			if( CurrentOpenVisualEditorWithinCompound != null )
			{
				return CurrentOpenVisualEditorWithinCompound.ObjectManager.AvailableElements;
			}
			return new string[] { };
		}

		/// <summary>
		/// An unknown element name does nothing; without an active editor, the lookup is skipped
		/// entirely.
		/// </summary>
		public static void AddVisualElement( string stName )
		{
			VisualEditor editor = CurrentOpenVisualEditorWithinCompound;
			if( editor != null )
			{
				IVisualElementIdentification visElemIdent = VisualObjectManager.Singleton.FindVisualElementIdentification( stName );
				if( visElemIdent != null )
				{
					editor.AddVisualElement( new VisualElementCreatorByName( visElemIdent.TypeName, stName ), null, true );
				}
			}
		}

		public static bool VisualEditorActiveWithinCompound
		{
			get
			{
				return ( null != CurrentOpenVisualEditorWithinCompound );
			}
		}

		public static bool VisualEditorActive
		{
			get
			{
				return ( null != CurrentOpenVisualEditor );
			}
		}

		public static bool CompoundVisualEditorActive
		{
			get
			{
				return ( null != CurrentOpenCompoundVisualEditorActive );
			}
		}

		#endregion



		#region Helper methods

		/// <summary>
		/// The primary project is always scanned; bInclLibs adds projects marked Library or
		/// carrying the CompiledLibrary attribute. For example, a primary project with 3 visual
		/// objects and a library with 2 yields 3 with false and 5 with true.
		/// </summary>
		private static ICollection<IMetaObject> AllVisualMetaObjects( bool bInclLibs )
		{
			List<IMetaObject> metaObjs = new List<IMetaObject>();

			foreach( IProject project in SystemInstances.Engine.Projects.Projects )
			{
                if (project.Primary || (bInclLibs && (project.Library || project.HasAttribute(ProjectAttributes.CompiledLibrary))))
				{
					foreach( Guid guid in SystemInstances.ObjectMgr.GetAllObjects( project.Handle ) )
					{
						IMetaObjectStub m = SystemInstances.ObjectMgr.GetMetaObjectStub( project.Handle, guid );
						// Filtering on the stub's type means only matching objects are fetched for
						// reading.
						if( typeof( IVisualObject ).IsAssignableFrom( m.ObjectType ) )
						{
							metaObjs.Add( SystemInstances.ObjectMgr.GetObjectToRead( m.ProjectHandle, m.ObjectGuid ) );
						}
					}
				}
			}
			return metaObjs;
		}

		/// <summary>
		/// Scans only the primary project and returns an empty array when there is none.
		/// </summary>
		public static IMetaObjectStub[] AllVisualMetaObjectStubs
		{
			get
			{
				IObjectManager objMgr = SystemInstances.ObjectMgr;
				IProject primaryOrStandaloneProject = SystemInstances.Engine.Projects.PrimaryProject;
				if( null == primaryOrStandaloneProject )
					return new IMetaObjectStub[ 0 ];
				int primaryProjectHandle = primaryOrStandaloneProject.Handle;
				Guid[] allPrimaryObjectGuids = objMgr.GetAllObjects( primaryProjectHandle );
				ArrayList visualStubs = new ArrayList();
				foreach( Guid guid in allPrimaryObjectGuids )
				{
					IMetaObjectStub stub = objMgr.GetMetaObjectStub( primaryProjectHandle, guid );
					if( typeof( IVisualObject ).IsAssignableFrom( stub.ObjectType ) )
					{
						visualStubs.Add( stub );
					}
				}
				IMetaObjectStub[] ret = new IMetaObjectStub[ visualStubs.Count ];
				visualStubs.CopyTo( ret );
				return ret;
			}
		}

		/// <summary>
		/// Offline means the editor's OnlineApplication is Guid.Empty; with no editor found, the
		/// result is false.
		/// </summary>
		public static bool IsCurrentOpenVisualEditorWithinCompoundOffline()
		{
			VisualEditor editor = CurrentOpenVisualEditorWithinCompoundElementList;
			if( null != editor )
				if( editor.OnlineState.OnlineApplication == Guid.Empty )
					return true;
			return false;
		}

		/// <summary>
		/// Returns the active VisualEditor itself, or the inner editor of an active compound
		/// editor, but only while that compound editor's visual editor part is active.
		/// </summary>
		public static VisualEditor CurrentOpenVisualEditorWithinCompound
		{
			get
			{
				if( null == SystemInstances.Engine.Frame ) return null;
				if( SystemInstances.Engine.Frame.ActiveView is VisualEditor ) return (VisualEditor)SystemInstances.Engine.Frame.ActiveView;
				CompoundVisualEditor compoundVE = SystemInstances.Engine.Frame.ActiveView as CompoundVisualEditor;
				if( ( null != compoundVE ) && ( compoundVE.VisualEditorActive ) ) return compoundVE.VisualEditor as VisualEditor;
				return null;
			}
		}

		/// <summary>
		/// Unlike CurrentOpenVisualEditorWithinCompound, this also returns the inner editor while
		/// the compound editor shows its element list tab, so element-list actions can use the
		/// selection.
		/// </summary>
		public static VisualEditor CurrentOpenVisualEditorWithinCompoundElementList
		{
			get
			{
				if( null == SystemInstances.Engine.Frame ) return null;
				if( SystemInstances.Engine.Frame.ActiveView is VisualEditor ) return (VisualEditor)SystemInstances.Engine.Frame.ActiveView;
				CompoundVisualEditor compoundVE = SystemInstances.Engine.Frame.ActiveView as CompoundVisualEditor;
				if( null != compoundVE )
				{
					if( ( compoundVE.VisualEditorActive )
						|| ( compoundVE.IsTabPageShown( CompoundEditorTabPages.VisualElemList ) ) )
						return compoundVE.VisualEditor as VisualEditor;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns only a standalone VisualEditor that is the active view; an active compound
		/// editor gives null here.
		/// </summary>
		public static VisualEditor CurrentOpenVisualEditor
		{
			get
			{
				if( null == SystemInstances.Engine.Frame ) return null;
				if( SystemInstances.Engine.Frame.ActiveView is VisualEditor ) return (VisualEditor)SystemInstances.Engine.Frame.ActiveView;
				return null;
			}
		}

		public static CompoundVisualEditor CurrentOpenCompoundVisualEditorActive
		{
			get
			{
				if( null == SystemInstances.Engine.Frame ) return null;
				if( SystemInstances.Engine.Frame.ActiveView is CompoundVisualEditor ) return (CompoundVisualEditor)SystemInstances.Engine.Frame.ActiveView;
				return null;
			}
		}

		/// <summary>
		/// Checks EditorViewInFront rather than ActiveView, so it can find the compound editor even
		/// when another view has focus.
		/// </summary>
		public static CompoundVisualEditor CurrentlyOpenCompoundVisualEditorInFront
		{
			get
			{
				if( null == SystemInstances.Engine.Frame ) return null;
				if( SystemInstances.Engine.Frame.EditorViewInFront is CompoundVisualEditor ) return (CompoundVisualEditor)SystemInstances.Engine.Frame.EditorViewInFront;
				return null;
			}
		}

		/// <summary>
		/// True if any open editor view is a visual or compound visual editor, regardless of which
		/// view is active.
		/// </summary>
		public static bool CurrentlyOpenVisualEditor
		{
			get
			{
				if( null == SystemInstances.Engine.Frame )
					return false;
				IEditorView[] arrEditorView = SystemInstances.Engine.Frame.GetEditorViews();
				foreach( IEditorView editorView in arrEditorView )
				{
					if( editorView is VisualEditor || editorView is CompoundVisualEditor )
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Context menus follow the active-view rule; for main menus, the editor in front must be a
		/// visual or compound visual editor.
		/// </summary>
		public static bool IsVisualEditorCommandVisible( bool bContextMenu )
		{
			if( bContextMenu )
				return VisualEditorActiveWithinCompound;

			if( null == SystemInstances.Engine.Frame )
				return false;
			if( null == SystemInstances.Engine.Frame.EditorViewInFront )
				return false;
			if( !( SystemInstances.Engine.Frame.EditorViewInFront is VisualEditor ) &&
				!( SystemInstances.Engine.Frame.EditorViewInFront is CompoundVisualEditor ) )
				return false;
			return true;
		}

		private static void OnObjectAdded( object sender, ObjectEventArgs e )
		{
			UpdateHasVisusCache();
		}

		private static void OnObjectRemoved( object sender, ObjectRemovedEventArgs e )
		{
			UpdateHasVisusCache();
		}

		private static void OnProjectSwitched( PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject )
		{
			UpdateHasVisusCache();
		}

		/// <summary>
		/// Recomputed from the primary project only, on every add or remove of any object, whatever
		/// its type.
		/// </summary>
		private static void UpdateHasVisusCache()
		{
			_projectHasVisusCache = AllVisualMetaObjectStubs.Length > 0;
		}

		#endregion
		
		public abstract class SelectionHelper
		{
			public static bool IsAtLeastOneElementSelected
			{
				get
				{
					return AreAtLeastNElementsSelected( 1 );
				}
			}

			public static bool AreAtLeastTwoElementsSelected
			{
				get
				{
					return AreAtLeastNElementsSelected( 2 );
				}
			}

			/// <summary>
			/// Returns null when there is no editor or no current visual object, so callers must
			/// check for null.
			/// </summary>
			public static IVisualElem[] SelectedElementsIf
			{
				get
				{
					VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
					if( ( null == editor ) || ( null == editor.CurrentVisualObject ) )
					{
						return null;
					}
					return editor.CurrentVisualObject.VisualElemList.SelectedElements;
				}
			}

			/// <summary>
			/// Compares with &gt;=: for n = 2, a selection of 1 gives false and a selection of 2
			/// gives true.
			/// </summary>
			private static bool AreAtLeastNElementsSelected( int n )
			{
				VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
				if( null == editor )
				{
					return false;
				}
				return ( editor.SelectionCount >= n );
			}
		}

		public abstract class AlignmentHelper
		{
			public static bool Enabled
			{
				get
				{
					VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
					// Any connected online application disables alignment; otherwise at least two
					// selected elements are needed.
					if( null == editor || editor.OnlineState.OnlineApplication != Guid.Empty )
						return false;
					return ( editor.SelectionCount > 1 );
				}
			}
		}

		public abstract class VisualCommandTypeEnabledHelper
		{
			/// <summary>
			/// Liefert true zurück, wenn die Menüaktion für den Typ <paramref name="vcType"/> aktuell ausgeführt werden kann.
			/// </summary>
			/// <param name="vcType"><see cref="VisualCommandType"/></param>
			/// <returns>true, wenn die Menüaktion aktuell ausgeführt werden kann.</returns>
			public static bool Enabled( VisualCommandType vcType )
			{
				VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
				if( null == editor || editor.OnlineState.OnlineApplication != Guid.Empty )
					return false;

				switch( vcType )
				{
					case VisualCommandType.MakeVerticalSpacingEqual:
					case VisualCommandType.MakeHorizontalSpacingEqual:
						// Equalising spacing needs at least three elements, so that there are at
						// least two gaps to make equal.
						return ( editor.SelectionCount > 2 );

					case VisualCommandType.IncreaseHorizontalSpacing:
					case VisualCommandType.DecreaseHorizontalSpacing:
					case VisualCommandType.RemoveHorizontalSpacing:
					case VisualCommandType.IncreaseVerticalSpacing:
					case VisualCommandType.DecreaseVerticalSpacing:
					case VisualCommandType.RemoveVerticalSpacing:
						return ( editor.SelectionCount > 1 );
					
					case VisualCommandType.MakeSameWidth:
					case VisualCommandType.MakeSameHeigth:
					case VisualCommandType.MakeSameSize:
						if( editor.SelectionCount <= 1 )
						{
							return false;
						}
						else
						{
							// A single Polygon or Line anywhere in the selection disables the
							// size-matching commands.
							IVisualElem[] arrElems = editor.CurrentVisualObject.VisualElemList.SelectedElements;
							foreach( IVisualElem elem in arrElems )
							{
								//Polygon und Line nicht zulässig
								if( elem.ElementName == "Polygon" || elem.ElementName == "Line" )
								{
									return false;
								}
							}
							return true;
						}
					case VisualCommandType.SizeToGrid:
						// Unlike the size-matching commands, snapping to the grid needs only one
						// selected element.
						if( editor.SelectionCount == 0 )
						{
							return false;
						}
						else
						{
							IVisualElem[] arrElems = editor.CurrentVisualObject.VisualElemList.SelectedElements;
							foreach( IVisualElem elem in arrElems )
							{
								//Polygon und Line nicht zulässig
								if( elem.ElementName == "Polygon" || elem.ElementName == "Line" )
								{
									return false;
								}
							}
						}
						return true;

					// Command types not listed above are always disabled.
					default:
						return false;
				}
			}
		}

		public abstract class OrderHelper
		{
			public static bool Enabled
			{
				get
				{
					VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
					// Reordering needs an offline editor and a non-empty selection whose elements
					// share the same nested parent.
					if( null != editor	&& editor.OnlineState.OnlineApplication == Guid.Empty
						&& editor.SelectionCount > 0 && editor.HasSameNestedElementParent() )
						return true;
					return false;
				}
			}
		}
	}

	[TypeGuid( "{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}" )]
	public class VisualEditorCommandCategory : ICommandCategory
	{
		public static Guid Guid
		{
			get
			{
				// Reads the GUID from the TypeGuid attribute on this class on each call, so it
				// always matches the attribute declared above.
				return ( (TypeGuidAttribute)Attribute.GetCustomAttribute( typeof( VisualEditorCommandCategory ), typeof( TypeGuidAttribute ) ) ).Guid;
			}
		}

		public string Description
		{
			get
			{
				return _resourceMgr.GetString( "VisualEditorCommandCategoryDescription" );
			}
		}

		public string Text
		{
			get
			{
				return _resourceMgr.GetString( "VisualEditorCommandCategoryText" );
			}
		}

		/// <summary>
		/// Each instance creates its own resource manager over the Strings resources for the two
		/// display texts.
		/// </summary>
		System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager( typeof( Strings ) );
	}

	public class PaintCommandStream : System.Collections.IEnumerable
	{
		/// <summary>
		/// Starts from an empty array, so enumerating this stream yields nothing.
		/// </summary>
		public PaintCommandStream() : this( new IVisualPaintCommand[ 0 ] )
		{}

		public PaintCommandStream( IVisualPaintCommand[] cmds )
		{
			m_Commands = cmds;
		}

		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new CommandEnumerator( m_Commands );
		}

		#endregion

		private class CommandEnumerator : System.Collections.IEnumerator
		{
			private IVisualPaintCommand[] m_arrCommands;
			private int m_iIndex;

			public CommandEnumerator( IVisualPaintCommand[] cmds )
			{
				m_arrCommands = cmds;
				// Starts before the first element so that the first MoveNext moves to index 0.
				m_iIndex = -1;
			}

			#region IEnumerator Members

			public void Reset()
			{
				m_iIndex = -1;
			}

			public object Current
			{
				get
				{
					return m_arrCommands[ m_iIndex ];
				}
			}

			public bool MoveNext()
			{
				m_iIndex++;
				// For two commands, MoveNext returns true at indexes 0 and 1 and false at 2.
				return ( m_iIndex < m_arrCommands.Length );
			}

			#endregion
		}

		private IVisualPaintCommand[] m_Commands;
	}
}
