/*
 * Holds one topic row in a filter list: a key, a topic name and a check flag. When the user
 * changes the flag, the row calls back into its Parent so the parent can rebuild its
 * selected-topic list and update its IsAllTopicChecked flag from the state of all rows. Parent
 * must be assigned by the owner; while it is null, a row only raises its own change notification.
 */
using Prism.Mvvm;
using System;
using System.Linq;

namespace SelviRa.DranoLix.ViewModels
{
    public  class FilterConiditionDisplayViewModel:BindableBase
    {
        public GarnoNexStart Parent;
        /// <summary>
        /// Delegates to the parent; it does nothing when no parent is attached.
        /// </summary>
        public void UpdateSelectTopicNmaeList()
        {
            if (Parent != null)
            {
                Parent.UpdateSelectTopicNmaeList();
            }
        }

        private bool _isCheck;
        public bool IsCheck
        {
            get
            {
                return _isCheck;
            }

            set
            {
                if (value != _isCheck)
                {
                    _isCheck = value;
                    RaisePropertyChanged("IsCheck");
                    if (Parent!=null)
                    {
                        Parent.UpdateSelectTopicNmaeList();
                        // While the parent's IsAllTopicCheckedClick is true, the aggregate flag is
                        // left as it is. Otherwise it is recomputed from every row. For example,
                        // with three rows and two checked it becomes false, and with an empty list
                        // it also becomes false.
                        if (Parent.IsAllTopicCheckedClick==false)
                        {
                            
                            if (Parent.DisplayFilterConiditions.Count() > 0)
                            {
                                {
                                    if (Parent.DisplayFilterConiditions.All(x => x.IsCheck))
                                    {
                                        Parent.IsAllTopicChecked = true;
                                        return;
                                    }
                                }
                            }
                            Parent.IsAllTopicChecked = false;


                        }
                    }

                }
            }
        }
        /// <summary>
        /// Makes bindings re-read IsCheck without going through the setter, so no parent update is
        /// triggered.
        /// </summary>
        public void RefreshCheckState()
        {
            RaisePropertyChanged("IsCheck");
        }
        private string _key;
        public string Key
        {
            get
            {
                return _key;
            }

            set
            {
                if (value != _key)
                {
                    SetProperty(ref _key, value);
                }
            }
        }
        private string _topicName;

        public string TopicName
        {
            get
            {
                return _topicName;
            }

            set
            {
                if (value != _topicName)
                {
                    SetProperty(ref _topicName, value);
                }
            }
        }
    }
}
