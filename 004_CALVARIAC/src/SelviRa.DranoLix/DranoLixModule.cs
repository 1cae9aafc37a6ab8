/*
 * When the module initializes, reads the component JSON for one named assembly and sorts each
 * component into one of two shared ComponentHelper lists, depending on whether it names a father
 * controller. RegisterTypes adds nothing to the container.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions; //Required to get a RegionManager instance
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel.Assembly;
using SelviRa.Model.InnerModel;

namespace SelviRa.DranoLix
{
    [Module(ModuleName = "DranoLixModule")] //Optional Attribute in case you prefer not to use x:Type on your modules
    public class DranoLixModule : IModule
    {

        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            {
                string strAssemblyName = "GarnoNexControllerAssembly";
                string contents = AssemblyHelper.GetAssemblyJson(strAssemblyName);
                // A null or empty result skips loading entirely, so both shared lists stay as they
                // were.
                if (!string.IsNullOrEmpty(contents))
                {
                    var model = JsonHelper.DeserializeObject<AssemblyModel>(contents);
                    foreach (ComponentModel item in model.Components)
                    {
                        // Each component is stamped with its source assembly before it is stored.
                        item.AssemblyName = strAssemblyName;
                        // A component with a null or empty FatherController counts as top-level;
                        // any other value sends it to ControllerComponents.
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

        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
