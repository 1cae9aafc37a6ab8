/*
 * Loads the "BasicAssembly" component catalog when the module initializes. It parses the catalog's
 * JSON into an AssemblyModel and files each component into one of two shared ComponentHelper
 * lists, depending on whether it names a FatherController. RegisterTypes adds no registrations.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel.Assembly;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Windows.Controls;

namespace SelviRa.BasicComponents
{
    [Module(ModuleName = "BasicComponentsModule")]
    public class BasicComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();

            var assemblyName = "BasicAssembly";

            var data = AssemblyHelper.GetAssemblyJson(assemblyName);
            // A null or empty catalog adds no components.
            if (!string.IsNullOrEmpty(data))
            {
                var assemblyModel = Core.Helpers.JsonHelper.DeserializeObject<AssemblyModel>(data);

                foreach (var component in assemblyModel.Components)
                {
                    // Each component is tagged with its source catalog name before it is stored.
                    component.AssemblyName = assemblyName;

                    // Components without a FatherController are top-level components, and the
                    // others are controller components.
                    if (string.IsNullOrEmpty(component.FatherController))
                        ComponentHelper.Components.Add(component);
                    else
                        ComponentHelper.ControllerComponents.Add(component);
                }
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }
    }
}
