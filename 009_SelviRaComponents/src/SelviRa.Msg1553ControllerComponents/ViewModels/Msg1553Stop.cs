/*
 * Provides the stop block, whose generated code is a single Stop call on the linked card variable.
 * ExportProperties records the linked controller's Guid as fatherGuid. GetCodeResourceServices
 * wraps the exported model in a ResourceService, whose GetBlockResourceModel looks up the card's
 * variable name for that Guid and builds the line. It carries no message list.
 */
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Msg1553ControllerComponents.Models.ExportModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.Msg1553ControllerComponents.ViewModels
{
    class Msg1553Stop : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.Msg1553ControllerComponents;component/Resource/Styles/Msg1553ControllerComponentsStyles.xaml";

        private static ResourceDictionary templateDic;
        static Msg1553Stop()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        public Msg1553Stop()
        {
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["Msg1553StopComplexSettingTemplate"] as ControlTemplate;
            this.ComponentStyle = ComponentViewStyle.BackgroundWithContent;
            this.IsResize = false;
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            Msg1553StopModel model = new Msg1553StopModel();

            base.ExportProperties(model);
            // The value equals RelevanceControllerGuid, but First() throws
            // InvalidOperationException when no item in TotalInvItems has it, so export fails for
            // a block with no matching controller.
            model.fatherGuid = this.LogicDesign.TotalInvItems.Where(x => x.Guid == this.RelevanceControllerGuid).First().Guid;
            return model;
        }
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> codeResourceServices = new List<ICodeResourceService>();

            ResourceService service = new ResourceService(DataModel);

            codeResourceServices.Add(service);

            return codeResourceServices;
        }

        public class ResourceService:IPyCodeResourceService
        {
            private Msg1553StopModel dataModel;
            public ResourceService(ElementModel DataModel)
            {
                this.dataModel = new Msg1553StopModel() { Guid = DataModel.Guid, Name = DataModel.Name };            
                // Only fatherGuid is read back, by name, from the exported model.
                this.dataModel.fatherGuid = ObjHelper.GetProperty<string>(DataModel, "fatherGuid");
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // Without a code management service the block carries Guid and Name with null
                // code.
                if (varManageService == null)
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                else
                {
                    // Indentation comes from prefixing tabSig, not from the service's Indent; with
                    // card variable x the code is tabSig + "x.Stop()".
                    string tabSig = CodeSnippetSpaceStringHelper.tabSig;
                    var cardVarName = varManageService.GetVarName(dataModel.fatherGuid);
                    var code = tabSig + cardVarName + ".Stop()";
                 
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, code ?? "");
                }
            }
        }
    }
}
