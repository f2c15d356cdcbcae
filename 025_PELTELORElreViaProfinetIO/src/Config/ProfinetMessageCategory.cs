/*
 * Supplies the single shared message category, named "Profinet" and without an icon. The Instance
 * property creates the object on first access and returns that same object on every later access.
 */
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    #region Message category
    [TypeGuid("{D4860961-E044-44FF-B694-A5B0B83771A6}")]
    public class ProfinetMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Stays null until Instance is first read, then holds the object it returns.
        /// </summary>
        static ProfinetMessageCategory s_instance;
        public static ProfinetMessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ProfinetMessageCategory();
                }
                return s_instance;
            }
        }

        #region IMessageCategory Members

        public string Text
        {
            get { return "Profinet"; }
        }

        public Icon Icon
        {
            get { return null; }
        }
        #endregion
    }
    #endregion
}
