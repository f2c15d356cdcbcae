/*
 * Chains three commands looked up by Guid in the engine's command manager: application composer
 * generate, build generate and online login. After each of the first two steps it scans that
 * step's message category and stops if any message has Error severity. Login is therefore reached
 * only when neither category holds an error. A Guid with no registered command is skipped and the
 * chain goes on. The command is enabled only with a loaded primary project, loaded libraries and
 * no online connection.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Compound Command generating and logging in (if possible)
    /// </summary>
    [TypeGuid("{B91A3AA4-5445-480C-96C9-8E10B03378E1}")]
    public class CmdOneClickGenerateUpload : BaseModuleCommand
    {
        /// <summary>
        /// Guids of the chained commands and of the message categories checked between steps: the
        /// generate step pairs with AC_MESSAGECAT and the build step with BUILD_MESSAGECAT.
        /// </summary>
        public static readonly Guid AC_GENERATE_CMD = new Guid("{917ACB80-E8A4-4c60-B3C5-C6289B9B9687}");
        public static readonly Guid AC_MESSAGECAT = new Guid("{936E1A33-3AF8-47fa-B40B-903F0AE0B6CC}");
        public static readonly Guid BUILD_COMPILE_CMD = new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}");
        public static readonly Guid BUILD_GENERATE_CMD = new Guid("{095EB048-7E69-4a49-8C7C-3B3EFB494BC5}");
        public static readonly Guid BUILD_MESSAGECAT = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}"); 
        public static readonly Guid ONLINE_LOGIN_CMD = new Guid("{C7A2DCEA-D175-45b1-A85B-4D589BCDBCBE}");
        /// <summary>
        /// ctor
        /// </summary>
        public CmdOneClickGenerateUpload()
            : base("GenerateLogin.ico", 
                  Strings.Cmd_GenBuildLogin_Name,
                  Strings.Cmd_GenBuildLogin_Desc,
                  0)
        {
        }
        /// <summary>
        /// Wether the command is visible on the Menu-Bar
        /// </summary>
        /// <param name="bContextMenu"></param>
        /// <returns></returns>
        public override bool IsVisible(bool bContextMenu)
        {
            // Hidden in context menus; in menus it follows the shared
            // CommandVisibility.CommandsVisible flag.
            return !bContextMenu && CommandVisibility.CommandsVisible;
        }

        /// <summary>
        /// Wether the command is enabled 
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // All three conditions must hold, so an online connection disables the command.
                return Common.IsProjectLoaded(Common.PrimaryProject())
                       && Common.AreLibsLoaded()
                       && !Common.IsOnline();
            }
        }
        /// <summary>
        /// Checks wether errors occured
        /// </summary>
        public static bool ErrorMessageOccured(Guid gdMsgCat)
        {
            // get messagecategory
            IMessageCategory cat = ComponentManager.Singleton.CreateInstance(gdMsgCat) as IMessageCategory;
            // are there messages of category with severity errors
            IEnumerable<IMessage> list = PELTELOR.ElreVia.Core.SystemInstances.MessageStorage.GetMessages(cat);
            // A single Error-severity message returns true, while other severities are ignored;
            // the storage is read as it stands when the method is called.
            foreach (IMessage msg in list )
            {
                if (msg.Severity == Severity.Error)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Executes the sub-commands Generate, Build and Login
        /// </summary>
        /// <param name="arguments"></param>
        protected override void DoExecuteBatch(string[] arguments)
        {
            // Generate runs first, with no arguments; if the command is missing it is skipped, but
            // the error check below still runs.
            ICommand AppCompGenerateCmd = ElreVia.Core.SystemInstances.Engine.CommandManager.GetCommand(AC_GENERATE_CMD);
            if (AppCompGenerateCmd != null)
                AppCompGenerateCmd.ExecuteBatch(new string[0]);
           
            // Stops before the build step when the generate category holds an error.
            if (ErrorMessageOccured(AC_MESSAGECAT))
                return;  
          
            ICommand BuildGenerateCommand = ElreVia.Core.SystemInstances.Engine.CommandManager.GetCommand(BUILD_GENERATE_CMD);
            if (BuildGenerateCommand != null)
                BuildGenerateCommand.ExecuteBatch(new string[0]);

            // Login is reached only if the build category also holds no error.
            if (ErrorMessageOccured(BUILD_MESSAGECAT))
                return;  

            ICommand OnlineLoginCommand = ElreVia.Core.SystemInstances.Engine.CommandManager.GetCommand(ONLINE_LOGIN_CMD);
            if (OnlineLoginCommand != null)
                OnlineLoginCommand.ExecuteBatch(new string[0]);

        }
    }
}
