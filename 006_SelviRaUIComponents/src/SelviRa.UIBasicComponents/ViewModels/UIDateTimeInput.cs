/*
 * View model for an editable date-time field bound to one editor variable by its Guid. Values flow
 * in two ways: BindingVarGuid resolves Variable, whose "VariableValue" attribute seeds
 * StrDateTime, and SynchronousData overwrites StrDateTime from matching sync messages. Values flow
 * out when the view fires SelectedDateTimeChangedCommand. That command stores StrDateTime back on
 * the variable and, only while the editor is in debug or run mode, sends a SyncData message over
 * UDP. The view and settings templates come from a resource dictionary loaded once for the type.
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
    /// UIDateTimeInput输入框
    /// </summary>
    public class UIDateTimeInput : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        /// <summary>
        /// Loaded once in the static constructor and shared by every instance of this type.
        /// </summary>
        private static ResourceDictionary templateDic;


        /// <summary>
        /// 静态构造函数
        /// </summary>
        static UIDateTimeInput()
        {
            templateDic = new ResourceDictionary() { Source = new System.Uri(TemplateUri) };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UIDateTimeInput()
        {
            ViewTemplate = templateDic["UIDateTimeInputTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UIDateTimeInputSettingTemplate"] as ControlTemplate;
            Height = 32;
            Width = 220;
        }

        #region 字段
        private string _bindingVarGuid;
        private EditorItemBase _variable;
        private string _strDateTime;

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
                    // A Guid with no matching item sets Variable to null, which keeps the last
                    // StrDateTime.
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
            set
            {
                // When SetProperty reports no change, or the new variable is null, the text is not
                // reloaded.
                if (SetProperty(ref _variable, value) && value != null)
                {
                    StrDateTime = value.GetAttribute("VariableValue")?.ToString();
                }
            }
        }

        public string StrDateTime
        {
            get { return _strDateTime; }
            set { SetProperty(ref _strDateTime, value);
            }
        }

        #endregion

        #region 方法
        public override bool SynchronousData(SynchronousModel DataModel)
        {
            if (DataModel.Guid == BindingVarGuid)
            {
                // Incoming values replace the text as they arrive; nothing is written back to
                // Variable here, so the attribute is updated only when the command runs.
                StrDateTime = DataModel.Value;
            }

            return base.SynchronousData(DataModel);
        }
        #endregion

        #region 命令

        private DelegateCommand _selectedDateTimeChangedCommand;

        public DelegateCommand SelectedDateTimeChangedCommand
        {
            get
            {
                // Created on first read and then reused, so bindings always see the same command
                // instance.
                return _selectedDateTimeChangedCommand ?? (_selectedDateTimeChangedCommand = new DelegateCommand(ExcuteSelectedDateTimeChangedCommand));
            }
        }

        private void ExcuteSelectedDateTimeChangedCommand()
        {
            // This write must come first, because the JSON below reads the value back from
            // Variable rather than from StrDateTime.
            if (Variable != null)
            {
                Variable.SetAttribute("VariableValue", StrDateTime);
            }


            // Outside debug and run modes only the local variable changes; no message leaves the
            // process.
            if (!EditorStudioViewModel.Instance.IsDebug && !EditorStudioViewModel.Instance.IsRun)
            {
                return;
            }

            // Each message gets a fresh Guid and an empty GuidList. With no bound variable,
            // VariableValue serializes as null while VariableGuid still carries BindingVarGuid.
            RunSendModel model = new RunSendModel
            {
                Guid = IdHelper.NewGuid(),
                Code = WpfToPythonCode.SyncData,
                GuidList = new List<string>(),
                JsonData = JsonHelper.SerializeObject(new { VariableGuid = BindingVarGuid, VariableValue = Variable?.GetAttribute("VariableValue")?.ToString() })
            };

            UdpSend.SendDebugMessage(model);
        }
        #endregion
    }
}
