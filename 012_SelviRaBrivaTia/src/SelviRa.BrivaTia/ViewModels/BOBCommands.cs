/*
 * View model for a single-line, fixed-size command component that belongs to a controller. Its
 * templates come from a resource dictionary loaded once for the class. The component stores a
 * selected command index and exports it together with its parent controller's guid. For code
 * generation it hands that export model to a nested ResourceService, which turns it into one call
 * on the controller's generated variable. The OK and Cancel commands only close the window they
 * are given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.Enums;
using SelviRa.Model.ExportModel;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using SelviRa.Model.Attributes;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.BrivaTia.Models.ExportModel;
using Encoding = System.Text.Encoding;

namespace SelviRa.BrivaTia.ViewModels
{
    internal class BOBCommands : InvokableBase
    {
        /// <summary>
        /// 模板
        /// </summary>
        private const string TemplateUri = "pack://application:,,,/SelviRa.BrivaTia;component/Resource/Styles/BrivaTiaStyles.xaml";

        /// <summary>
        /// Runs once before the first instance is built, so every instance reads its templates from
        /// the same loaded dictionary.
        /// </summary>
        static BOBCommands()
        {
            templateDic = new ResourceDictionary()
            {
                Source = new Uri(TemplateUri)
            };
        }

        public BOBCommands()
        {
            this.ViewTemplate = templateDic["BOBCommandsViewTemplate"] as ControlTemplate;
            // SettingTemplate and ComplexSettingTemplate both come from the same resource key; a
            // missing key or a resource that is not a template leaves the property null through
            // the as cast.
            this.SettingTemplate = templateDic["BOBCommandsComplexSettingTemplate"] as ControlTemplate;
            this.ComplexSettingTemplate = templateDic["BOBCommandsComplexSettingTemplate"] as ControlTemplate;

            ComponentStyle = ComponentViewStyle.SingleLine;
            IsResize = false;
        }

        private ILogicDesignItem fartherController;

        private static ResourceDictionary templateDic;

        public string BOBCommand
        {
            get => _BOBCommand;
            set => SetProperty(ref _BOBCommand, value);
        }

        private string _BOBCommand;

        public int SelectCammandIndex
        {
            get => _SelectCammandIndex;
            set => SetProperty(ref _SelectCammandIndex, value);
        }

        private int _SelectCammandIndex;

        /// <summary>
        /// Created on first access and then reused; a null window parameter is ignored, and the
        /// attributes keep the command out of cloning and JSON output.
        /// </summary>
        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<Window> OkCommand => _OkCommand ??= new DelegateCommand<Window>((wins) =>
        {
            wins?.Close();
        });

        private DelegateCommand<Window> _OkCommand;

        [CloneParameter(CloneMode.None)]
        [JsonIgnore]
        public DelegateCommand<Window> CancelCommand => _CancelCommand ??= new DelegateCommand<Window>((wins) =>
        {
            wins?.Close();
        });

        private DelegateCommand<Window> _CancelCommand;

        public override ElementModel ExportProperties(ElementModel dataModel = default)
        {
            BOBCommandsModel model = new BOBCommandsModel();
            // The base fills its shared fields into the same model first, then the
            // command-specific values are added.
            base.ExportProperties(model);
            // The stored guid is RelevanceControllerGuid itself; the lookup only requires that an
            // item with that guid exists in the editor's TotalInvItems. First throws if none does,
            // and the cast throws if LogicDesign is not an EditorBase.
            model.fatherGuid = ((EditorBase)LogicDesign).TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).First().Guid;
            model.SelectCammandIndex = SelectCammandIndex;
            return model;
        }

        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> resources = new List<ICodeResourceService>();
            ResourceService resourceService = new ResourceService(DataModel);
            resources.Add(resourceService);
            return resources;
        }

        public class ResourceService : IPyCodeResourceService
        {
            BOBCommandsModel dataModel;

            /// <summary>
            /// Copies only fatherGuid and SelectCammandIndex out of the generic export model by
            /// property name, so snippet generation works from these two values alone.
            /// </summary>
            public ResourceService(ElementModel DataModel)
            {
                dataModel = new BOBCommandsModel();
                dataModel.fatherGuid = ObjHelper.GetProperty<string>(DataModel, nameof(dataModel.fatherGuid));
                dataModel.SelectCammandIndex = ObjHelper.GetProperty<int>(DataModel, nameof(dataModel.SelectCammandIndex));
            }

            public List<LibResource> DependentLibs => throw new NotImplementedException();
            public List<SelviRa.Model.InnerModel.VariableModel.VariableInfoModel> InternalVariables => throw new NotImplementedException();

            /// <summary>
            /// 获取导入代码片段
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public string GetImportCodeSnippet(ICodeManagementService varManageService)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// 获取逻辑代码片段
            /// </summary>
            /// <param name="varManageService"></param>
            /// <returns></returns>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                // The parent guid is resolved to the variable name the code manager gave the
                // controller; for a name ctrl and index 2 the snippet is ctrl.SmitBOBCommand(2).
                var controller = varManageService.GetVarName(dataModel.fatherGuid);
                return $"{controller}.SmitBOBCommand({dataModel.SelectCammandIndex})";
            }
        }
    }
}
