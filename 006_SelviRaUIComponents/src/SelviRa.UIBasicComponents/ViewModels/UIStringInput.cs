/*
 * View model for an editable text box bound to one editor variable by its Guid. BindingVarGuid
 * resolves Variable, which seeds StrValue from its "VariableValue" attribute. SynchronousData
 * overwrites StrValue from matching sync messages. When the view fires TextChangeCommand, StrValue
 * is written back to the variable and, only while the editor is in debug or run mode, sent as a
 * SyncData message over UDP. Templates are looked up in one resource dictionary loaded once for
 * the type.
 */
using SelviRa.Core.Helpers;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.RequestModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.ViewModels
{
    /// <summary>
    /// UIStringInput输入框
    /// </summary>
    public class UIStringInput : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;


        /// <summary>
        /// 静态构造函数
        /// </summary>
        static UIStringInput()
        {
            templateDic = new ResourceDictionary() { Source = new System.Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UIStringInput()
        {
            ViewTemplate = templateDic["UIStringInputTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UIStringInputSettingTemplate"] as ControlTemplate;
            Height = 32;
            Width = 120;
        }

        #region 字段
        private string _bindingVarGuid;
        private EditorItemBase _variable;
        private string _strValue;

       #endregion

        #region 属性

       

        /// <summary>
        /// 绑定变量的Guid
        /// </summary>
        public string BindingVarGuid
        {
            get { return _bindingVarGuid; }
            set
            {
                if (SetProperty(ref _bindingVarGuid, value))
                {
                    // FirstOrDefault yields null for an unknown Guid, which then clears StrValue
                    // through the Variable setter.
                    Variable = EditorStudioViewModel.Instance.TotalEditorItems.FirstOrDefault(o => o.Guid == value);
                }

            }
        }

        /// <summary>
        /// 绑定的变量实体
        /// </summary>
        [JsonIgnore]
        public EditorItemBase Variable
        {
            get { return _variable; }
            set { if (SetProperty(ref _variable, value))
                {
                    // Runs only when SetProperty reports a change; a null variable or a missing
                    // attribute leaves StrValue null.
                    StrValue = value?.GetAttribute("VariableValue")?.ToString();
                }
            }
        }

        public string StrValue
        {
            get { return _strValue; }
            set { SetProperty(ref _strValue, value);
            }
        }

        #endregion

        #region 方法
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            if (DataModel.Guid == BindingVarGuid)
            {
                // Only the text is updated; the variable's attribute is left alone here, so it is
                // written back only when the command runs.
                StrValue = DataModel.Value;
            }

            return base.SynchronousData(DataModel);
        }
        #endregion

        #region 命令

        private DelegateCommand _textChangeCommand;

        public DelegateCommand TextChangeCommand
        {
            get
            {
                // Assigns the cached field back to itself on each read; the command is created
                // once.
                return _textChangeCommand = _textChangeCommand ?? new DelegateCommand(ExcuteTextChangeCommand);
            }
        }

        private void ExcuteTextChangeCommand()
        {
            // This must come before the message, because the JSON reads VariableValue back from
            // Variable.
            if (Variable != null)
            {
                Variable.SetAttribute("VariableValue", StrValue);
            }


            // Outside debug and run modes the change stays local.
            if (!EditorStudioViewModel.Instance.IsDebug && !EditorStudioViewModel.Instance.IsRun)
            {
                return;
            }

            // Each message carries a new Guid and an empty GuidList; VariableValue is null when no
            // variable is bound.
            RunSendModel model = new RunSendModel
            {
                Guid = IdHelper.NewGuid(),
                Code = WpfToPythonCode.SyncData,
                GuidList = new List<string>(),
                JsonData = JsonHelper.SerializeObject(new { VariableGuid = BindingVarGuid, VariableValue = Variable?.GetAttribute("VariableValue")?.ToString() })
            };

            SelviRa.Core.SocketServices.UdpSend.SendDebugMessage(model);
        }
        #endregion
    }
}
