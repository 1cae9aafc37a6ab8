using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel.Assembly;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace SelviRa.Msg1553ControllerComponents
{
    /// <summary>
    /// With OnDemand = false, Prism initializes this module at startup instead of waiting for a
    /// request.
    /// </summary>
    [Module(ModuleName = "Msg1553ControllerComponentsModule", OnDemand = false)]
    public class Msg1553ControllerComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();

            var assemblyName = "Msg1553ControllerAssembly";
            // When no JSON is found for the assembly, none of its components are registered.
            var assemblyJson = AssemblyHelper.GetAssemblyJson(assemblyName, null);
            if (!string.IsNullOrEmpty(assemblyJson))
            {
                var componentModels = JsonHelper.DeserializeObject<AssemblyModel>(assemblyJson).Components;
                foreach (var component in componentModels)
                {
                    // The owning assembly is stamped before the component is listed. An empty
                    // FatherController marks a top-level component. Any other value marks a
                    // control that belongs to a controller.
                    component.AssemblyName = assemblyName;
                    //组件
                    if (string.IsNullOrEmpty(component.FatherController))
                    {
                        ComponentHelper.Components.Add(component);
                    }
                    //组件的控件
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
