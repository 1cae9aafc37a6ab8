/*
 * Provides the start-BC block of a logic design and turns it into generated script text.
 * ExportProperties copies the linked controller's ConfigMsgs list and Guid into a
 * Msg1553StartBCModel. GetCodeResourceServices wraps that exported model in a ResourceService,
 * which reads the same values back by property name. GetBlockResourceModel then calls
 * GetLogicCodeSnippet, which emits one RegBlock1553 per configured message and then a StartBC call
 * on the card variable found for fatherGuid. The service sees only what the model handed to it
 * holds.
 */
using SelviRa.Core.Helpers;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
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
    class Msg1553StartBC : InvokableBase
    {
        private const string TemplateUri = "pack://application:,,,/SelviRa.Msg1553ControllerComponents;component/Resource/Styles/Msg1553ControllerComponentsStyles.xaml";

        /// <summary>
        /// Loaded once per type by the static constructor and shared by every instance, which looks
        /// its templates up here by key.
        /// </summary>
        private static ResourceDictionary templateDic;
        static Msg1553StartBC()
        {
            templateDic = new ResourceDictionary() { Source = new Uri(TemplateUri) };
        }

        public Msg1553StartBC()
        {
            // An entry that is not a ControlTemplate leaves the template null, because of the as
            // cast.
            ViewTemplate = templateDic["ViewTemplate"] as ControlTemplate;
            ComplexSettingTemplate = templateDic["Msg1553StartBCComplexSettingTemplate"] as ControlTemplate;
            this.ComponentStyle = ComponentViewStyle.BackgroundWithContent;
            this.IsResize = false;
        }

        public override ElementModel ExportProperties(ElementModel dataModel = null)
        {
            Msg1553StartBCModel model = new Msg1553StartBCModel();

            base.ExportProperties(model);
            // First() throws InvalidOperationException if no item in TotalInvItems has
            // RelevanceControllerGuid. The list returned by GetAttribute is stored here without
            // copying, and the cast throws if the attribute is some other type.
            model.ConfigMsgs = (List<Msg1553>)this.LogicDesign.TotalInvItems.Where(x => x.Guid == this.RelevanceControllerGuid).First().GetAttribute("ConfigMsgs");
            model.fatherGuid=RelevanceControllerGuid;
            return model;
        }
        public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
        {
            List<ICodeResourceService> codeResourceServices = new List<ICodeResourceService>();

            ResourceService service = new ResourceService(DataModel);

            codeResourceServices.Add(service);

            return codeResourceServices;
        }
        public class ResourceService : IPyCodeResourceService
        {
            private Msg1553SendModel dataModel;
            public ResourceService(ElementModel DataModel)
            {
                // Rebuilds the values from the generic DataModel by property name, so the exported
                // model must keep the names ConfigMsgs and fatherGuid.
                this.dataModel = new Msg1553SendModel() { Guid = DataModel.Guid, Name = DataModel.Name };            
                this.dataModel.ConfigMsgs = ObjHelper.GetProperty<List<Msg1553>>(DataModel, "ConfigMsgs");
                this.dataModel.fatherGuid = ObjHelper.GetProperty<string>(DataModel, "fatherGuid");
            }

            public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
            {
                // With no code management service the block carries only Guid and Name, with null
                // code.
                if (varManageService == null)
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
                 
                else
                {
                    string code = varManageService.Indent(GetLogicCodeSnippet(varManageService), 1);
                    return new BlockResourceModel(dataModel.Guid, dataModel.Name, code);
                }
            }

            /// <summary>
            /// ConfigMsgs must not be null or the foreach throws; messages get IDs 0, 1, 2 in list
            /// order.
            /// </summary>
            public string GetLogicCodeSnippet(ICodeManagementService varManageService)
            {
                string code = "configMsgs = List[RegBlock1553]()\r\n";
                int ID = 0;
                int srcId, dstId;
                foreach (var model in dataModel.ConfigMsgs)
                {
                    // "BC" maps to 0 and "RTn" to n, e.g. "RT5" -> "5" -> 5; any other text makes
                    // int.Parse throw FormatException.
                    if (model.srcAddr == "BC")
                        srcId = 0;
                    else
                        srcId = int.Parse(model.srcAddr.Replace("RT", ""));

                    if (model.dstAddr == "BC")
                        dstId = 0;
                    else
                        dstId = int.Parse(model.dstAddr.Replace("RT", ""));

                    // Each message becomes nine lines: a new RegBlock1553, its source and
                    // destination addresses and subaddresses, word count, period taken from cycle,
                    // the running ID, and an Add to configMsgs.
                    code += string.Format("msg = RegBlock1553()\r\nmsg.SrcRa = {0}\r\nmsg.SrcSa = {1}\r\nmsg.DstRa = {2}\r\nmsg.DstSa = {3}\r\nmsg.WordCount = {4}\r\nmsg.period = {5}\r\nmsg.ID = {6}\r\nconfigMsgs.Add(msg)",
                        srcId, model.srcSubAddr, dstId, model.dstSubAddr, model.wordCount, model.cycle, ID) + "\r\n";
                    ID++;
                }
                // StartBC is emitted once, after a blank line and after every message has been
                // added.
                var cardVarName = varManageService.GetVarName(dataModel.fatherGuid);
                code += "\r\n" + cardVarName + ".StartBC(configMsgs)\r\n";
                return code;
            }
        }

    }
}
