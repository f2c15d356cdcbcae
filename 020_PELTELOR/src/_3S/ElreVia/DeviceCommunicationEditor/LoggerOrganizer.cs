/*
 * Keeps one shared registry of OnlineLogger objects, keyed by device guid and then by logger
 * identifier, so collected messages survive for as long as the primary project stays the same.
 * GetLogger returns the existing logger for a device and identifier, or creates and resets a new
 * one. Switching the primary project or calling ClaerLoggers empties the registry.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    class LoggerOrganizer
    {
        #region SingeltonImplementation

        // singleton management
        static private LoggerOrganizer _instance;

        /// <summary>
        /// Singleton instance
        /// </summary>
        static internal LoggerOrganizer Instance
        {
            // Created lazily on first access, with no locking. The constructor subscribes to the
            // project switch event exactly once.
            get
            {
                if (_instance == null)
                {
                    _instance = new LoggerOrganizer();
                }
                return _instance;
            }
        }

        #endregion

        private Dictionary<Guid, List<OnlineLogger>> _logger = new Dictionary<Guid, List<OnlineLogger>>();
        private LoggerOrganizer()
        {
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += Projects_AfterPrimaryProjectSwitched;
        }

        /// <summary>
        /// Clearing drops only the dictionary's references, so logger objects still held elsewhere
        /// keep their entries and state.
        /// </summary>
        private void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            //OnlineLogger is necessary during runtime to save message list until we connect the
            //LoggerDevice appropiately after a CPU warmstart. Thus clear the list after switching
            //active project.
            if (_logger != null)
            {
                _logger.Clear();
            }
        }

        /// <summary>
        /// Lookup is by device guid first, then by Equals on the logger info Identifier. A match is
        /// returned without Reset, so its entries and resume point carry on, and deviceAddress is
        /// used only when a logger is created. A new logger is reset with loggerInfo, so its handle
        /// and timestamp start at 0.
        /// </summary>
        internal OnlineLogger GetLogger(Guid deviceGuid, IDeviceAddress deviceAddress, LoggerInfo loggerInfo)
        {
            OnlineLogger res = null;
            // Recreates the dictionary after ClaerLoggers has set it to null.
            if (_logger == null)
            {
                _logger = new Dictionary<Guid, List<OnlineLogger>>();
            }

            if (!_logger.ContainsKey(deviceGuid))
            {
                _logger[deviceGuid] = new List<OnlineLogger>();
                res = new OnlineLogger(deviceAddress);
                res.Reset(loggerInfo);
                _logger[deviceGuid].Add(res);
            }
            else
            {
                foreach (var logger in _logger[deviceGuid])
                {
                    if (logger.Info.Identifier.Equals(loggerInfo.Identifier))
                    {
                        res = logger;
                        break;
                    }
                }
                if (res == null)
                {
                    res = new OnlineLogger(deviceAddress);
                    res.Reset(loggerInfo);
                    _logger[deviceGuid].Add(res);
                }
            }
            return res;
        }

        /// <summary>
        /// Precondition: GetLogger must have been called for deviceGuid since the last clear;
        /// otherwise this indexer throws.
        /// </summary>
        internal List<OnlineLogger> GetLoggers(Guid deviceGuid)
        {
            return _logger[deviceGuid];
        }

        internal void ClaerLoggers()
        {
            _logger = null;
        }
    }
}
