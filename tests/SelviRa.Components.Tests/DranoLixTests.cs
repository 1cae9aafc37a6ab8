/*
 * The GarnoNex components generate different Python depending on a config file in the current
 * directory. WithMode writes that file for the chosen ConvertCurrent value, or leaves it absent,
 * runs the generation, converts \r\n to \n and deletes the file afterwards. The expected texts are
 * assembled from CheckTopics, which rebuilds the generated loop that checks each topic. Without
 * the file, and with mode 2, the code calls WINDHOVER_GarnonexController; mode 1 calls methods on
 * the controller's own variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelviRa.DranoLix;
using SelviRa.DranoLix.ViewModels;
using SelviRa.Interfaces;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Toolkit.ViewMdoels;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class DranoLixTests
    {
        /// <summary>
        /// The services find this file by name in the current working directory, so the helper
        /// writes it there and not in a temporary folder.
        /// </summary>
        private const string ConfigFile = "DdsConvertGarnonexConfig.txt";

        // 组件类多为 internal：像启动程序那样按名称取组件的 ResourceService
        private static IPyCodeResourceService Service(string component, ElementModel model) =>
            (IPyCodeResourceService)Activator.CreateInstance(Type.GetType($"SelviRa.DranoLix.ViewModels.{component}, SelviRa.DranoLix", true).GetNestedType("ResourceService"), model);

        /// <summary>
        /// 生成代码时当前目录下的 DdsConvertGarnonexConfig.txt 第 4 行给出采集方式；mode 为 null 时没有该文件
        /// </summary>
        private static string WithMode(int? mode, Func<string> generate)
        {
            if (mode != null)
            {
                // ConvertCurrent is the fourth line; the three lines before it only fill the
                // positions ahead of it.
                File.WriteAllLines(ConfigFile, new[] { "[Dds]", "Domain = 0", "Log = 0", $"ConvertCurrent = {mode}" });
            }
            try
            {
                // Line endings are unified so the expectations can use \n alone; block snippets
                // read outside this helper still contain \r\n.
                return generate().Replace("\r\n", "\n");
            }
            finally
            {
                // Deleting in finally keeps a failed generation from leaking the mode into later
                // tests; File.Delete does not throw when the file is absent, so mode null is fine.
                File.Delete(ConfigFile);
            }
        }

        // 打印的提示（两种方式的写法略有不同）
        private const string ConvertPrint = "\"主题\"+key +\" \"+ value + \"的数据长度为0\"";
        private const string DdsPrint = "\"主题 \"+key +\" \"+ value+ \"的数据长度为0\"";

        /// <summary>
        /// The expected check sets result to True, scans source for an item whose s_0001 equals
        /// each topic key, and on a miss sets it to False and prints the message; the double space
        /// after "in" must match exactly.
        /// </summary>
        private static string CheckTopics(string source, string result, string topics, string print) =>
            $"{result}=True\nfor key,value in  {topics}.items():\n" +
            $"    isTopicDataNull = False\n    for dataitem in {source}:\n        if(dataitem.s_0001 == key):\n            isTopicDataNull = True\n            break\n" +
            $"    if(isTopicDataNull is False):\n        {result}=False\n        print ({print}).decode('utf-8').encode('gbk')";

        [Fact]
        public void Module_RegistersControllerAndItsChildBlocks()
        {
            var components = Host.Register(new DranoLixModule(), "GarnoNexControllerAssembly");

            // The controller comes first, which lets components[0] be checked as the
            // ControllerBase subclass.
            Assert.Equal(new[] { "GarnoNexController", "GarnoNexStart", "GarnoNexGetData", "GarnoNexGetRealTimeData", "GarnoNexEnd" }, components.Select(c => c.Name));
            Assert.Equal(new string[] { null, "GarnoNexController", "GarnoNexController", "GarnoNexController", "GarnoNexController" }, components.Select(c => c.FatherController));
            foreach (var component in components)
            {
                var type = Type.GetType(component.ClassName, true);
                Assert.Equal(component.Name, type.Name);
                Assert.True(type.IsSubclassOf(typeof(InvokableBase)));
            }
            Assert.True(Type.GetType(components[0].ClassName).IsSubclassOf(typeof(ControllerBase)));
        }

        [Fact]
        public void GetData_FetchesIntervalDataAndChecksEveryConfiguredTopic()
        {
            var service = Service("GarnoNexGetData", Host.Element(("Guid", "e1"), ("Name", "取数据"), ("SourceMessageListVariableGuid", "v1"), ("ResultGuid", "v2"), ("fatherGuid", "c1")));
            var code = Host.Code(("v1", "fcList"), ("v2", "hasAll"), ("c1", "dds"));

            // In this mode GetData ends with an extra "\n" after the check while GetRealTimeData
            // does not; in mode 1 it is the other way round.
            Assert.Equal("fcList=[]\nfcList=WINDHOVER_GarnonexController.GetAnalysisRst('Interval')\n" + CheckTopics("fcList", "hasAll", "WINDHOVER_GarnonexController.config", ConvertPrint) + "\n",
                WithMode(null, () => service.GetLogicCodeSnippet(code)));
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e1", "取数据"), (block.Guid, block.Name));
            // This snippet was not normalized, so \r\n appears here.
            Assert.StartsWith("    fcList=[]\r\n    fcList=", block.CodeSnippet);
            // 接口的其余部分（分部类的另一半不存在）与兄弟组件相同：没有库、没有内置变量、导入代码为空
            Assert.Empty(service.DependentLibs);
            Assert.Empty(service.InternalVariables);
            Assert.Equal("", service.GetImportCodeSnippet(code));
        }

        [Fact]
        public void GetRealTimeData_FetchesRealTimeDataAndChecksEveryConfiguredTopic()
        {
            var service = Service("GarnoNexGetRealTimeData", Host.Element(("Guid", "e2"), ("Name", "取实时数据"), ("SourceMessageListVariableGuid", "v1"), ("ResultGuid", "v2"), ("fatherGuid", "c1")));
            var code = Host.Code(("v1", "rtList"), ("v2", "hasAll"), ("c1", "dds"));

            Assert.Equal("rtList=[]\nrtList=WINDHOVER_GarnonexController.GetAnalysisRst('RealTime')\n" + CheckTopics("rtList", "hasAll", "WINDHOVER_GarnonexController.config", ConvertPrint),
                WithMode(null, () => service.GetLogicCodeSnippet(code)));
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e2", "取实时数据"), (block.Guid, block.Name));
            Assert.Empty(service.DependentLibs);
        }

        [Fact]
        public void End_StopsCaptureWithStopOperation()
        {
            var service = Service("GarnoNexEnd", Host.Element(("Guid", "e3"), ("Name", "结束采集"), ("fatherGuid", "c1")));
            var code = Host.Code(("c1", "dds"));

            // The stop call sends the operation value 1 and an empty topic list as JSON.
            Assert.Equal("WINDHOVER_GarnonexController.StopCaptrue('{\"AutoTestAnalysisorOp\":1,\"CaptureTopicNames\":[]}')\n", WithMode(null, () => service.GetLogicCodeSnippet(code)));
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e3", "结束采集"), (block.Guid, block.Name));
        }

        [Fact]
        public void Start_StartsCaptureOfSelectedTopicsWithTheirBlockCodes()
        {
            var service = Service("GarnoNexStart", StartElement());
            var code = Host.Code(("c1", "dds"));

            // The IP is quoted, AutoTestAnalysisorOp.Executable is serialized as 0, and a topic
            // with an empty block code appears as "" in the config dictionary.
            Assert.Equal("WINDHOVER_GarnonexController.StartCaptrue('192.168.1.5','{\"AutoTestAnalysisorOp\":0,\"CaptureTopicNames\":[\"1-A_X\",\"1-A_Y\"]}')\n" +
                "WINDHOVER_GarnonexController.config={\"1-A_X\":\"0x11\",\"1-A_Y\":\"\"}", WithMode(null, () => service.GetLogicCodeSnippet(code)));
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e4", "开始采集"), (block.Guid, block.Name));
            // 注明“不需要实现”的接口成员
            Assert.Throws<NotImplementedException>(() => service.DependentLibs);
        }

        /// <summary>
        /// The config's topic list and SeleteTopicNameList hold the same two names in the same
        /// order, so either could feed the generated topic list.
        /// </summary>
        private static ElementModel StartElement() => Host.Element(("Guid", "e4"), ("Name", "开始采集"), ("IP", "192.168.1.5"), ("fatherGuid", "c1"),
            ("GarnoNexAnalysisorConfig", new GarnoNexAnalysisorConfig { AutoTestAnalysisorOp = AutoTestAnalysisorOp.Executable, CaptureTopicNames = new List<string> { "1-A_X", "1-A_Y" } }),
            ("SeleteTopicNameList", new List<string> { "1-A_X", "1-A_Y" }),
            ("TopicsBlockCodeDic", new Dictionary<string, string> { ["1-A_X"] = "0x11", ["1-A_Y"] = "" }));

        [Fact]
        public void ConvertConfig_Line4Value1UsesTheControllersDdsObject_OtherValuesTheConvertPath()
        {
            // The same element serves all three reading components; in mode 1, fatherGuid c1
            // resolves to dds, which replaces the WINDHOVER path.
            var code = Host.Code(("v1", "fcList"), ("v2", "hasAll"), ("c1", "dds"));
            var element = Host.Element(("SourceMessageListVariableGuid", "v1"), ("ResultGuid", "v2"), ("fatherGuid", "c1"));

            Assert.Equal("fcList=[]\nfcList=dds.ReadAllTopicsData()\n" + CheckTopics("fcList", "hasAll", "dds.TopicsBlockCodeDic", DdsPrint),
                WithMode(1, () => Service("GarnoNexGetData", element).GetLogicCodeSnippet(code)));
            Assert.Equal("fcList=[]\nfcList=dds.RetchAllTopicsData()\n" + CheckTopics("fcList", "hasAll", "dds.TopicsBlockCodeDic", DdsPrint) + "\n",
                WithMode(1, () => Service("GarnoNexGetRealTimeData", element).GetLogicCodeSnippet(code)));
            // In mode 1, End emits no trailing newline and no JSON, only StopMonitor(True,[]).
            Assert.Equal("dds.StopMonitor(True,[])", WithMode(1, () => Service("GarnoNexEnd", element).GetLogicCodeSnippet(code)));
            Assert.Equal("dds.StartMonitor(['1-A_X','1-A_Y'])\ndds.TopicsBlockCodeDic = {\"1-A_X\":\"0x11\",\"1-A_Y\":\"\"}",
                WithMode(1, () => Service("GarnoNexStart", StartElement()).GetLogicCodeSnippet(code)));

            // For mode 2 only the prefix is checked: any value other than 1 takes the same path as
            // having no file.
            Assert.StartsWith("fcList=[]\nfcList=WINDHOVER_GarnonexController.GetAnalysisRst('Interval')", WithMode(2, () => Service("GarnoNexGetData", element).GetLogicCodeSnippet(code)));
            Assert.StartsWith("WINDHOVER_GarnonexController.StopCaptrue(", WithMode(2, () => Service("GarnoNexEnd", element).GetLogicCodeSnippet(code)));
        }
    }
}
