/*
 * Declares a Prism module that loads at startup and, once initialized, reads the component JSON of
 * the "DLAssembly" assembly and sorts its components into the shared lists of ComponentHelper.
 * Registration adds no types.
 */
using SelviRa.Core.Helpers;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace SelviRa.SelveZa
{
    [Module(ModuleName = "SelveZaModule", OnDemand = false)]
    public class SelveZaModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();

            #region 收集自定义组件
            var assemblyName = "DLAssembly";
            var assemblyJson = AssemblyHelper.GetAssemblyJson(assemblyName, null);

            // A null or empty JSON result skips collection and leaves the shared lists as they
            // were.
            if (!string.IsNullOrEmpty(assemblyJson))
            {
                var model = JsonHelper.DeserializeObject<SelviRa.Model.InnerModel.Assembly.AssemblyModel>(assemblyJson);
                foreach (var component in model.Components)
                {
                    component.AssemblyName = assemblyName;
                    // Components with no parent controller go to the top-level list, and the rest
                    // go to the controller list.
                    if (string.IsNullOrEmpty(component.FatherController))
                    {
                        ComponentHelper.Components.Add(component);
                    }
                    else
                    {
                        ComponentHelper.ControllerComponents.Add(component);
                    }
                }
            }
            #endregion
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
