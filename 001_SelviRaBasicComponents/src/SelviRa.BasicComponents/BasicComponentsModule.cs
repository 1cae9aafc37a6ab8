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
            if (!string.IsNullOrEmpty(data))
            {
                var core = Core.Helpers.JsonHelper.DeserializeObject<AssemblyModel>(data);

                foreach (var c in core.Components)
                {
                    c.AssemblyName = assemblyName;

                    if (string.IsNullOrEmpty(c.FatherController))
                        ComponentHelper.Components.Add(c);
                    else
                        ComponentHelper.ControllerComponents.Add(c);
                }
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }
    }
}
