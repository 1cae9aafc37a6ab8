/*
 * Registers the UDP component set in shared ComponentHelper lists when the Prism module
 * initializes. The JSON description for the "UDPAssembly" name is fetched and deserialized into an
 * AssemblyModel. Each component is tagged with that name and sorted into one of two static lists.
 * Nothing is added when the JSON is null or empty.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.Assembly;

namespace SelviRa.UDPComponents
{
    [Module(ModuleName = "UDPComponentsModule")]
    public class UDPComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            //region维护器
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

            string assemblyName = "UDPAssembly";
            string json = AssemblyHelper.GetAssemblyJson(assemblyName, null);
            if (!string.IsNullOrEmpty(json))
            {
                var assembly = JsonHelper.DeserializeObject<AssemblyModel>(json);
                foreach (var item in assembly.Components)
                {
                    item.AssemblyName = assemblyName;
                    // Components with no parent controller go to the top-level list; those that
                    // name one go to ControllerComponents.
                    if (string.IsNullOrEmpty(item.FatherController))
                        ComponentHelper.Components.Add(item);
                    else
                        ComponentHelper.ControllerComponents.Add(item);
                }
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            
        }
    }
}
