/*
 * Loads the JSON description of the "UIBasicAssembly" component set when the Prism module is
 * initialized. Each component is stamped with that assembly name and added to one of two shared
 * lists on ComponentHelper. Components with no FatherController go to Components, and the rest go
 * to ControllerComponents. If the JSON comes back null or empty, nothing is added. RegisterTypes
 * registers nothing.
 */
using SelviRa.Core;
using Newtonsoft.Json;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.Assembly;

namespace SelviRa.UIBasicComponents
{
    [Module(ModuleName = "UIBasicComponentsModule")]
    public class UIBasicComponentModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>();

            string assemblyName = "UIBasicAssembly";

            string assemblyJson = AssemblyHelper.GetAssemblyJson(assemblyName);
            if (!string.IsNullOrEmpty(assemblyJson))
            {
                var assembly = JsonHelper.DeserializeObject<AssemblyModel>(assemblyJson);
                // Every component is stamped before it is sorted, so entries in both lists can be
                // traced back to this assembly.
                foreach (var component in assembly.Components)
                {
                    component.AssemblyName = assemblyName;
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
