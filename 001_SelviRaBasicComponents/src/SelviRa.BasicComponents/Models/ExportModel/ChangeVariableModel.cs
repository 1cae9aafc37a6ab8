using System.Xml.Serialization;
using SelviRa.Model.ExportModel;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 预定义变量值更改组件导出模型
  /// </summary>
  public class ChangeVariableModel : ElementModel
  {
    #region Public Properties
    /// <summary>
    /// 更改类型
    /// </summary>
    public string ChangeVariableType { get; set; }
    /// <summary>
    /// 更改的目标值
    /// </summary>
    public string CommonStringValue { get; set; }
    /// <summary>
    /// 更改的变量唯一标识
    /// </summary>
    public string ChangeVariableGuid { get; set; }
    /// <summary>
    /// 成员操作信息，多个用;分隔 operateName,guid,parameterType,parentType,valueType,strValues
    /// </summary>
    public string MemberOperateStrValues { get; set; }
    /// <summary>
    /// 数组操作信息，多个用;分隔 operateName,guid,valueType,strValues
    /// </summary>
    public string ArrayOperateStrValues { get; set; }

    #endregion
  }
}
