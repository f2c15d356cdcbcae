// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IInstance
    {
        object Name { get; }

        string OperandExpr { get; set; }

        bool CreateVariable { get; set; }

        string Variable { get; }

        void Download(Uri url, Form arg1);

        Color FindKnownColor(int iColor);

        bool IsKnownColor(string canonicalName);

        IDictionary<string, IUpdateInfo> GetUpdateDictionary();

        void StopTimer();

        IDictionary<string, IUpdateInfo> EndSearchForNewPackageUpdates(IAsyncResult result);

        IAsyncResult BeginSearchForNewPackageUpdates();

        IDictionary<string, IUpdateInfo> SearchForNewPackageUpdates();

        void StartTimer();

        void Clear();

    }
}
