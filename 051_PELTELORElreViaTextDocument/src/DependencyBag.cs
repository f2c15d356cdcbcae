/*
 * Has the shared component model fill its dependencies during construction, passing its runtime
 * type; the completion callback is empty, so nothing more happens after injection.
 */
using System.ComponentModel.Composition;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TextDocument
{
    internal class DependencyBag : IDependencyInjectable
    {
        #region Constructor

        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #endregion

        #region IDependencyInjectable Members

        public void InjectionComplete()
        {
        }

        #endregion
    }
}
