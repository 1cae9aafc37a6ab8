/*
 * View model for an on/off switch bound to one editor variable by its Guid. BindingVarGuid
 * resolves Variable, whose "VariableValue" attribute is converted to bool for IsOn, and
 * SynchronousData updates IsOn from matching sync messages. When the view fires
 * ToggleSwitchChangeCommand, IsOn is stored back on the variable as a bool. Only in debug or run
 * mode is it also sent as a SyncData message over UDP. The constructor sets no Width or Height,
 * unlike the other bound components.
 */
using SelviRa.Core.Helpers;
using SelviRa.Core.SocketServices;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.RequestModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.UIBasicComponents.ViewModels
{
    /// <summary>
    /// UIToggleSwitch开关
    /// </summary>
    public class UISwitch : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static UISwitch()
        {
            templateDic = new ResourceDictionary() { Source = new System.Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UISwitch()
        {
            ViewTemplate = templateDic["UISwitchTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UISwitchSettingTemplate"] as ControlTemplate;
        }

        #region 字段
        private string _bindingVarGuid;
        private EditorItemBase _variable;
        private bool _isOn;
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
                    // An unknown Guid gives null and leaves IsOn unchanged, since the Variable
                    // setter skips null.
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
            set {
                if (SetProperty(ref _variable, value)&&value!=null)
                {
                    // Convert.ToBoolean gives false for a null attribute and accepts a bool or
                    // text such as "True" or "false"; text like "1" or "yes" throws
                    // FormatException.
                    IsOn = Convert.ToBoolean(value.GetAttribute("VariableValue"));
                }
            }
        }

        public bool IsOn
        {
            get { return _isOn; }
            set { SetProperty(ref _isOn, value); }
        }

        #endregion

        #region 方法
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            if (DataModel.Guid == BindingVarGuid)
            {
                // A null Value converts to false. Any text other than true or false, in any
                // casing, throws out of this method before the base call.
                IsOn = Convert.ToBoolean(DataModel.Value);
            }

            return base.SynchronousData(DataModel);
        }
        #endregion

        #region 命令

        private DelegateCommand _toggleSwitchChangeCommand;

        public DelegateCommand ToggleSwitchChangeCommand
        {
            get
            {
                // Created on first read and reused.
                return _toggleSwitchChangeCommand ?? (_toggleSwitchChangeCommand = new DelegateCommand(ExcuteToggleSwitchChangeCommand));
            }
        }

        private void ExcuteToggleSwitchChangeCommand()
        {
            if (Variable != null)
            {
                // Stored as a bool, not as text the way the string and date-time inputs store
                // theirs.
                Variable.SetAttribute("VariableValue", IsOn);
            }


            // Outside debug and run modes only the local variable changes.
            if (!EditorStudioViewModel.Instance.IsDebug && !EditorStudioViewModel.Instance.IsRun)
            {
                return;
            }

            // Unlike the text inputs, VariableValue is taken from IsOn itself, so a value is sent
            // even with no bound variable; each message gets a new Guid and an empty GuidList.
            RunSendModel model = new RunSendModel
            {
                Guid = IdHelper.NewGuid(),
                Code = WpfToPythonCode.SyncData,
                GuidList = new List<string>(),
                JsonData = JsonHelper.SerializeObject(new { VariableGuid = BindingVarGuid, VariableValue = IsOn })
            };

            UdpSend.SendDebugMessage(model);
        }
        #endregion
    }
}
