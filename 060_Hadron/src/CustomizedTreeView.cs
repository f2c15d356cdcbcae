namespace Hadron
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.NavigatorControl;

    /// <summary>
    /// Implements the (custom) navigator control.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{48e7ae3f-9464-47e9-ac7c-f79fcf3f7253}")]
    public class CustomizedTreeView : INavigatorControlExtension
    {
        /// <summary>
        /// Gets the additional filter callback.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            // The filter accepts every object, so this extension hides nothing from the navigator.
            return new NavigatorControlFilterCallback(NavigatorControlCallback);
        }

        /// <summary>
        /// Gets the additional rendering callback.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            // Null means no extra rendering is added.
            return null;
        }

        /// <summary>
        /// Navigators the control callback.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="metaObject">The meta object.</param>
        /// <param name="data">The data, if any.</param>
        /// <returns></returns>
        private static bool NavigatorControlCallback(INavigatorControl control, IMetaObjectStub metaObject, object data)
        {
            return true;
        }
    }
}
