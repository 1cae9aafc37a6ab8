/*
 * Wraps one Msg1553 message so a view can bind to its fields. Each property reads and writes the
 * matching field of the wrapped model, so edits land in that same Msg1553 object. Setters raise a
 * change notification only when the new value differs. MsgStruct lazily builds a
 * MsgDataInfoViewModel over the message's msg field and writes a replacement's MsgDataInfo back
 * into it.
 */
using SelviRa.Core.ViewModels;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using Prism.Mvvm;

namespace SelviRa.Msg1553ControllerComponents.ViewModels
{
    class Msg1553ViewModel: BindableBase
    {
        /// <summary>
        /// Public and replaceable; the parameterless constructor keeps this fresh instance, while
        /// the other constructor replaces it with the given message.
        /// </summary>
        public Msg1553 model=new Msg1553();
        private MsgDataInfoViewModel _MsgStruct;

        public Msg1553ViewModel(Msg1553 _model)
        {
            model = _model;
        }
        public Msg1553ViewModel()
        {

        }


        public string SrcAddr
        {
            get { return model.srcAddr; }
            set
            {
                // Strings compare by value here, so assigning an equal address raises no
                // notification.
                if (value != model.srcAddr)
                {
                    model.srcAddr = value;
                    RaisePropertyChanged("SrcAddr");
                }
            }
        }

        public int SrcSubAddr
        {
            get { return model.srcSubAddr; }
            set
            {
                if (value != model.srcSubAddr)
                {
                    model.srcSubAddr = value;
                    RaisePropertyChanged("SrcSubAddr");
                }
            }
        }

        public string DstAddr
        {
            get { return model.dstAddr; }
            set
            {
                if (value != model.dstAddr)
                {
                    model.dstAddr = value;
                    RaisePropertyChanged("DstAddr");
                }
            }
        }

        public int DstSubAddr
        {
            get { return model.dstSubAddr; }
            set
            {
                if (value != model.dstSubAddr)
                {
                    model.dstSubAddr = value;
                    RaisePropertyChanged("DstSubAddr");
                }
            }
        }

        public bool IsPeriod
        {
            get { return model.isPeriod; }
            set
            {
                if (value != model.isPeriod)
                {
                    model.isPeriod = value;
                    RaisePropertyChanged("IsPeriod");
                }
            }
        }

        public int WordCount
        {
            get { return model.wordCount; }
            set
            {
                if (value != model.wordCount)
                {
                    model.wordCount = value;
                    RaisePropertyChanged("WordCount");
                }
            }
        }

        public int Cycle
        {
            get { return model.cycle; }
            set
            {
                if (value != model.cycle)
                {
                    model.cycle = value;
                    RaisePropertyChanged("Cycle");
                }
            }
        }

        public MsgDataInfoViewModel MsgStruct
        {
            get 
            {
                // Created on first read from model.msg, with this view model as its second
                // argument, and cached afterwards, so a later change of model does not rebuild it.
                if (_MsgStruct == null)
                {
                    _MsgStruct = new MsgDataInfoViewModel(model.msg, this);
                }
                return _MsgStruct;
            }
            set
            {
                if (_MsgStruct != value)
                {
                    _MsgStruct = value;
                    // Keeps model.msg in step with the new wrapper, so the underlying message
                    // holds the replacement's data.
                    model.msg = _MsgStruct.MsgDataInfo;
                    RaisePropertyChanged("MsgStruct");
                }
            }
        }
    }
}
