/*
 * Editable counterpart of the exported parameter model. Each setter hands TrySetPropRedoUndo the
 * property name, a lambda that writes the field, and the new and current values. It raises
 * PropertyChanged only when that call returns true. The object definition identifiers read null
 * unless their type is Object, as in the export model.
 */
using SelviRa.Core;
using SelviRa.Model.Enums;

namespace SelviRa.BasicComponents.Models
{
  public class ParameterInternalModel : ParameterInternalBaseModel
  {
    #region Public Properties
    /// <summary>
    /// 变量类型
    /// </summary>
    public VariableType VariableType
    {
      get => _VariableType;
      set
      {
        // The field is written only through the lambda, and the current value is captured as the
        // old value before any write, so a false return leaves no notification.
        if (this.TrySetPropRedoUndo(nameof(VariableType), () => _VariableType = value, value, _VariableType))
          RaisePropertyChanged(nameof(VariableType));
      }
    }

    /// <summary>
    /// 数组项类型
    /// </summary>
    public VariableType ListVariableType
    {
      get => _ListVariableType;
      set
      {
        if (this.TrySetPropRedoUndo(nameof(ListVariableType), () => _ListVariableType = value, value, _ListVariableType))
          RaisePropertyChanged(nameof(ListVariableType));
      }
    }

    /// <summary>
    /// 实体定义唯一标识
    /// </summary>
    public override string ObjectDefineGuid
    {
      // Reads null unless VariableType is Object, but the base value is kept, so switching back to
      // Object restores it.
      get => VariableType != VariableType.Object ? null : base.ObjectDefineGuid;
      set => base.ObjectDefineGuid = value;
    }


    private string _ListVariableObjectDefineGuid;

    public string ListVariableObjectDefineGuid
    {
      get => ListVariableType != VariableType.Object ? null : _ListVariableObjectDefineGuid;
      set
      {
        if (this.TrySetPropRedoUndo(nameof(ListVariableObjectDefineGuid), () => _ListVariableObjectDefineGuid = value, value, _ListVariableObjectDefineGuid))
          RaisePropertyChanged(nameof(ListVariableObjectDefineGuid));
      }
    }

    private string _Mark;

    public string Mark
    {
      get => _Mark;
      set
      {
        if (this.TrySetPropRedoUndo(nameof(Mark), () => _Mark = value, value, _Mark))
          RaisePropertyChanged(nameof(Mark));
      }
    }
    #endregion

    #region Private Fields
    /// <summary>
    /// Both types start as DynamicType, so both identifiers read null on a new instance until a
    /// type is set to Object.
    /// </summary>
    private VariableType _VariableType = VariableType.DynamicType;
    private VariableType _ListVariableType = VariableType.DynamicType;

    #endregion
  }
}
