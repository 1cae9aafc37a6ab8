/*
 * Registers this assembly's components with the shared catalog when the Prism module initializes.
 * The component list is read as JSON for a fixed assembly name and deserialized. Each entry is
 * tagged with that name and filed by whether it has a parent controller. RegisterTypes adds no
 * container registrations.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using SelviRa.Model.InnerModel.Assembly;
using SelviRa.Core.Helpers;

namespace SelviRa.MessageHandlerComponents
{
    /// <summary>
    /// OnDemand = false lets Prism initialize the module when it becomes available rather than on
    /// explicit request.
    /// </summary>
    [Module(ModuleName = "MessageHandlerComponentsModule", OnDemand = false)]
    public class MessageHandlerComponentsModule : IModule
    {
        //初始化模块完成后发生
        public void OnInitialized(IContainerProvider containerProvider)
        {
            //获取区域管理对象对象
            var regionManager = containerProvider.Resolve<IRegionManager>();


            string AssemblyName = "MessageHandlerAssembly";
            string assemblyJson = AssemblyHelper.GetAssemblyJson(AssemblyName);
            // An empty or null JSON string skips registration, leaving both ComponentHelper lists
            // untouched.
            if (!string.IsNullOrEmpty(assemblyJson))
            {
                var componentsInfo = JsonHelper.DeserializeObject<AssemblyModel>(assemblyJson);

                foreach (var comp in componentsInfo.Components)
                {
                    comp.AssemblyName = AssemblyName;

                    // Entries with a null or empty FatherController go to Components; all others
                    // go to ControllerComponents.
                    if (string.IsNullOrEmpty(comp.FatherController))
                        ComponentHelper.Components.Add(comp);
                    else
                        ComponentHelper.ControllerComponents.Add(comp);


                }
            }
        }

        //用于注册类型
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            
        }
    }
}
