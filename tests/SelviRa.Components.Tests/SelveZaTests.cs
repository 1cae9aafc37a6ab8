/*
 * Tests the SelveZa blocks and file readers. Three command blocks fill a structure variable's
 * numbered members with literal values, and CompareData emits Python that matches a captured-topic
 * list against a special point. ReadXmlHelper and ReadXlsHelper parse an ICD XML file and GB2312
 * CSV tables. Each test writes its input files into a temporary directory owned by the test
 * instance and deleted in Dispose, and the constructor registers the code-page provider that the
 * GB2312 encoding needs. WriteIcd supplies the single-topic ICD shared by the CompareData and XML
 * reader tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SelviRa.CodeGenerator.Core;
using SelviRa.Interfaces;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.SelveZa;
using SelviRa.SelveZa.Helper;
using SelviRa.SelveZa.Models;
using SelviRa.Toolkit.ViewMdoels;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class SelveZaTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own directory.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("selveza").FullName;

        /// <summary>
        /// Write's Encoding.GetEncoding("GB2312") also needs the code-page provider, not only the
        /// readers.
        /// </summary>
        public SelveZaTests()
        {
            // topic.csv 等按 GB2312 读取
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// The recursive delete removes every file that Write created.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Encodes the text with the named encoding, UTF-8 by default, and returns the full path
        /// for the reader under test.
        /// </summary>
        private string Write(string name, string text, string encoding = "utf-8")
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text, Encoding.GetEncoding(encoding));
            return path;
        }

        // 组件类都是 internal：像启动程序那样按名称取组件的 ResourceService
        private static IPyCodeResourceService Service(string component, ElementModel model) =>
            (IPyCodeResourceService)Activator.CreateInstance(Type.GetType($"SelviRa.SelveZa.ViewModels.{component}, SelviRa.SelveZa", true).GetNestedType("ResourceService"), model);

        /// <summary>
        /// Generated code uses CRLF, so comparisons run on LF text.
        /// </summary>
        private static string Py(string code) => code.Replace("\r\n", "\n");

        /// <summary>
        /// FC ICD：一个话题，字段“信息类型”（整字、msb 比例）、“位置”（两个位信号，中间有空隙；位信号按起始位从高到低列出，读取时倒序插入）、
        /// 第 3 字的“时间”（与前面之间空一字）
        /// </summary>
        private string WriteIcd() => Write("fcicd.xml",
            "<ICDXml><group name=\"g\"><topic id=\"DEVA_STATUS\" name=\"状态\">" +
            "<field name=\"信息类型\" startWord=\"0\" size=\"1\"><signal name=\"信息类型\" startBit=\"0\" size=\"16\" msb=\"180\"/></field>" +
            "<field name=\"位置\" startWord=\"1\" size=\"1\"><signal name=\"经度\" startBit=\"8\" size=\"8\" lsb=\"0.5\"/>" +
            "<signal name=\"有效\" startBit=\"0\" size=\"1\" falseValueMeaning=\"无效\" trueValueMeaning=\"有效\"/></field>" +
            "<field name=\"时间\" startWord=\"3\" size=\"1\"><signal name=\"时间\" startBit=\"0\" size=\"16\" lsb=\"1\"/></field>" +
            "</topic></group></ICDXml>");

        [Fact]
        public void Module_RegistersEveryBlockFromDLAssembly()
        {
            // Each component's Name must equal its class's simple name, and each class must derive
            // from InvokableBase.
            var components = Host.Register(new SelveZaModule(), "DLAssembly");

            Assert.Equal(new[] { "DLController", "SetAAAttackCommand", "SetReturnCommand", "SetSpecialPoint", "CompareData" }, components.Select(c => c.Name));
            Assert.All(components, c => Assert.Null(c.FatherController));
            foreach (var component in components)
            {
                var type = Type.GetType(component.ClassName, true);
                Assert.Equal(component.Name, type.Name);
                Assert.True(type.IsSubclassOf(typeof(InvokableBase)));
            }
        }

        [Fact]
        public void SetAAAttackCommand_FillsAttackTargetStruct()
        {
            // The members are filled in a fixed order (tag, lon, lat, alt, speed, heading), so
            // TargetSpeed 250 lands in s_0005 and TargetHeading 90 in s_0006.
            var service = Service("SetAAAttackCommand", Host.Element(("Guid", "e1"), ("Name", "攻击"), ("TargetGuid", "v1"),
                ("TargetLon", "116.3"), ("TargetLat", "39.9"), ("TargetAlt", "8000"), ("TargetHeading", "90"), ("TargetSpeed", "250")));
            var code = Host.Code(("v1", "target"));

            Assert.Equal("\ntarget.s_0001= 'gongji'\ntarget.s_0002=116.3\ntarget.s_0003=39.9\ntarget.s_0004=8000\ntarget.s_0005=250\ntarget.s_0006=90\n", Py(service.GetLogicCodeSnippet(code)));
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e1", "攻击"), (block.Guid, block.Name));
            Assert.Contains("\r\n    target.s_0006=90\r\n", block.CodeSnippet);
            // These command blocks declare a single dependency, time.
            Assert.Equal("import time", service.DependentLibs.Single().GetImportCode());
        }

        [Fact]
        public void SetReturnCommand_SetsReturnFlagAndAirportStruct()
        {
            // NowReturnValue false becomes the Python literal False, and the AirPortID value is
            // written as the number 2 in s_0002.
            var service = Service("SetReturnCommand", Host.Element(("Guid", "e2"), ("Name", "返航"), ("NowReturnGuid", "v1"), ("AirPortGuid", "v2"),
                ("AirPortID", AirPorts.浦东机场), ("AirPortLon", "121.8"), ("AirPortLat", "31.1"), ("AirPortAlt", "4"), ("TrackHeading", "170"), ("NowReturnValue", false)));
            var code = Host.Code(("v1", "now"), ("v2", "airport"));

            Assert.Equal("now=False\nairport.s_0001='fanhang'\nairport.s_0002=2\nairport.s_0003=121.8\nairport.s_0004=31.1\nairport.s_0005=4\nairport.s_0006=170\n", Py(service.GetLogicCodeSnippet(code)));
            var block = service.GetBlockResourceModel(code);
            // Only the block's first line is checked: the flag assignment indented four spaces,
            // with no leading empty line.
            Assert.Equal(("e2", "返航", "    now=False"), (block.Guid, block.Name, block.CodeSnippet.Split("\r\n")[0]));
            Assert.Equal("import time", service.DependentLibs.Single().GetImportCode());
        }

        [Fact]
        public void SetSpecialPoint_FillsSpecialPointStruct_EmptyValuesBecomeZero()
        {
            // Time1 is empty and Time2 is null, and both become 0 in s_0004 and s_0009.
            // SpecialType is written as the number 2 in s_0006.
            var service = Service("SetSpecialPoint", Host.Element(("Guid", "e3"), ("Name", "特殊点"), ("VarGuid", "v1"), ("InfoType", "3"), ("RecvId", "12"),
                ("Time1", ""), ("MsgId", "7"), ("Lon", "120.5"), ("Lat", "30.25"), ("Time2", null), ("Range", "50"), ("SpecialType", SpecialTypes.攻击点)));
            var code = Host.Code(("v1", "point"));

            Assert.Equal("\npoint.s_0001='teshudian'\npoint.s_0002=3\npoint.s_0003=12\npoint.s_0004=0\npoint.s_0005=7\npoint.s_0006=2\npoint.s_0007=120.5\npoint.s_0008=30.25\npoint.s_0009=0\npoint.s_0010=50\n",
                Py(service.GetLogicCodeSnippet(code)));
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e3", "特殊点"), (block.Guid, block.Name));
            Assert.Contains("\r\n    point.s_0006=2\r\n", block.CodeSnippet);
            Assert.Equal("import time", service.DependentLibs.Single().GetImportCode());
        }

        // CompareData 对一个信号生成的比对代码
        private static string Compared(int n, string input, string icd, string topic, string member) =>
            $"\n    TmpResult{n} = False\n    tmpMsg=copy.deepcopy({icd})\n    for item in fcList: \n        if(item.s_0001 == '{topic}'):\n" +
            "            Tmplen = len(tmpMsg) - len(item.s_0004)\n            if(Tmplen > 0):\n                for num in range(Tmplen):\n                    item.s_0004=item.s_0004+b'\\x00'\n" +
            $"            tmpMsg.unpack(item.s_0004[0:len(tmpMsg)])\n            if(abs(point.{input} - tmpMsg.{member})<0.001):\n                TmpResult{n} = True\n            break\n";

        [Fact]
        public void CompareData_ComparesSpecialPointWithCapturedTopicByTopicSignalTable()
        {
            // The "1-" prefix turns DEVA_STATUS into 1-DEVA_STATUS, the topic name used by the
            // rows and by the item.s_0001 test in the generated code.
            var msg = ReadXmlHelper.LoadIcdFromXml(WriteIcd(), "").Single();
            msg.Name = "1-" + msg.Name;
            TopicData Row(string signal, string inStruct, string sameIdx) =>
                new TopicData { DataType = "teshudian", SingnalName = signal, TopicName = msg.Name, SingnalInStruct = inStruct, TopicGuid = msg.Guid, SameIdx = sameIdx };
            // Rows map point signals to topic paths: 信息类型 to 信息类型 (tmpMsg.s_0001), 经度 to 位置.经度
            // (s_0002.s_0003, since 经度 is third after 有效 and the gap filler), and 到达时间 to 时间
            // (s_0004).
            var service = Service("CompareData", Host.Element(("Guid", "e4"), ("Name", "比对"), ("InputVarGuid", "v1"), ("ListVarGuid", "v2"), ("ResultVarGuid", "v3"),
                ("msgDataInfos", new List<MsgDataInfo> { msg }), ("TopicDic", new Dictionary<string, string> { [msg.Guid] = msg.Guid }),
                ("topicDatas", new List<TopicData> { Row("信息类型", "信息类型", "0"), Row("经度", "位置.经度", "0"), Row("到达时间", "时间", "1") })));
            // The structure definitions come from the same message, so the code manager can turn
            // dotted signal paths into s_NNNN member names.
            var structures = CodeGeneratorCoreHelper.GenStructureInfoModels(CodeGeneratorCoreHelper.MsgDataInfoConvertToSignalInMsg(msg));
            var code = new CodeManagementService(Host.Variables(("v1", "point"), ("v2", "fcList"), ("v3", "ok")), structures);
            // The expected text uses the generator's own name for the message's ICD instance
            // instead of a hard-coded one.
            var icd = CodeGeneratorCoreHelper.GetIcdVarName(msg.Guid);

            // Only the 'teshudian' branch compares: point members s_0002, s_0007 and s_0009 must
            // be within 0.001 of the unpacked topic, every other slot gets TmpResultN= True, and
            // all nine flags must hold to set ok=True. The other two branches only reset ok.
            var expected = "if(point.s_0001 == 'teshudian'):\n    ok=False\n" +
                Compared(0, "s_0002", icd, "1-DEVA_STATUS", "s_0001") + "    TmpResult1= True\n    TmpResult2= True\n    TmpResult3= True\n    TmpResult4= True\n" +
                Compared(5, "s_0007", icd, "1-DEVA_STATUS", "s_0002.s_0003") + "    TmpResult6= True\n" + Compared(7, "s_0009", icd, "1-DEVA_STATUS", "s_0004") + "    TmpResult8= True\n" +
                "\n    if(" + string.Join(" and ", Enumerable.Range(0, 9).Select(i => $"TmpResult{i} == True")) + "):\n        ok=True\n" +
                "if(point.s_0001 == 'gongji'):\n    ok=False\n    \nif(point.s_0001 == 'fanhang'):\n    ok=False\n    \n";
            Assert.Equal(expected, Py(service.GetLogicCodeSnippet(code)));
            // 生成器再要块时，变量名不能叠加
            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e4", "比对"), (block.Guid, block.Name));
            // The block must equal the same snippet indented by the code manager, which shows that
            // the second generation produced identical names.
            Assert.Equal(Py(code.Indent(expected)), Py(block.CodeSnippet));
            // The import snippet is the message's class definition, a CRLF, then one line creating
            // the icd instance from the class named after the message Guid.
            Assert.Equal(msg.GenMsgDataInfoDefineCode() + "\r\n" + $"{icd} = {msg.Guid.GetClassName()}()\r\n", service.GetImportCodeSnippet(code));
            Assert.Equal("import copy", service.DependentLibs.Single().GetImportCode());
        }

        [Fact]
        public void ReadXmlHelper_ReadsFieldsAndSignalsAndFillsGaps()
        {
            // The second argument differs here ("DP101") and in CompareData (""), but Name and
            // Mark come from the topic's id and name.
            var msg = Assert.Single(ReadXmlHelper.LoadIcdFromXml(WriteIcd(), "DP101"));

            Assert.Equal(("DEVA_STATUS", "状态"), (msg.Name, msg.Mark));
            // Fields become signals in word order with Ids from 1. Word 2 lies between 位置 and 时间,
            // so a 16-bit 无意义数据 signal fills bit 32 and 时间 (startWord 3) starts at bit 48.
            Assert.Equal(new[] { ("信息类型", 0, 16, 1), ("位置", 16, 16, 2), ("无意义数据", 32, 16, 3), ("时间", 48, 16, 4) },
                msg.SignalInMsgs.Select(s => (s.Name, s.StartBit, s.BitLength, s.Id)));
            // 只有一个占满字段的信号时，字段就是这个信号；msb 按最高位（无符号时为 2^(位数-1)）换算比例
            var type = msg.SignalInMsgs[0];
            // msb 180 over 16 bits gives a scale of 180/32768, about 0.0055 per count.
            Assert.Equal((EncodingMode.Simple, DataType.DOUBLE, 180 / 32768.0, 0), (type.EncodingMode, type.DataType, type.Scale, type.SignalInMsgs.Count));
            // The gap filler is marked as transparent data.
            Assert.True(msg.SignalInMsgs[2].IsTransparentData);
            // The lone full-width 时间 signal with lsb 1 is read as UINT, while 信息类型 with msb became
            // DOUBLE.
            Assert.Equal((EncodingMode.Simple, DataType.UINT), (msg.SignalInMsgs[3].EncodingMode, msg.SignalInMsgs[3].DataType));
            // 多个信号的字段：按起始位排列，空隙补“无意义数据”
            var position = msg.SignalInMsgs[1];
            Assert.Equal(EncodingMode.Combination, position.EncodingMode);
            // 有效 takes bit 0 with size 1 and 经度 starts at bit 8, so bits 1 to 7 become 无意义数据1 with
            // length 7, even though the XML lists 经度 first.
            Assert.Equal(new[] { ("有效", 0, 1), ("无意义数据1", 1, 7), ("经度", 8, 8) }, position.SignalInMsgs.Select(s => (s.Name, s.StartBit, s.BitLength)));
            // falseValueMeaning and trueValueMeaning become two enum meanings; ordered by Enum,
            // the false meaning comes first.
            Assert.Equal(new[] { "无效", "有效" }, position.SignalInMsgs[0].EnumMeannings.OrderBy(e => e.Enum).Select(e => e.Meanning));
            Assert.Equal((0.5, DataType.DOUBLE), (position.SignalInMsgs[2].Scale, position.SignalInMsgs[2].DataType));
        }

        [Fact]
        public void ReadXlsHelper_ReadsGb2312TopicCopyAndSignalTables()
        {
            // The first column holds one or more topic names separated by spaces, and the second
            // holds the message number. The header row yields no entry, since the message-number
            // map ends up with exactly four keys.
            var topics = ReadXlsHelper.LoadTopicInfo(Write("topic.csv", "话题,消息号\r\n1-DEVA_STATUS 1-DEVA_STATUS2,0x0101\r\n 2-DEVB_POS,0x0202\r\nSYSTIME,0x0303\r\n", "GB2312"));
            Assert.Equal(new[] { "1-DEVA_STATUS", "1-DEVA_STATUS2" }, topics.topicName2topicNamesDic["1-DEVA_STATUS"]);
            // 首列以空格开头：第一个话题名仍是键
            Assert.Equal(new[] { "2-DEVB_POS" }, topics.topicName2topicNamesDic["2-DEVB_POS"]);
            // 机号与设备名取自“机号-设备_…”形式的话题名，别的话题名不算
            Assert.Equal(new Dictionary<string, string> { ["DEVA"] = "1", ["DEVB"] = "2" }, topics.DeviceName2DeviceNumberDic);
            // Every name in a row gets that row's message number, including SYSTIME, which has no
            // device part.
            Assert.Equal(new Dictionary<string, string> { ["1-DEVA_STATUS"] = "0x0101", ["1-DEVA_STATUS2"] = "0x0101", ["2-DEVB_POS"] = "0x0202", ["SYSTIME"] = "0x0303" }, topics.topicName2messageNumberDic);

            // 复制表：缺列的行不用，同一报文的各段按起始字节排序
            var copies = ReadXlsHelper.LoadTopicCopyInfo(Write("copy.csv", "报文,起始字节,结束字节,复制次数\r\n1-DEVA_STATUS,8,15,3\r\n1-DEVA_STATUS,0,7,2\r\n2-DEVB_POS,0,,4\r\n", "GB2312"));
            // The 2-DEVB_POS row lacks its end byte and is dropped, so one key remains.
            Assert.Equal(new[] { "1-DEVA_STATUS" }, copies.Keys);
            // Rows arrive as 8–15 then 0–7 and come back sorted by StartByte.
            Assert.Equal(new[] { (0, 7, 2), (8, 15, 3) }, copies["1-DEVA_STATUS"].Select(c => (c.StartByte, c.EndByte, c.CircleCount)));

            var row = Assert.Single(ReadXlsHelper.LoadTopic_SignalInfo(Write("Topic_Signal.csv", "类型,信号,话题,结构中的信号,说明,单位,帧号\r\nteshudian,到达时间,1-DEVA_STATUS,时间,,,1\r\n", "GB2312")));
            // 帧号 becomes SameIdx, the empty 说明 and 单位 columns are skipped, and TopicGuid stays
            // null.
            Assert.Equal(("teshudian", "到达时间", "1-DEVA_STATUS", "时间", "1", (string)null), (row.DataType, row.SingnalName, row.TopicName, row.SingnalInStruct, row.SameIdx, row.TopicGuid));
        }

        [Fact]
        public void Readers_MissingFileGivesEmptyResult()
        {
            var missing = Path.Combine(dir, "none");
            // For each of these three loaders, a nonexistent path yields an empty collection
            // rather than an exception.
            Assert.Empty(ReadXmlHelper.LoadIcdFromXml(missing + ".xml", ""));
            Assert.Empty(ReadXlsHelper.LoadTopicCopyInfo(missing + ".csv"));
            Assert.Empty(ReadXlsHelper.LoadTopic_SignalInfo(missing + ".csv"));
        }
    }
}
