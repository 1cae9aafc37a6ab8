// 测试用的宿主：像启动程序那样初始化模块、由键值建立 ElementModel、给出代码管理服务。
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using SelviRa.CodeGenerator.Core;
using SelviRa.Core.Helpers;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.Assembly;
using SelviRa.Model.InnerModel.VariableModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelviRa.Components.Tests
{
    public static class Host
    {
        /// <summary>
        /// 运行模块的 RegisterTypes 与 OnInitialized，返回它登记的组件（工具箱与控制器下的）
        /// </summary>
        public static List<ComponentModel> Register(IModule module, string assemblyName)
        {
            // ComponentHelper's lists are static and outlive a single test, so entries left by an
            // earlier registration of the same assembly are removed first; otherwise a second call
            // would return duplicates.
            ComponentHelper.Components.RemoveAll(c => c.AssemblyName == assemblyName);
            ComponentHelper.ControllerComponents.RemoveAll(c => c.AssemblyName == assemblyName);
            // The module runs against a fresh container that holds only an IRegionManager, with
            // RegisterTypes before OnInitialized.
            var container = new Container();
            container.RegisterInstance<IRegionManager>(new RegionManager());
            module.RegisterTypes(container);
            module.OnInitialized(container);
            // Toolbox components come before controller components in the result, which is the
            // order the module tests assert.
            return ComponentHelper.Components.Concat(ComponentHelper.ControllerComponents).Where(c => c.AssemblyName == assemblyName).ToList();
        }

        public static ElementModel Element(params (string Key, object Value)[] values)
        {
            var model = new ElementModel();
            foreach (var (key, value) in values)
            {
                model[key] = value;
            }
            return model;
        }

        /// <summary>
        /// 代码管理服务，已知的变量按 (Guid, 名称) 给出
        /// </summary>
        public static CodeManagementService Code(params (string Guid, string Name)[] variables)
        {
            // Each pair maps a variable Guid to the Python name that the generators emit for it.
            return new CodeManagementService(Variables(variables));
        }

        public static List<VariableInfoModel> Variables(params (string Guid, string Name)[] variables)
        {
            return variables.Select(v => new VariableInfoModel { Guid = v.Guid, VariableName = v.Name }).ToList();
        }
    }
}
