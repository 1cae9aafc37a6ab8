// 启动程序：代替宿主 IDE 做两件事——初始化各组件包的模块，再按流程文件让各元素的资源服务生成代码。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using SelviRa.CodeGenerator.Core;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;

namespace SelviRa.Example
{
    /// <summary>
    /// 流程文件：代码生成器已知的变量，以及设计图中的元素
    /// </summary>
    public class FlowFile
    {
        public List<VariableInfoModel> Variables { get; set; } = new List<VariableInfoModel>();

        public List<StructureInfoModel> Structures { get; set; } = new List<StructureInfoModel>();

        /// <summary>
        /// 函数定义（组件 Guid 与函数名）
        /// </summary>
        public List<ComponentInfoModel> Functions { get; set; } = new List<ComponentInfoModel>();

        public List<FlowElement> Elements { get; set; } = new List<FlowElement>();
    }

    public class FlowElement
    {
        /// <summary>
        /// 已登记组件的名称
        /// </summary>
        public string Component { get; set; }

        public ElementModel Model { get; set; }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            // 各组件包读取 GB2312 等代码页编码的文件
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            InitializeModules();
            foreach (var group in ComponentHelper.Components.Concat(ComponentHelper.ControllerComponents).GroupBy(c => c.AssemblyName))
            {
                Console.WriteLine($"[{group.Key}]");
                foreach (var component in group)
                {
                    var father = string.IsNullOrEmpty(component.FatherController) ? "" : $"  (控制器 {component.FatherController})";
                    Console.WriteLine($"  {component.Name}  {component.DisplayName}{father}");
                }
            }
            // With no flow file argument, the program only lists the registered components.
            if (args.Length == 0)
            {
                return 0;
            }

            var flow = JsonConvert.DeserializeObject<FlowFile>(File.ReadAllText(args[0]));
            var codeManagement = new CodeManagementService(flow.Variables, flow.Structures, flow.Functions);
            foreach (var element in flow.Elements)
            {
                Console.WriteLine();
                Console.WriteLine($"== {element.Component} {element.Model.Name} ({element.Model.Guid})");
                // Only Python resource services are printed; other service kinds are skipped.
                foreach (var service in CreateResourceServices(element).OfType<IPyCodeResourceService>())
                {
                    Print(service, codeManagement);
                }
            }
            return 0;
        }

        /// <summary>
        /// 像宿主那样运行构建中每个组件包模块的 RegisterTypes 与 OnInitialized
        /// </summary>
        private static void InitializeModules()
        {
            var container = new Container();
            container.RegisterInstance<IRegionManager>(new RegionManager());
            // Sorted because Directory.GetFiles returns files in no guaranteed order, and module
            // initialization order must be repeatable.
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "SelviRa.*.dll").OrderBy(f => f))
            {
                foreach (var type in LoadableTypes(Assembly.LoadFrom(file)))
                {
                    // Each module is registered and initialized before the next file is loaded, so
                    // OnInitialized sees only registrations from itself and from earlier files.
                    if (typeof(IModule).IsAssignableFrom(type) && type.GetCustomAttribute<ModuleAttribute>() != null)
                    {
                        var module = (IModule)Activator.CreateInstance(type);
                        module.RegisterTypes(container);
                        module.OnInitialized(container);
                    }
                }
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // If some types cannot load (for example, ones needing WPF), the loadable ones are
                // still scanned.
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// 由元素的 ElementModel 得到其资源服务：调用组件自己的 GetCodeResourceServices（组件对象不经构造函数创建，因为构造函数要加载
        /// WPF 模板）；组件类型的初始化要用 WPF 时，像它那样由 ElementModel 直接创建嵌套的 ResourceService
        /// </summary>
        private static List<ICodeResourceService> CreateResourceServices(FlowElement element)
        {
            var component = ComponentHelper.Components.Concat(ComponentHelper.ControllerComponents).FirstOrDefault(c => c.Name == element.Component);
            if (component == null)
            {
                Console.WriteLine("-- (没有登记这个组件)");
                return new List<ICodeResourceService>();
            }
            Type componentType;
            try
            {
                // throwOnError is true, so a type that cannot load raises the exceptions caught
                // below instead of returning null.
                componentType = Type.GetType(component.ClassName, true);
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
            {
                Console.WriteLine("-- (这个组件的类型要用 WPF，在这里无法加载)");
                return new List<ICodeResourceService>();
            }
            // If the method is declared only on EditorItemBase, the component does not override it
            // and supplies no resource service.
            if (componentType.GetMethod(nameof(EditorItemBase.GetCodeResourceServices)).DeclaringType == typeof(EditorItemBase))
            {
                Console.WriteLine("-- (这个组件没有资源服务)");
                return new List<ICodeResourceService>();
            }
            try
            {
                // Skips the instance constructor and every field initializer, so only AssemblyName
                // is filled in. Static initialization can still fail, and that case is handled
                // below.
                var item = (EditorItemBase)RuntimeHelpers.GetUninitializedObject(componentType);
                item.AssemblyName = component.AssemblyName;
                return item.GetCodeResourceServices(element.Model);
            }
            catch (TypeInitializationException)
            {
                // Creating the nested service directly does not initialize the outer component
                // type, so it works when only the outer type's static setup needs WPF.
                var constructor = componentType.GetNestedType("ResourceService")?.GetConstructor(new[] { typeof(ElementModel) });
                if (constructor == null)
                {
                    Console.WriteLine("-- (这个组件的资源服务只在设计器中由组件生成)");
                    return new List<ICodeResourceService>();
                }
                return new List<ICodeResourceService> { (ICodeResourceService)constructor.Invoke(new object[] { element.Model }) };
            }
        }

        private static void Print(IPyCodeResourceService service, ICodeManagementService codeManagement)
        {
            // DependentLibs and InternalVariables may be null; UserTips returns null for its
            // internal variables.
            Show("依赖库", () => string.Join(Environment.NewLine, (service.DependentLibs ?? new List<SelviRa.Model.CodeGeneratorModels.LibResource>()).Select(lib => lib.GetImportCode())));
            Show("内部变量", () => string.Join(Environment.NewLine, (service.InternalVariables ?? new List<VariableInfoModel>()).Select(v => $"{v.VariableName ?? v.Guid} = {v.VariableValue}")));
            Show("导入代码", () => service.GetImportCodeSnippet(codeManagement));
            Show("逻辑代码", () => service.GetLogicCodeSnippet(codeManagement));
            Show("块", () =>
            {
                var block = service.GetBlockResourceModel(codeManagement);
                if (block == null)
                {
                    return null;
                }
                // 结构块自己的成员：条件、循环的集合与元素、事件的注册代码 …
                var members = block.GetType() == typeof(BlockResourceModel) ? Enumerable.Empty<string>() : block.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Select(p => $"{Environment.NewLine}{p.Name}: {(p.GetValue(block) is System.Collections.IEnumerable list && !(list is string) ? string.Join(", ", list.Cast<object>()) : p.GetValue(block))}");
                return $"{block.GetType().Name} {block.Guid} {block.Name}{string.Concat(members)}{Environment.NewLine}{block.CodeSnippet}";
            });
        }

        /// <summary>
        /// 打印资源服务的一项；资源服务声明不提供的项（抛出 NotImplementedException/NotSupportedException）照此注明
        /// </summary>
        private static void Show(string title, Func<string> get)
        {
            string text;
            try
            {
                text = get();
            }
            catch (Exception e) when (e is NotImplementedException || e is NotSupportedException)
            {
                text = "(不提供)";
            }
            Console.WriteLine($"-- {title}:{Environment.NewLine}{text}");
        }
    }
}
