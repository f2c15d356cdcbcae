/*
 * Creates trend storage updaters. One overload maps a storage version to its schema updater; the
 * others build the TblTrendData column enlarger and the version stamp updater. A single lazily
 * created instance is reached through Instance.
 */
using System;
using PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater
{
	internal sealed class TrendStorageUpdaterFactory
	{
		#region constructor
		/// <summary>
		/// standard constructor
		/// </summary>
		private TrendStorageUpdaterFactory()
		{
		}
		#endregion

		#region internal
		/// <summary>
		/// This is singleton.
		/// </summary>
		internal static TrendStorageUpdaterFactory Instance
		{
			get
			{
				// The instance is created on first access and reused afterwards.
				if( null == s_Instance )
				{
					s_Instance = new TrendStorageUpdaterFactory();
				}
				return s_Instance;
			}
		}

		internal ITrendStorageUpdater CreateInstance( ETrendStorageVersions version, string stTrendStorageFileName )
		{
			ITrendStorageUpdater updater = null;

			// Versions 3 and 5 share the TblTrendConfiguration enhancer, which tells them apart by
			// the version passed on; version 4 creates TblDiagramConfiguration.
			switch( version )
			{
				case ETrendStorageVersions.Version3_TblTrendConfiguration:
					updater = new TblTrendConfigurationEnhancer( stTrendStorageFileName,
															  version );
					break;
				case ETrendStorageVersions.Version4_TblDiagramConfiguration:
					updater = new TblDiagramConfigurationCreator( stTrendStorageFileName );
					break;
				case ETrendStorageVersions.Version5_TblTrendConfiguration:
					updater = new TblTrendConfigurationEnhancer( stTrendStorageFileName,
															  version );
					break;
				// Any other version, such as Undefined, asserts in debug builds and returns null,
				// which TrendStorageUpdaterBundle skips.
				default:
					System.Diagnostics.Debug.Assert( false, String.Format( "{0} missing in TrendStorageUpdaterFactory.CreateInstance", version ) );
					break;
			}
			return updater;
		}

		internal ITrendStorageUpdater CreateInstance( string stTrendStorageFileName,
													  int iCountColumnsCurr,
													  int iCountColumnsMax )
		{
			return new TblTrendDataEnlarger( stTrendStorageFileName, iCountColumnsCurr, iCountColumnsMax );
		}

		internal ITrendStorageUpdater CreateVersionUpdater( string stTrendStorageFileName )
		{
			return new TblVersionUpdater( stTrendStorageFileName );
		}
		#endregion

		#region private
		private static TrendStorageUpdaterFactory s_Instance;
		#endregion
	}
}
