/*
 * Registers this assembly's components with the shared component lists when the module starts.
 * OnInitialized loads the JSON description stored for "GeographicalCoordinatesAssembly",
 * deserializes it into an AssemblyModel and walks its Components. Nothing is registered when that
 * JSON is null or empty, and RegisterTypes adds nothing to the container.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel.Assembly;
using System.Xml.Schema;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using SelviRa.GeographicalCoordinatesComponents.Models.ExportModel;
using SelviRa.Toolkit.ViewMdoels;

namespace SelviRa.GeographicalCoordinatesComponents
{
    /// <summary>
    /// 地理坐标计算
    /// </summary>
    [Module(ModuleName = "GeographicalCoordinatesComponentsModule")]
    public class GeographicalCoordinatesComponentsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {

            var regionManager = containerProvider.Resolve<IRegionManager>();

            string assemblyName = "GeographicalCoordinatesAssembly";
            var json = AssemblyHelper.GetAssemblyJson(assemblyName);
            if (!string.IsNullOrEmpty(json))
            {
                var model = JsonHelper.DeserializeObject<AssemblyModel>(json);
                foreach (var item in model.Components)
                {
                    // Each component is stamped with the assembly name before it is filed: one
                    // with no FatherController goes to the top-level list, any other to the
                    // controller-owned list.
                    item.AssemblyName = assemblyName;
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
