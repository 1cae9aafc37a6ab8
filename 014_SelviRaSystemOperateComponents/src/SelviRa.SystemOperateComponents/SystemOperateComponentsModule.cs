/*
 * Registers the components of SystemOperateAssembly when the module initializes. It reads the
 * assembly's JSON description and stamps each component with the assembly name. It then sorts the
 * components into the two shared lists in ComponentHelper: top-level components and components
 * that belong to a parent controller.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel.Assembly;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace SelviRa.SystemOperateComponents
{
    [Module(ModuleName = "SystemOperateComponentsModule", OnDemand = false)]
    public class SystemOperateComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();

            var assemblyName = "SystemOperateAssembly";
            var assemblyJson = AssemblyHelper.GetAssemblyJson(assemblyName, null);
            // An empty or null description leaves both shared lists unchanged.
            if (!string.IsNullOrEmpty(assemblyJson))
            {
                var componentModels = JsonHelper.DeserializeObject<AssemblyModel>(assemblyJson).Components;
                foreach (var component in componentModels)
                {
                    component.AssemblyName = assemblyName;
                    // A component with no FatherController name is top-level; any non-empty value
                    // places it among the controller components.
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
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
