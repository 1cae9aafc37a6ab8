/*
 * Exposes a MsgUDP message's settings (period, cycle, direction, multicast, addresses and ports)
 * as bindable properties for a view. Each property reads and writes the wrapped model's field
 * directly, so the view model keeps no copy and edits land on the model at once. Setters raise a
 * change notification only when the new value differs. The nested message data view model is built
 * on first read from the model's msg field.
 */
using SelviRa.Core.ViewModels;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using Prism.Mvvm;

namespace SelviRa.UDPComponents.ViewModels
{
    /// <summary>
    /// Not public, so only code in this assembly can create it; the model must be given to the
    /// constructor before any property is read, since every getter reads from it.
    /// </summary>
    class MsgUDPViewModel : BindableBase
    {
        /// <summary>
        /// Public field holding the wrapped message; replacing it directly changes what every
        /// property returns but raises no change notification.
        /// </summary>
        public MsgUDP model;

        #region 重写类的非类变量
        public bool IsPeriod
        {
            get
            {
                return model.isPeriod;
            }
            set
            {
                // The guard stops redundant notifications: setting IsPeriod to true when
                // model.isPeriod is already true leaves the model as it is and fires no event.
                if (value != model.isPeriod)
                {
                    model.isPeriod = value;
                    RaisePropertyChanged("IsPeriod");
                }
            }
        }
        public int Cycle
        {
            get
            {
                return model.cycle;
            }
            set
            {
                // Example: with model.cycle at 100, setting Cycle to 100 does nothing, while
                // setting 200 stores 200 and notifies bindings of Cycle.
                if (value != model.cycle)
                {
                    model.cycle = value;
                    RaisePropertyChanged("Cycle");
                }
            }
        }
        /// <summary>
        /// 判断是接收还是发送
        /// </summary>
        public bool IsRecv
        {
            get
            {
                return model.isRecv;
            }
            set
            {
                if (value != model.isRecv)
                {
                    model.isRecv = value;
                    RaisePropertyChanged("IsRecv");
                }
            }
        }

        /// <summary>
        /// 判断是否是多播
        /// </summary>
        public bool IsMulticast
        {
            get
            {
                return model.isMulticast;
            }
            set
            {
                if (value != model.isMulticast)
                {
                    model.isMulticast = value;
                    RaisePropertyChanged("IsMulticast");
                }
            }
        }
        public string MulticastIp
        {
            get
            {
                return model.multicastIp;
            }
            set
            {
                // String != compares contents, so assigning an equal but separate string raises no
                // notification.
                if (value != model.multicastIp)
                {
                    model.multicastIp = value;
                    RaisePropertyChanged("MulticastIp");
                }
            }
        }
        /// <summary>
        /// UDP使用
        /// </summary>
        public string SrcIp
        {
            get
            {
                return model.srcIp;
            }
            set
            {
                if (value != model.srcIp)
                {
                    model.srcIp = value;
                    RaisePropertyChanged("SrcIp");
                }
            }
        }
        public string srcAddr
        {
            get
            {
                return model.addr;
            }
            set
            {
                if (value != model.addr)
                {
                    model.addr = value;
                    RaisePropertyChanged("srcAddr");
                }
            }
        }
        public string disAddr
        {
            get
            {
                return model.disaddr;
            }
            set
            {
                if (value != model.disaddr)
                {
                    model.disaddr = value;
                    // The notification uses disAddr, the property's own name, while the backing
                    // model field is disaddr.
                    RaisePropertyChanged("disAddr");
                }
            }
        }
        public int SrcPort
        {
            get
            {
                return model.srcPort;
            }
            set
            {
                if (value != model.srcPort)
                {
                    model.srcPort = value;
                    RaisePropertyChanged("SrcPort");
                }
            }
        }
        public string DstIp
        {
            get => model.dstIp;
            set
            {
                if (value != model.dstIp)
                {
                    model.dstIp = value;
                    RaisePropertyChanged("DstIp");
                }
            }
        }
        public int DstPort
        {
            get => model.dstPort;
            set
            {
                if (value != model.dstPort)
                {
                    model.dstPort = value;
                    RaisePropertyChanged("DstPort");
                }
            }
        }


        public MsgDataInfoViewModel MsgStruct
        {
            get
            {
                // Lazy creation: the first read wraps model.msg and passes this view model as the
                // second argument, and later reads return the same instance until the setter
                // replaces it.
                if (_MsgStuct == null)
                {
                    _MsgStuct = new MsgDataInfoViewModel(model.msg, this);
                }
                return _MsgStuct;
            }
            set
            {
                if (_MsgStuct != value)
                {
                    _MsgStuct = value;
                    // Writes the new wrapper's data back to the model so model.msg and MsgStruct
                    // stay in step.
                    model.msg = _MsgStuct.MsgDataInfo;
                    RaisePropertyChanged("MsgStruct");
                }
            }
        }

        private MsgDataInfoViewModel _MsgStuct;
        #endregion 重写类的非类变量


        #region 构造函数
        public MsgUDPViewModel(MsgUDP model)
        {
            // Stores the given model without checking it.
            this.model = model;
        }
        #endregion 构造函数
    }
}
