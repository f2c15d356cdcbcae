/*
 * Collects the schema updaters needed to bring one trend storage file up to date and hands them
 * out in target version order. Updaters tied to a version come from the factory and are kept at
 * most once per version, which a dictionary tracks. Updaters with an Undefined target, such as the
 * column enlarger and the version stamp updater, are added each time they are requested. Callers
 * add explicit updaters first; AddMissingUpdaters then fills version gaps and SortUpdates orders
 * the list before Updates is read.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater;
using PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
	internal sealed class TrendStorageUpdaterBundle
	{
		#region constructor
		internal TrendStorageUpdaterBundle( string stTrendStorageFileName )
		{
			_lstUpdater = new List<ITrendStorageUpdater>();
			_htVersionModifyingUpdater = new Dictionary<ETrendStorageVersions, ITrendStorageUpdater>();
			_stTrendStorageFileName = stTrendStorageFileName;
		}
		#endregion

		#region internal
		internal void Add( ETrendStorageVersions eTargetVersion )
		{
			System.Diagnostics.Debug.Assert( ETrendStorageVersions.Version3_TblTrendConfiguration <= eTargetVersion,
				String.Format( "{0}: unsupported version", eTargetVersion ) );

			// The factory returns null for versions it has no updater for, and such a version adds
			// nothing.
			ITrendStorageUpdater updater = TrendStorageUpdaterFactory.Instance.CreateInstance( eTargetVersion, _stTrendStorageFileName );
			if( null != updater )
			{
				Add( updater );
			}
		}

		internal void AddTblTrendDataEnlarger( int iCountColumnsCurr, int iCountColumnsMax )
		{
			System.Diagnostics.Debug.Assert( false == _bTblTrendDataEnlargerAdded,
											 "AddTblTrendDataEnlarger can be only called once" );
			ITrendStorageUpdater updater = TrendStorageUpdaterFactory.Instance.CreateInstance(
																					_stTrendStorageFileName,
																					iCountColumnsCurr,
																					iCountColumnsMax );
			Add( updater );
			_bTblTrendDataEnlargerAdded = true;
		}

		internal void AddTblVersionUpdater()
		{
			ITrendStorageUpdater updater = TrendStorageUpdaterFactory.Instance.CreateVersionUpdater( _stTrendStorageFileName );
			Add( updater );
		}

		/// <summary>
		/// Keeps the first updater for a given target version and drops later ones for the same
		/// version.
		/// </summary>
		private void Add( ITrendStorageUpdater trendStorageUpdater )
		{
			bool bAddUpdater = false;

			ETrendStorageVersions eTrendStorageVersion = trendStorageUpdater.TargetVersion;
			if( ETrendStorageVersions.Undefined == eTrendStorageVersion )
			{
				bAddUpdater = true;
			}
			else
			{
				bAddUpdater = !_htVersionModifyingUpdater.ContainsKey( eTrendStorageVersion );
			}
			
			if( bAddUpdater )
			{
				_lstUpdater.Add( trendStorageUpdater );
				if( ETrendStorageVersions.Undefined != eTrendStorageVersion )
				{
					_htVersionModifyingUpdater.Add( eTrendStorageVersion, trendStorageUpdater );
				}
			}
		}

		internal void AddMissingUpdaters( ETrendStorageVersions versionCurrent )
		{
			// An empty bundle stays empty, so a file that needs no change gets no version
			// updaters.
			if( true == ContainsUpdates )
			{
				ETrendStorageVersions VERSION_CURRENT = ETrendStorageVersions.Version5_TblTrendConfiguration;
				
				if( versionCurrent < VERSION_CURRENT )
				{
					// Example: with versionCurrent at Version3 and only a Version5 updater
					// present, the loop checks Version4 and Version5 and adds just the Version4
					// updater.
					for( ETrendStorageVersions eVersionCurrCheck = versionCurrent + 1; eVersionCurrCheck <= VERSION_CURRENT; eVersionCurrCheck++ )
					{
						if( false == _htVersionModifyingUpdater.ContainsKey( eVersionCurrCheck ) )
						{
							this.Add( eVersionCurrCheck );
						}
					}
				}
			}
		}

		internal bool ContainsUpdates
		{
			get { return 0 < _lstUpdater.Count; }
		}

		internal void SortUpdates()
		{
			if( true == ContainsUpdates )
			{
				// List.Sort is not stable, so updaters with equal target versions, such as several
				// Undefined ones, may end up in any relative order.
				_lstUpdater.Sort( new TrendStorageUpdaterComparer() );
			}
		}
		
		internal ICollection<ITrendStorageUpdater> Updates
		{
			// Returns the internal list itself, not a copy.
			get { return _lstUpdater; }
		}
		#endregion

		#region comparer for the add order of the updates
		private class TrendStorageUpdaterComparer : IComparer<ITrendStorageUpdater>
		{
			#region IComparer<ITrendStorageUpdater> Members
			public int Compare( ITrendStorageUpdater x, ITrendStorageUpdater y )
			{
				return x.TargetVersion.CompareTo( y.TargetVersion );
			}
			#endregion
		}
		#endregion

		#region fields
		private List<ITrendStorageUpdater> _lstUpdater;
		private Dictionary<ETrendStorageVersions, ITrendStorageUpdater> _htVersionModifyingUpdater;
		private string _stTrendStorageFileName;
		private bool _bTblTrendDataEnlargerAdded;
		#endregion
	}
}
