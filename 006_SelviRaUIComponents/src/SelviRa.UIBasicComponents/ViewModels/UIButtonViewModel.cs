/*
 * View-model for a button that, when clicked, asks the running backend to call another component.
 * It sends a CustomMsg through UdpSend.SendDebugMessage, with the chosen component's Guid as its
 * JSON data. The command is created on first access and is excluded from cloning.
 */
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Core.SocketServices;
using SelviRa.Model.Attributes;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.RequestModel;
using SelviRa.Toolkit.ViewMdoels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SelviRa.UIBasicComponents.ViewModels
{
    public class UIButtonViewModel : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;
         static UIButtonViewModel()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        public UIButtonViewModel()
        {
            Width = 100;
            Height = 50;
            ViewTemplate = templateDic["UIButtonViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UIButtonSettingTemplate"] as ControlTemplate;

        }

        /// <summary>
        /// The component the button calls. It is set through TrySetPropRedoUndo, so changes can be
        /// undone, and change notification is raised only when that call succeeds.
        /// </summary>
        private ComponentInfoModel _CallComponent;
        public ComponentInfoModel CallComponent
        {
            get { return _CallComponent; }
            set
            {
                if (this.TrySetPropRedoUndo("CallComponent", () => { _CallComponent = value; }, value, _CallComponent))
                {
                    RaisePropertyChanged("CallComponent");
                }
            }
        }

        private Color _BackgroundButton;

        public Color BackgroundButton
        {
            get
            {
                return _BackgroundButton;
            }
            set
            {
                // BindBackgroundButton is raised even when SetProperty finds the value unchanged.
                SetProperty<Color>(ref _BackgroundButton, value);
                RaisePropertyChanged("BindBackgroundButton");
            }
        }

        /// <summary>
        /// Computed on every read from BackgroundButton, and it returns a new brush each time. Its
        /// change notice comes only from the BackgroundButton setter.
        /// </summary>
        public Brush BindBackgroundButton
        {
            get
            {
                return new SolidColorBrush(BackgroundButton);
            }
        }

        private DelegateCommand _ClickCommand;
        [CloneParameter(SelviRa.Model.Attributes.CloneMode.None)]
        public DelegateCommand ClickCommand
        {
            get
            {
                return _ClickCommand ?? (_ClickCommand = new DelegateCommand(ExecuteClickCommand));
            }
        }

        private void ExecuteClickCommand()
        {
            // With no target chosen, an info notification is shown and nothing is sent.
            if (CallComponent == null)
            {
                HandyControl.Controls.Growl.Info("没选择调用组件");
                return;
            }

            // Every click gets a new message Guid, and the call carries an empty GuidList.
            UdpSend.SendDebugMessage(new RunSendModel()
            {
                Guid = IdHelper.NewGuid(),
                Code = WpfToPythonCode.CustomMsg,
                GuidList = new List<string>(),
                JsonData = CallComponent.Guid
            });
        }
    }
}
