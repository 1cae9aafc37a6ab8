/*
 * Holds the settings of a member assignment: the candidate member variables, the selected index,
 * the operation and its choices, and a text value. Setting MemberIndex copies the selected
 * member's VariableType, as text, into MemberType and announces it. Both collections are created
 * empty on first read.
 */
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// x.MemberAssignment 的配置model
    /// </summary>
    public class MemberConfigValueViewModel : BindableBase
    {
        int _MemberIndex;
        public int MemberIndex
        {
            get { return _MemberIndex; }
            set
            {
                // SetProperty announces the change only when the value differs. The MemberIndex
                // notification further down fires in every case.
                SetProperty(ref _MemberIndex, value);

                // The index is used only when it falls inside Members. For example, with 3
                // members, values 0 to 2 update MemberType, while -1 or 3 leave it as it was.
                if (_MemberIndex >= 0 && _MemberIndex < Members.Count())
                {
                    MemberType = Members[_MemberIndex].VariableType.ToString();

                    // MemberType is an auto-property without notification, so its change is raised
                    // here.
                    RaisePropertyChanged("MemberType");
                }
                RaisePropertyChanged("MemberIndex");
            }
        }

        ObservableCollection<VariableInfoModel> _Members;
        public ObservableCollection<VariableInfoModel> Members
        {
            get
            {
                // The first read creates an empty list. Reading MemberIndex's range against it
                // before members are added then finds zero entries.
                if (_Members == null)
                    _Members = new ObservableCollection<VariableInfoModel>();

                return _Members;
            }
            set
            {
                if (value != _Members)
                {
                    _Members = value;

                    RaisePropertyChanged("Members");
                }
            }
        }

        string _OperateType;
        public string OperateType
        {
            get { return _OperateType; }
            set
            {
                if (value != _OperateType)
                {
                    _OperateType = value;

                    RaisePropertyChanged("OperateType");
                }
            }
        }


        ObservableCollection<string> _OperateTypes;

        public ObservableCollection<string> OperateTypes
        {
            get
            {
                if (_OperateTypes == null)
                    _OperateTypes = new ObservableCollection<string>();

                return _OperateTypes;
            }
            set
            {
                if (value != _OperateTypes)
                {
                    _OperateTypes = value;

                    RaisePropertyChanged("OperateTypes");
                }
            }
        }

        /// <summary>
        /// Assigning these plain properties directly raises no change notification.
        /// </summary>
        public string MemberType { get; set; }

        public string StrValue { get; set; }

        public string ToConfigString()
        {
            return "";
        }
    }
}
