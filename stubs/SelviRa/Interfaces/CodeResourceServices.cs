// 替身：SelviRa 宿主 SDK 的 SelviRa.Interfaces 与 SelviRa.Interfaces.ComponentInterface.ResourceClass：组件交给代码生成器的资源服务。
using System.Collections.Generic;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.Interfaces
{
    public interface ICodeResourceService
    {
    }

    /// <summary>
    /// 生成 Python 代码的资源服务
    /// </summary>
    public interface IPyCodeResourceService : ICodeResourceService, IBaseComponent, IDependencies, IImportCodeSnippet, IInternalVariables, ILogicCodeSnippet
    {
        BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService) => null;
    }
}

namespace SelviRa.Interfaces.ComponentInterface.ResourceClass
{
    public interface IBaseComponent
    {
    }

    public interface IDependencies
    {
        List<LibResource> DependentLibs { get; }
    }

    public interface IImportCodeSnippet
    {
        string GetImportCodeSnippet(ICodeManagementService varManageService);
    }

    public interface IInternalVariables
    {
        List<VariableInfoModel> InternalVariables { get; }
    }

    public interface ILogicCodeSnippet
    {
        string GetLogicCodeSnippet(ICodeManagementService varManageService);
    }
}

namespace SelviRa.Interfaces.ComponentInterface
{
}
