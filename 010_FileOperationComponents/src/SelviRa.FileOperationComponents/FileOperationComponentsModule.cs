/*
 * Registers the file-operation components with the editor when Prism initializes this module. It
 * fetches the component description JSON for FileOperationAssembly, deserializes it into an
 * AssemblyModel, tags each component with that assembly name and sorts it into one of two shared
 * ComponentHelper lists. RegisterTypes adds nothing to the container.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.Assembly;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace SelviRa.FileOperationComponents
{
    /// <summary>
    /// 文件操作模块
    /// </summary>
    [Module(ModuleName = "FileOperationComponentsModule", OnDemand = false)]
    public class FileOperationComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();

            string assemblyName = "FileOperationAssembly";

            string assemblyModelStr = AssemblyHelper.GetAssemblyJson(assemblyName, null);
            // A null or empty JSON string skips registration, so none of this assembly's
            // components are listed.
            if (!string.IsNullOrEmpty(assemblyModelStr))
            {
                AssemblyModel assemblyModel = JsonHelper.DeserializeObject<AssemblyModel>(assemblyModelStr);
                var componentModels = assemblyModel.Components;
                foreach (ComponentModel component in componentModels)
                {
                    component.AssemblyName = assemblyName;
                    // Components without a parent controller go to the top-level list; the rest go
                    // to the controller list.
                    if (string.IsNullOrEmpty(component.FatherController))
                    {
                        ComponentHelper.Components.Add(component);
                        continue;
                    }
                    ComponentHelper.ControllerComponents.Add(component);
                }
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        { }
    }
}
