/*
 * Wraps one InputVariableInfo so a data grid can edit it, with each property reading and writing
 * straight through to the wrapped model and raising change notification. The variable name is
 * resolved by guid against the editor's variable list. Setting a name looks up its guid and type
 * in that list and writes all three back to the model, so a name missing from the list never
 * reaches the model through that setter.
 */
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.ViewMdoels;
using Prism.Commands;
using System;
using System.Windows.Controls;

namespace SelviRa.UserOperationComponents.ViewModels
{
    public class InputVariableInfoViewModel : InvokableBase
    {
        /// <summary>
        /// Public so that owners can reach the wrapped model, and UserInput reads it to keep its
        /// own list in step.
        /// </summary>
        public InputVariableInfo InputVariableInfo;
        /// <summary>
        /// Cache for VariableName, where string.Empty means not yet resolved.
        /// </summary>
        private string _variableName = string.Empty;
        public InputVariableInfoViewModel(InputVariableInfo model)
        {
            InputVariableInfo = model;
        }
        public int Id
        {
            get
            {
                return InputVariableInfo.Id;
            }
            set
            {
                InputVariableInfo.Id = value;
                this.RaisePropertyChanged(nameof(Id));
            }
        }

        public string VariableGuid
        {
            get
            {
                return InputVariableInfo.VariableGuid;
            }
            set
            {
                InputVariableInfo.VariableGuid = value;
                this.RaisePropertyChanged(nameof(VariableGuid));
            }
        }

        /// <summary>
        /// Scans every variable from the editor without stopping at a match, so if several share
        /// the guid the last one's name wins, and no match gives an empty string.
        /// </summary>
        public string GetVariableNameByGuid(string guid)
        {
            string rtnStr = "";
            foreach (VariableInfoModel item in EditorStudioViewModel.Instance.GetVariables(true, true))
            {
                if (item.Guid == guid)
                {
                    rtnStr = item.VariableName;
                }
            }
            return rtnStr;
        }

        /// <summary>
        /// Uses the same scan as GetVariableNameByGuid, and with no match returns the int value of
        /// VariableType.None.
        /// </summary>
        public int GetVariableTypeByGuid(string guid)
        {
            SelviRa.Model.Enums.VariableType rtnType = SelviRa.Model.Enums.VariableType.None;
            foreach (VariableInfoModel item in EditorStudioViewModel.Instance.GetVariables(true, true))
            {
                if (item.Guid == guid)
                {
                    rtnType = item.VariableType;
                }
            }
            return (int)rtnType;
        }

        /// <summary>
        /// Reverse lookup by name, where duplicate names resolve to the last match and an unknown
        /// name gives an empty string, which the VariableName setter treats as not found.
        /// </summary>
        public string GetVariableGuidByName(string name)
        {
            string rtnStr = "";
            foreach (VariableInfoModel item in EditorStudioViewModel.Instance.GetVariables(true, true))
            {
                if (item.VariableName == name)
                {
                    rtnStr = item.Guid;
                }
            }
            return rtnStr;
        }

        public int VariableType {
            get
            {
                return InputVariableInfo.VariableType;
            }
            set
            {
                InputVariableInfo.VariableType = value;
                this.RaisePropertyChanged(nameof(VariableType));
            }
        }
        public string VariableName
        {
            get
            {
                // An empty cache triggers a fresh lookup, so a guid that matches nothing is looked
                // up again on every read.
                if (_variableName == string.Empty)
                {
                    _variableName = GetVariableNameByGuid(InputVariableInfo.VariableGuid);
                }

                return _variableName;
            }
            set
            {
                var variableGuid=GetVariableGuidByName(value);
                // When the name is found, the guid, name and type are all taken from the same
                // editor variable so they stay consistent.
                if (variableGuid != "")
                {
                    InputVariableInfo.VariableGuid = variableGuid;
                    InputVariableInfo.VariableName = value;
                    InputVariableInfo.VariableType = GetVariableTypeByGuid(variableGuid);
                    _variableName = value;
                }
                else
                {
                    // When the name is not found, only the cache is cleared, so the model keeps
                    // its previous guid and the next read resolves the name from that guid again.
                    _variableName = "";
                }
                this.RaisePropertyChanged(nameof(VariableName));
            }
        }

        
        public string InvalidInputTip
        {
            get
            {
                return InputVariableInfo.InvalidInputTip;
            }
            set
            {
                InputVariableInfo.InvalidInputTip = value;
                this.RaisePropertyChanged(nameof(InvalidInputTip));
            }
        }

        public string InputTip
        {
            get
            {
                return InputVariableInfo.InputTip;
            }
            set
            {
                InputVariableInfo.InputTip = value;
                this.RaisePropertyChanged(nameof(InputTip));
            }
        }


        public object InputValue
        {
            get
            {
                return InputVariableInfo.InputValue;
            }
            set
            {
                InputVariableInfo.InputValue = value;
                this.RaisePropertyChanged(nameof(InputValue));
            }
        }
    }
}
