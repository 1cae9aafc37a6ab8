/*
 * Holds a named internal variable of a structure, identified by a generated Guid and attached to a
 * parent design item through Father. Name and ObjectDefineGuid are assigned inside
 * TrySetPropRedoUndo with the new and old values, and they raise change notification only when
 * that call returns true. CanRecordRedoUndo lets recording happen only while no undo action is
 * executing and the parent exists and itself allows recording. Father and CanRecordRedoUndo are
 * skipped by JSON serialization and cloning, so the parent link has to be set again after loading
 * or copying.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.Attributes;
using SelviRa.Toolkit.Interfaces;
using GuiLabs.Undo;
using Newtonsoft.Json;
using Prism.Mvvm;
using SelviRa.Core;

namespace SelviRa.BasicComponents.Models
{
    /// <summary>
    /// 参数内部数据模型（结构内部变量）
    /// </summary>
    public class ParameterInternalBaseModel : BindableBase, IPropUndoable
    {
        private string _Name;
        /// <summary>
        /// 唯一id
        /// </summary>
		public string Guid { get; set; } = IdHelper.NewGuid();

        /// <summary>
        /// 父级
        /// </summary>
        [JsonIgnore]
        [CloneParameter(CloneMode.None)]
        public ILogicDesignItem Father { get; set; }

        /// <summary>
        /// 检查可否添加撤销重做为真实为真
        /// </summary>
        [JsonIgnore]
        [CloneParameter(CloneMode.None)]
        public virtual bool CanRecordRedoUndo { get => !ActionManager.Instance.ActionIsExecuting && Father != null && Father.CanRecordRedoUndo; }

        /// <summary>
        /// 变量类型字符
        /// </summary>
        public string VariableTypeStr { get; set; }

        /// <summary>
        /// 参数名称
        /// </summary>
		public string Name
        {
            get => _Name;
            set
            {
                // The assignment runs inside the lambda given to TrySetPropRedoUndo rather than
                // directly, so the undo helper decides whether the change is applied and recorded.
                if(this.TrySetPropRedoUndo(nameof(Name), () => _Name = value, value, _Name))
                {
                    // Notification is raised only on a reported change, so an unchanged or refused
                    // value sends no PropertyChanged event.
                    RaisePropertyChanged();
                }
            }
        }

        private string _ObjectDefineGuid;
        /// <summary>
        /// 对象结构的Guid
        /// </summary>
        public virtual string ObjectDefineGuid
        {
            get => _ObjectDefineGuid;
            set
            {
                // Follows the same undo-aware pattern as Name, keyed by the property name.
                if(this.TrySetPropRedoUndo(nameof(ObjectDefineGuid), () => _ObjectDefineGuid = value, value, _ObjectDefineGuid))
                {
                    RaisePropertyChanged();
                }
            }
        }

    }
}
