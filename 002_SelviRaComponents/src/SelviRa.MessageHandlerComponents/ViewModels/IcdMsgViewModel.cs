/*
 * Wraps an IcdMsg for data binding and exposes its structure as a MsgDataInfoViewModel, created on
 * first read and written back into the model when replaced.
 */
using SelviRa.Core.ViewModels;
using SelviRa.Model.InnerModel.IcdMsgModels;
using Prism.Mvvm;

namespace SelviRa.MessageHandlerComponents.ViewModels
{
    public class IcdMsgViewModel : BindableBase
    {
        public IcdMsg model;

        public IcdMsgViewModel(IcdMsg model)
        {
            this.model = model;
        }

        private MsgDataInfoViewModel _MsgStuct;
        public MsgDataInfoViewModel MsgStruct
        {
            get
            {
                if (_MsgStuct == null)
                {
                    _MsgStuct = new MsgDataInfoViewModel(model.MsgStruct, this);
                }
                return _MsgStuct;
            }
            set
            {
                if (_MsgStuct != value)
                {
                    // The new view model's MsgDataInfo is copied into model.MsgStruct, so
                    // assigning null throws at that copy.
                    _MsgStuct = value;
                    model.MsgStruct = _MsgStuct.MsgDataInfo;
                    RaisePropertyChanged("MsgStruct");
                }
            }
        }
    }
}
