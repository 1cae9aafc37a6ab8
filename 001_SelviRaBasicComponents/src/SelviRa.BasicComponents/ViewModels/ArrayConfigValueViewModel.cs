/*
 * Holds the settings of an array operation: the selected variable, the operation, the item type,
 * the index and three visibility flags. Choosing an operation through OperateType picks which one
 * of the add, clear and delete flags is Visible. It writes their backing fields directly and then
 * raises notifications for all three. OperateTypes is created empty on first read.
 */
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.BasicComponents.ViewModels
{
    public class ArrayConfigValueViewModel : InvokableBase
    {
        VariableInfoModel _SelectVariable;
        public VariableInfoModel SelectVariable
        {
            get { return _SelectVariable; }
            set
            {
                // If the same instance is assigned again, no notification is raised.
                if (value != _SelectVariable)
                {
                    _SelectVariable = value;

                    RaisePropertyChanged("SelectVariable");
                }
            }
        }

        string _OperateType;

        /// <summary>
        /// 操作类型，目前包含：清空，增加，删除
        /// </summary>
        public string OperateType
        {
            get { return _OperateType; }
            set
            {
                if (value != _OperateType)
                {
                    _OperateType = value;

                    // The operation strings are the literal clear, add and delete words listed in
                    // the summary above. Any other value leaves all three flags as they were, but
                    // the notifications below still fire.
                    if (_OperateType == "清空")
                    {
                        // Writing the backing fields skips SetProperty, so nothing is announced
                        // per field. The three notifications below must follow, or bound controls
                        // keep their old visibility.
                        _DelVisibility = Visibility.Hidden;
                        _AddVisibility = Visibility.Hidden;
                        _ClearVisibility = Visibility.Visible;

                    }
                    else if (_OperateType == "增加")
                    {
                        _DelVisibility = Visibility.Hidden;
                        _AddVisibility = Visibility.Visible;
                        _ClearVisibility = Visibility.Hidden;
                    }
                    else if (_OperateType == "删除")
                    {
                        _DelVisibility = Visibility.Visible;
                        _AddVisibility = Visibility.Hidden;
                        _ClearVisibility = Visibility.Hidden;
                    }

                    // OperateType is announced before the flags, so listeners see the new
                    // operation first and the flag states next.
                    RaisePropertyChanged("OperateType");

                    RaisePropertyChanged("AddVisibility");
                    RaisePropertyChanged("ClearVisibility");
                    RaisePropertyChanged("DelVisibility");
                }
            }
        }


        ObservableCollection<string> _OperateTypes;

        public ObservableCollection<string> OperateTypes
        {
            get
            {
                // Reading the property never yields null. If it is set to null, the next read
                // builds a new empty collection.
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
        /// Starts as an empty string rather than null.
        /// </summary>
        string _ArrayItemType = ""; 

        public string ArrayItemType
        {
            get { return _ArrayItemType; }
            set { SetProperty(ref _ArrayItemType, value); }
        }

        /// <summary>
        /// The index is kept as text, starting at "0", and is not parsed or range-checked here.
        /// </summary>
        string _Index = "0";

        public string Index
        {
            get { return _Index; }
            set { SetProperty(ref _Index, value); }
        }

        /// <summary>
        /// The default Visibility value is Visible, so all three flags stay Visible until
        /// OperateType picks one.
        /// </summary>
        Visibility _AddVisibility;

        public Visibility AddVisibility
        {
            get { return _AddVisibility; }
            // Setting a flag directly changes only that flag and leaves the other two untouched.
            set { SetProperty(ref _AddVisibility, value); }
        }

        Visibility _ClearVisibility;

        public Visibility ClearVisibility
        {
            get { return _ClearVisibility; }
            set { SetProperty(ref _ClearVisibility, value); }
        }

        Visibility _DelVisibility;

        public Visibility DelVisibility
        {
            get { return _DelVisibility; }
            set { SetProperty(ref _DelVisibility, value); }
        }
    }
}
