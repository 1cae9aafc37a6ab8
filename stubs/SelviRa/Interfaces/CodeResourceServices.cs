// 替身：SelviRa 宿主 SDK 的 SelviRa.Interfaces、SelviRa.Interfaces.ComponentInterface(.ResourceClass) 与 SelviRa.Interfaces.CodeGenerator 中的接口：
// 组件交给代码生成器的资源服务及其各方面。
using System.Collections.Generic;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.Interfaces
{
    public interface ICodeResourceService
    {
    }

    /// <summary>
    /// 生成 Python 代码的资源服务；未实现的方面按“没有”处理
    /// </summary>
    public interface IPyCodeResourceService : ICodeResourceService, IBaseComponent, IDependencies, IImportCodeSnippet, IInternalVariables, ILogicCodeSnippet
    {
        BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService) => null;
    }
}

namespace SelviRa.Interfaces.ComponentInterface.ResourceClass
{
    /// <summary>
    /// 组件内置的变量
    /// </summary>
    public interface IInternalVariables
    {
        List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();
    }
}

namespace SelviRa.Interfaces.ComponentInterface
{
    public interface IBaseComponent
    {
    }

    /// <summary>
    /// 依赖的库
    /// </summary>
    public interface IDependencies
    {
        List<LibResource> DependentLibs => new List<LibResource>();
    }

    /// <summary>
    /// 脚本开头的代码（类定义等）
    /// </summary>
    public interface IImportCodeSnippet
    {
        string GetImportCodeSnippet(ICodeManagementService varManageService) => "";
    }

    /// <summary>
    /// 块的逻辑代码
    /// </summary>
    public interface ILogicCodeSnippet
    {
        string GetLogicCodeSnippet(ICodeManagementService varManageService) => "";
    }

    /// <summary>
    /// 顺序执行的块
    /// </summary>
    public interface IExecuteComponent
    {
    }

    public interface IGetLibResourceModel
    {
        List<LibResourceModel> LibResourceModels { get; }
    }

    public interface IGetImportCodeSnippet
    {
        string GetImportCodeSnippet(ICodeManagementService varManageService);
    }

    public interface IGetInternalVariable
    {
        List<VariableInfoModel> InternalVariables { get; }
    }

    /// <summary>
    /// 控制器：子组件交给它的处理
    /// </summary>
    public interface IControllerComponent
    {
        List<IHandleExecuteComponent> GetHandles() => new List<IHandleExecuteComponent>();
    }

    /// <summary>
    /// 由控制器执行的子组件处理
    /// </summary>
    public interface IHandleExecuteComponent
    {
        int HandleID { get; }

        string ControllerGuid { get; }

        string GenHandleCodes(ICodeManagementService codeManagement, string parameterName) => "";
    }

    public interface IContinueExecuteComponent
    {
    }

    public interface IConditionalExecuteComponent
    {
        string ExecutionCondition { get; }

        string Condition { get; }
    }

    public interface IForeachLoopContentComponent
    {
        string ItemsSourceGuid { get; }

        string ItemGuid { get; }
    }

    public interface IWhileLoopContentComponent
    {
    }

    public interface IGroupContentComponent
    {
    }

    /// <summary>
    /// 事件块：注册代码与事件中运行的逻辑
    /// </summary>
    public interface IEventExecuteComponent
    {
        string GetEventFunctionRegistCode(ICodeManagementService varManageService);

        string GetLogicCodeSnippet(ICodeManagementService varManageService);
    }

    /// <summary>
    /// 请用户选择分支的块
    /// </summary>
    public interface IUserDecisionExecuteComponent
    {
        string Title { get; }

        string Tips { get; }
    }
}

namespace SelviRa.Interfaces.CodeGenerator
{
    public interface IGetBlockResourceModel
    {
        BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService);
    }

    public interface IGetBreakBlockResourceModel
    {
    }

    public interface IGetFunctionBlockResourceModel
    {
        List<string> ArgumentGuids { get; }

        string ReturnVarGuid { get; }
    }

    public interface IGetFuncCallBlockResourceModel
    {
        string FuncCalledGuid { get; }

        List<string> ArgumentGuids { get; }

        string ReturnVarGuid { get; }
    }

    public interface IGetEventBlockResourceModel
    {
        BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService);
    }

    public interface IGetUserDecisionBlockResourceModel
    {
        BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService);
    }
}
