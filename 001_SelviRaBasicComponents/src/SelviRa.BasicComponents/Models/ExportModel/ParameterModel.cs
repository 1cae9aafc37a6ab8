/*
 * Holds an exported parameter's variable type, its array item type and an object definition
 * identifier for each. Each identifier is hidden unless its matching type is Object.
 */
using System.Xml.Serialization;
using SelviRa.Model.Enums;

namespace SelviRa.BasicComponents.Models.ExportModel
{
  /// <inheritdoc />
  /// <summary>
  /// 参数（定义编辑）组件导出模型
  /// </summary>
  public class ParameterModel : ParameterBaseModel
  {
    #region Public Properties

    /// <summary>
    /// 变量类型
    /// </summary>
    public VariableType VariableType { get; set; }
    /// <summary>
    /// 数组项类型
    /// </summary>
    public VariableType ListVariableType { get; set; }

    /// <summary>
    /// 实体定义唯一标识
    /// </summary>
    public override string ObjectDefineGuid
    {
      // The stored base value is kept when the type changes but reads as null unless VariableType
      // is Object, so any reader, serialisation included, sees it only for object variables.
      get => VariableType != VariableType.Object ? null : base.ObjectDefineGuid;
      set => base.ObjectDefineGuid = value;
    }

    private string _ListVariableObjectDefineGuid;

    public string ListVariableObjectDefineGuid
    {
      // The same rule applies to the item type: Object items expose the stored identifier, and any
      // other item type reads null.
      get => ListVariableType != VariableType.Object ? null : _ListVariableObjectDefineGuid;
      set => _ListVariableObjectDefineGuid = value;
    }

    public string Mark { get; set; }
    #endregion
  }
}
