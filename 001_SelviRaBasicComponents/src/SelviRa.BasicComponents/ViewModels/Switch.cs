/*
 * A switch-case component on top of SwitchBase that adds a bound variable, whose changes pass
 * through an undo-aware setter, and loads its view and setting templates. On export it writes the
 * bound variable's Guid and a copy of each case into a SwitchModel.
 */
using Newtonsoft.Json;
using SelviRa.Model.InnerModel.TreeNode;
using SelviRa.Common;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Interfaces.ComponentInterface.ResourceClass;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Model.ExportModel;
using SelviRa.Toolkit.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelviRa.BasicComponents.Models.ExportModel;
using SelviRa.Core;
using SelviRa.Model.Attributes;
using SelviRa.Toolkit.ViewMdoels;
using GuiLabs.Undo;
using Prism.Commands;
namespace SelviRa.BasicComponents.ViewModels
{
    /// <summary>
    /// switch case语句
    /// </summary>
    public class Switch : SwitchBase
    {
        #region 属性
        private VariableInfoModel _BindingVariable;

        public VariableInfoModel BindingVariable
        {
            get { return _BindingVariable; }
            // PropertyChanged is raised only when TrySetPropRedoUndo reports that the value was
            // applied.
            set { if(this.TrySetPropRedoUndo(nameof(BindingVariable),()=> { _BindingVariable = value; }, value, _BindingVariable))RaisePropertyChanged(); }
        }
        #endregion 属性

        const string TemplateUri = "pack://application:,,,/SelviRa.BasicComponents;component/Resource/Styles/InvokableStyles.xaml";
        static ResourceDictionary templateDic = new ResourceDictionary { Source = new System.Uri(TemplateUri) };
        public Switch()
        {
            ViewTemplate = templateDic["SwitchViewTemplate"] as ControlTemplate;
            SettingTemplate = templateDic["SwitchSettingTemplate"] as ControlTemplate;

            Width = 350;
            Height = 150;
        }

        #region 导出
        /// <summary>
        /// The SwitchModel is filled after the base call, and the value returned is whatever
        /// base.ExportProperties gives back for it.
        /// </summary>
        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            var model = new SwitchModel();
            var data = base.ExportProperties(model);

            // Null when no variable is bound.
            model.BindingVariableGuid = BindingVariable?.Guid;
            model.CaseList = new List<CaseModel>();
            // Each case is copied into a new CaseModel, so later edits to the live cases do not
            // alter the exported list.
            foreach (var c in CaseList)
                model.CaseList.Add(new CaseModel
                {
                    Guid = c.Guid,
                    CaseValue = c.CaseValue,
                    Index = c.Index,
                    IsDefault = c.IsDefault,
                    Tag=c.Tag
                });
            return data;
        }

        #endregion
    }
}
