/*
 * View-model for a combo box whose item list and selection are tied to two editor variables named
 * by Guid. Only the Guid properties are serialized, and the resolved variables are JsonIgnore.
 * Setting a Guid looks the item up again in EditorStudioViewModel.Instance.TotalEditorItems.
 * Setting ItemSourceVarGuid resolves ItemSourceVar, which rebuilds ItemsSource. Setting
 * SelItemVarGuid resolves SelItemVar, which picks the matching SelectedItem from the source list.
 * The selection-change command writes the chosen item back into the selected variable. In debug or
 * run mode it also sends it out as a DragFormVariable message.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using SelviRa.Core;
using SelviRa.Core.Helpers;
using SelviRa.Core.SocketServices;
using SelviRa.Model.Attributes;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Model.RequestModel;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.Model.Enums;

namespace SelviRa.UIBasicComponents.ViewModels
{
    public class UIComboBox : UIComponentBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.UIBasicComponents;component/Resource/Styles/UIBasicComponentsStyles.xaml";
        private static ResourceDictionary templateDic;
        /// <summary>
        /// Read from the source variable's attribute. It decides whether items are structure
        /// objects or comma-separated strings.
        /// </summary>
        private ArrayItemType _arrayItemType;

        private string _itemSourceVarGuid;
        private EditorItemBase _itemSourceVar;

        private object _itemsSource;

        private string _selItemVarGuid;
        private EditorItemBase _selItemVar;

        private object _selectedItem;
        static UIComboBox()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }
        public UIComboBox()
        {
            ViewTemplate = templateDic["UIComboBoxTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["UIComboBoxSettingTemplate"] as ControlTemplate;
            Height = 32;
            Width = 220;
            

        }

        public ArrayItemType ArrayItemType
        {
            get => _arrayItemType;
            set => SetProperty(ref _arrayItemType, value);
        }

        public string ItemSourceVarGuid
        {
            get => _itemSourceVarGuid;
            set
            {
                if (SetProperty(ref _itemSourceVarGuid, value))
                {
                    // An unknown Guid gives null. ArrayItemType then keeps its previous value, and
                    // ItemsSource becomes null.
                    ItemSourceVar = EditorStudioViewModel.Instance.TotalEditorItems.FirstOrDefault(o => o.Guid == value);
                    if (ItemSourceVar != null)
                        ArrayItemType = (ArrayItemType) ItemSourceVar?.GetAttribute("ArrayItemType");
                }
            }
        }

        [JsonIgnore]
        public EditorItemBase ItemSourceVar
        {
            get => _itemSourceVar;
            set
            {
                if (SetProperty(ref _itemSourceVar, value))
                {
                    ItemsSource = GetItemsSource();
                }
            }
        }

        public object ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        public string SelItemVarGuid
        {
            get => _selItemVarGuid;
            set
            {
                // Matching the selection needs ArrayItemType and ItemSourceVar already set. If
                // this Guid is assigned before ItemSourceVarGuid, SelectedItem is left as it is.
                if (SetProperty(ref _selItemVarGuid, value))
                    SelItemVar = EditorStudioViewModel.Instance.TotalEditorItems.FirstOrDefault(o => o.Guid == value);
            }
        }

        [JsonIgnore]
        public EditorItemBase SelItemVar
        {
            get => _selItemVar;
            set
            {
                // For object items, the first structure in the selected variable is matched by
                // InstanceGuid against the source list. SelectedItem then becomes the list's own
                // instance, not the copy from the variable. If nothing matches, SelectedItem
                // becomes null. In any other mode, SelectedItem is left as it is.
                if (SetProperty(ref _selItemVar, value))
                    if (ArrayItemType == ArrayItemType.Object)
                    {
                        var currentStruct =
                            (SelItemVar?.GetAttribute("ObjectValues") as IList<StructureInfoModel>)?.FirstOrDefault();
                        var itemList = ItemSourceVar?.GetAttribute("ObjectValues") as IList<StructureInfoModel>;
                        if (currentStruct != null)
                            SelectedItem = itemList?.FirstOrDefault(o => o.InstanceGuid == currentStruct.InstanceGuid);
                    }
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        private DelegateCommand _cbxSelectionChangeCommand;

        public DelegateCommand CbxSelectionChangeCommand
        {
            get
            {
                return _cbxSelectionChangeCommand ?? (_cbxSelectionChangeCommand = new DelegateCommand(ExcuteCbxSelectionChangeCommand));
            }
        }

        private void ExcuteCbxSelectionChangeCommand()
        {
            // The selection is stored as element 0 of the selected variable's ObjectValues. An
            // existing first element is replaced, and an empty list gets one added. A SelectedItem
            // that is not a StructureInfoModel is written as null.
            if (SelItemVar != null && ArrayItemType == ArrayItemType.Object && SelItemVar!=null)
            {
                IList<StructureInfoModel> structList = SelItemVar.GetAttribute("ObjectValues") as IList<StructureInfoModel>;
                if(structList.Count>0)
                {
                    structList[0] = SelectedItem as StructureInfoModel;
                }
                else
                {
                    structList.Add(SelectedItem as StructureInfoModel);
                }
            }



            // Outside debug and run modes, the change stays local to the editor, and no message is
            // sent.
            if (!EditorStudioViewModel.Instance.IsDebug && !EditorStudioViewModel.Instance.IsRun)
            {
                return;
            }
            UdpSend.SendDebugMessage(new RunSendModel()
            {
                Guid = IdHelper.NewGuid(),
                Code = WpfToPythonCode.DragFormVariable,
                GuidList = new List<string>(),
                JsonData = JsonHelper.SerializeObject(new { ItemSourceVarGuid, SelectedItem })
            });
        }

        /// <summary>
        /// Reads ArrayItemType from the variable itself rather than from the property. This means
        /// the result does not depend on the order in which the properties were set. Object arrays
        /// return the ObjectValues attribute as is. Any other array type takes the first variable's
        /// value and splits it on commas, so "a,b,c" becomes three strings, "a", "b" and "c".
        /// </summary>
        public object GetItemsSource()
        {
            var itemSourceVar = ItemSourceVar;
            if (itemSourceVar == null)
                return null;
            var arrayItemType = (ArrayItemType) itemSourceVar.GetAttribute("ArrayItemType");
            if (arrayItemType == ArrayItemType.Object)
            {
                return itemSourceVar.GetAttribute("ObjectValues");
            }

            return itemSourceVar.GetVariables(true, true).FirstOrDefault()
                .VariableValue.Split(',');
        }
        
    }
}
