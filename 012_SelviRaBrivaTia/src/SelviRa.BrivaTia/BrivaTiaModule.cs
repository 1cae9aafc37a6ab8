/*
 * Loads component definitions when the module starts. It reads the JSON description for one fixed
 * assembly name, deserializes it into an assembly model, stamps each component with that name, and
 * adds it to one of two shared lists on ComponentHelper. Type registration is left empty.
 */
using System.Reflection;
using System.Windows;
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel.Assembly;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows.Controls;

namespace SelviRa.BrivaTia
{
    /// <summary>
    /// 模型
    /// </summary>
    [Module(ModuleName = "BrivaTiaModule", OnDemand = false)]
    public class BrivaTiaModule : IModule
    {
        /// <summary>
        /// 模块初始化
        /// </summary>
        /// <param name="containerProvider"></param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();

            // 从 Json 文件中获取组件定义
            var assName = "GardatecAssembly";
            var json = AssemblyHelper.GetAssemblyJson(assName);
            // A null or empty JSON result ends initialization and leaves both shared lists
            // unchanged.
            if (string.IsNullOrEmpty(json)) return;
            var model = JsonHelper.DeserializeObject<AssemblyModel>(json);
            foreach (var item in model.Components)
            {
                item.AssemblyName = assName;
                // Components with no FatherController are top-level; a component that names a
                // parent controller goes to the controller list instead.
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

        /// <summary>
        /// 类型注册方法
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
