using SelviRa.Core.Helpers;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace SelviRa.SelveZa
{
    [Module(ModuleName = "SelveZaModule", OnDemand = false)]
    public class SelveZaModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();

            #region 收集自定义组件
            var assemblyName = "DLAssembly";
            var assemblyJson = AssemblyHelper.GetAssemblyJson(assemblyName, null);

            if (!string.IsNullOrEmpty(assemblyJson))
            {
                var model = JsonHelper.DeserializeObject<SelviRa.Model.InnerModel.Assembly.AssemblyModel>(assemblyJson);
                foreach (var com in model.Components)
                {
                    com.AssemblyName = assemblyName;
                    if (string.IsNullOrEmpty(com.FatherController))
                    {
                        ComponentHelper.Components.Add(com);
                    }
                    else
                    {
                        ComponentHelper.ControllerComponents.Add(com);
                    }
                }
            }
            #endregion
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
