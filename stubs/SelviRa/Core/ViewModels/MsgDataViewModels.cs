// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.ViewModels：ICD 报文的视图模型，以及发送组件的“信号绑定”编辑器。
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Mvvm;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;

namespace SelviRa.Core.ViewModels
{
    /// <summary>
    /// 一条报文
    /// </summary>
    public class MsgDataInfoViewModel : BindableBase
    {
        public MsgDataInfoViewModel(MsgDataInfo msgDataInfo, object owner)
        {
            MsgDataInfo = msgDataInfo ?? new MsgDataInfo();
        }

        public MsgDataInfo MsgDataInfo { get; }

        public string Guid => MsgDataInfo.Guid;

        /// <summary>
        /// 报文中的信号（MsgDataInfo.SignalInMsgs 是字段，界面绑定此属性）
        /// </summary>
        public List<SignalInMsg> SignalInMsgs => MsgDataInfo.SignalInMsgs;

        public string Name
        {
            get => MsgDataInfo.Name;
            set
            {
                MsgDataInfo.Name = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// 信号绑定编辑器：选中一条报文，为它的每个信号给出原值或变量表达式
    /// </summary>
    public class MsgDataBindingEditorViewModel : BindableBase
    {
        private readonly MsgDataBindingEditInfo editInfo;
        private MsgDataInfoViewModel _selectMsg;
        private bool _isAllUseOriginalValue;

        public MsgDataBindingEditorViewModel(MsgDataBindingEditInfo editInfo, ObservableCollection<MsgDataInfoViewModel> msgs, object owner)
        {
            this.editInfo = editInfo;
            Msgs = msgs;
            SelectMsg = msgs.FirstOrDefault(m => m.Guid == editInfo.selectMsgGuid);
        }

        public ObservableCollection<MsgDataInfoViewModel> Msgs { get; }

        public MsgDataInfoViewModel SelectMsg
        {
            get => _selectMsg;
            set
            {
                if (SetProperty(ref _selectMsg, value))
                {
                    editInfo.selectMsgGuid = value?.Guid;
                    SignalInMsgBindingViewModels = new ObservableCollection<SignalInMsgBindingViewModel>(
                        (value?.MsgDataInfo.SignalInMsgs ?? new List<SignalInMsg>()).Select(signal => new SignalInMsgBindingViewModel(signal, editInfo)));
                    RaisePropertyChanged(nameof(SignalInMsgBindingViewModels));
                }
            }
        }

        public ObservableCollection<SignalInMsgBindingViewModel> SignalInMsgBindingViewModels { get; private set; } = new ObservableCollection<SignalInMsgBindingViewModel>();

        public MsgDataType DataType
        {
            get => editInfo.dataType;
            set
            {
                editInfo.dataType = value;
                RaisePropertyChanged();
            }
        }

        public string HexData
        {
            get => editInfo.hexData;
            set
            {
                editInfo.hexData = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 全部信号使用原值
        /// </summary>
        public bool IsAllUseOriginalValue
        {
            get => _isAllUseOriginalValue;
            set
            {
                if (SetProperty(ref _isAllUseOriginalValue, value))
                {
                    foreach (var row in SignalInMsgBindingViewModels)
                    {
                        row.SignalBindingInfoViewModel.IsUseOriginalValue = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 绑定表中的一行：一个信号及其绑定
    /// </summary>
    public class SignalInMsgBindingViewModel
    {
        public SignalInMsgBindingViewModel(SignalInMsg signal, MsgDataBindingEditInfo editInfo)
        {
            SignalInMsgViewModel = signal;
            editInfo.signalBindingInfoDict.TryGetValue(signal.Guid, out var binding);
            SignalBindingInfoViewModel = new SignalBindingInfoViewModel(signal.Name, binding ?? new SignalBindingInfo());
        }

        public SignalInMsg SignalInMsgViewModel { get; }

        public int Start
        {
            get => SignalInMsgViewModel.StartBit;
            set => SignalInMsgViewModel.StartBit = value;
        }

        public int Range
        {
            get => SignalInMsgViewModel.BitLength;
            set => SignalInMsgViewModel.BitLength = value;
        }

        public SignalBindingInfoViewModel SignalBindingInfoViewModel { get; }
    }

    public class SignalBindingInfoViewModel : BindableBase
    {
        public SignalBindingInfoViewModel(string name, SignalBindingInfo signalBindingInfo)
        {
            Name = name;
            this.signalBindingInfo = signalBindingInfo;
        }

        public string Name { get; }

        public SignalBindingInfo signalBindingInfo;

        public bool IsUseOriginalValue
        {
            get => signalBindingInfo.isUseOriginalValue;
            set
            {
                signalBindingInfo.isUseOriginalValue = value;
                RaisePropertyChanged();
            }
        }

        public string BindingVarExp
        {
            get => signalBindingInfo.bindingVarExp;
            set
            {
                signalBindingInfo.bindingVarExp = value;
                RaisePropertyChanged();
            }
        }
    }
}
