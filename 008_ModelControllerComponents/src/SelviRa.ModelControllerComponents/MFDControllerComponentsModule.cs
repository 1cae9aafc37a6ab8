/*
 * Loads the component list for "ModelControllerAssembly" from its assembly JSON when the module
 * initializes. Each component is sorted into either the top-level component list or the list of
 * components that belong to a controller. RegisterTypes registers nothing.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel.Assembly;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace SelviRa.ModelControllerComponents
{
    [Module(ModuleName = "ModelControllerComponentsModule")]
    public class MFDControllerComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

            string AssemblyName = "ModelControllerAssembly";

            string assemblyJson = AssemblyHelper.GetAssemblyJson(AssemblyName);
            // If the JSON is missing or empty, both component lists stay as they are.
            if (!string.IsNullOrEmpty(assemblyJson))
            {
                AssemblyModel assemblyModel = JsonHelper.DeserializeObject<AssemblyModel>(assemblyJson);
                foreach (var item in assemblyModel.Components)
                {
                    // Each component is tagged with this assembly's name before it is filed.
                    item.AssemblyName = AssemblyName;
                    // A component with no FatherController goes into Components; one that names a
                    // father goes into ControllerComponents.
                    if (string.IsNullOrEmpty(item.FatherController))
                    {
                        ComponentHelper.Components.Add(item);
                    }
                    else
                    {
                        ComponentHelper.ControllerComponents.Add(item);
                    }
                }
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }
    }
}
