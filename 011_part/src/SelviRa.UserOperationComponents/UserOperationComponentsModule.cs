/*
 * Once the Prism module has initialized, reads the JSON manifest for UserOperationAssembly,
 * deserializes it into an AssemblyModel and sorts each listed component into one of two shared
 * lists on ComponentHelper.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.Assembly;
using SelviRa.UserOperationComponents.ViewModels;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace SelviRa.UserOperationComponents
{
    [Module(ModuleName = "UserOperationComponentsModule")]
    public class UserOperationComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

            string assemblyName = "UserOperationAssembly";  // dll名称
            // A null or empty manifest leaves both component lists untouched.
            string jsonString = AssemblyHelper.GetAssemblyJson(assemblyName);
            if (!string.IsNullOrEmpty(jsonString))
            {
                AssemblyModel assemblyModel = JsonHelper.DeserializeObject<AssemblyModel>(jsonString);

                foreach (ComponentModel item in assemblyModel.Components)
                {
                    // Every component is stamped with the assembly it was read from.
                    item.AssemblyName = assemblyName;
                    // Components with no FatherController go to the top-level Components list, and
                    // those naming a parent controller go to ControllerComponents.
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
