/*
 * Loads the component descriptions for the bytes assembly when the module initializes and files
 * them into the shared ComponentHelper registries. The JSON found for the assembly name is
 * deserialized into an AssemblyModel. Each component in it is stamped with that name and sorted by
 * whether it names a parent controller. RegisterTypes adds nothing to the container.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using System.Reflection;
using System.Windows;

namespace SelviRa.BytesComponents
{
    [Module(ModuleName = "BytesComponentsModule", OnDemand = false)]
    public class BytesComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var _regionManager = containerProvider.Resolve<IRegionManager>();
            string AssemblyName = "BytesAssembly";
            var assemblyJson = Core.Helpers.AssemblyHelper.GetAssemblyJson(AssemblyName);
            // If no JSON is found for the assembly, nothing is registered.
            if (!string.IsNullOrEmpty(assemblyJson))
            {
                var assemblyModel = Core.Helpers.JsonHelper.DeserializeObject<Model.InnerModel.Assembly.AssemblyModel>(assemblyJson);
                foreach (var componentModel in assemblyModel.Components)
                {
                    // Each entry records its source assembly before it is filed. An empty
                    // FatherController marks a top-level component, and any other value marks a
                    // control that belongs to one.
                    componentModel.AssemblyName = AssemblyName;
                    //组件
                    if (string.IsNullOrEmpty(componentModel.FatherController))
                    {
                        Core.Helpers.ComponentHelper.Components.Add(componentModel);
                    }
                    //组件的控件
                    else
                    {
                        Core.Helpers.ComponentHelper.ControllerComponents.Add(componentModel);
                    }
                }
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
