/*
 * Tests the 1553 controller's child blocks. Given a message table (ConfigMsgs) and the controller
 * Guid, they emit Python that drives a card variable: registering messages and starting it as bus
 * controller or remote terminal, stopping it, sending an encoded or hex message, and registering a
 * receive callback. Service loads each block's nested ResourceService by name, Msg and Table build
 * the table, and Registered produces the lines expected for one table entry. Host.Code maps c1 to
 * card, a message Guid to its variable and "<guid>_Icd" to its ICD instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Interfaces.ComponentInterface;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Msg1553ControllerComponents;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class Msg1553ControllerComponentsTests
    {
        // 组件类是 internal：像启动程序那样按名称取其嵌套的 ResourceService
        private static IPyCodeResourceService Service(string component, ElementModel model)
        {
            // The true argument makes Type.GetType throw when the name does not resolve, so a
            // renamed block fails here instead of with a null reference; '+' separates the nested
            // type from its outer class.
            var type = Type.GetType($"SelviRa.Msg1553ControllerComponents.ViewModels.{component}+ResourceService, SelviRa.Msg1553ControllerComponents", true);
            return (IPyCodeResourceService)Activator.CreateInstance(type, model);
        }

        private static Msg1553 Msg(string guid, string src, int srcSub, string dst, int dstSub, int wordCount, int cycle, params string[] signals)
        {
            var msg = new MsgDataInfo { Guid = guid, Name = guid };
            // Each signal takes 16 bits starting at 16·i, so b1 of m1 starts at bit 16.
            msg.SignalInMsgs.AddRange(signals.Select((s, i) => new SignalInMsg { Guid = s, Name = s, StartBit = 16 * i, BitLength = 16 }));
            return new Msg1553 { srcAddr = src, srcSubAddr = srcSub, dstAddr = dst, dstSubAddr = dstSub, wordCount = wordCount, cycle = cycle, msg = msg };
        }

        // 控制器的消息表：m0 由 BC 发往 RT3，m1 由 RT5 发往 BC
        private static List<Msg1553> Table() => new List<Msg1553>
        {
            Msg("m0", "BC", 1, "RT3", 2, 4, 100, "a0"),
            Msg("m1", "RT5", 7, "BC", 8, 2, 0, "b0", "b1"),
        };

        private static string Lines(params string[] lines) => string.Join("\r\n", lines);

        /// <summary>
        /// The tests expect BC as address 0 and RTn as n, with ID equal to the table index. For
        /// example m0 (BC sub 1 to RT3 sub 2, 4 words, period 100) is expected as Registered(0, 0,
        /// 1, 3, 2, 4, 100).
        /// </summary>
        private static string[] Registered(int id, int src, int srcSub, int dst, int dstSub, int words, int cycle) => new[]
        {
            "    msg = RegBlock1553()", $"    msg.SrcRa = {src}", $"    msg.SrcSa = {srcSub}", $"    msg.DstRa = {dst}", $"    msg.DstSa = {dstSub}",
            $"    msg.WordCount = {words}", $"    msg.period = {cycle}", $"    msg.ID = {id}", "    configMsgs.Add(msg)",
        };

        [Fact]
        public void StartBC_RegistersEveryMessageOfTheTableThenStartsTheCardAsBusController()
        {
            var service = Service("Msg1553StartBC", Host.Element(("Guid", "e1"), ("Name", "启动BC"), ("ConfigMsgs", Table()), ("fatherGuid", "c1")));

            var block = service.GetBlockResourceModel(Host.Code(("c1", "card")));

            // Both table entries are registered, then an empty line, the StartBC call and a
            // trailing empty line, all joined with CRLF.
            var expected = new[] { "    configMsgs = List[RegBlock1553]()" }.Concat(Registered(0, 0, 1, 3, 2, 4, 100)).Concat(Registered(1, 5, 7, 0, 8, 2, 0))
                .Concat(new[] { "", "    card.StartBC(configMsgs)", "" });
            Assert.Equal(("e1", "启动BC", Lines(expected.ToArray())), (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void Stop_StopsTheCardOfItsController()
        {
            var block = Service("Msg1553Stop", Host.Element(("Guid", "e1"), ("Name", "停止"), ("fatherGuid", "c1"))).GetBlockResourceModel(Host.Code(("c1", "card")));

            Assert.Equal(("e1", "停止", "    card.Stop()"), (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void StartRT_StartsTheCardAsTheRemoteTerminalOfItsAddress()
        {
            // Only m0 is in this table, and RtAddr "RT7" reaches StartRT as the number 7.
            var service = Service("Msg1553StartRT", Host.Element(("Guid", "e1"), ("Name", "启动RT"), ("ConfigMsgs", Table().Take(1).ToList()), ("fatherGuid", "c1"), ("RtAddr", "RT7")));

            var block = service.GetBlockResourceModel(Host.Code(("c1", "card")));

            var expected = new[] { "    configMsgs = List[RegBlock1553]()" }.Concat(Registered(0, 0, 1, 3, 2, 4, 100)).Concat(new[] { "", "    card.StartRT(7,configMsgs)", "" });
            Assert.Equal(("e1", "启动RT", Lines(expected.ToArray())), (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void Send_AssignsBoundSignalsEncodesTheMessageVariableAndSendsFromTheMessageSource()
        {
            var binding = new MsgDataBindingEditInfo { selectMsgGuid = "m1" };
            // b0 is bound to speed*2 and is assigned in parentheses to msgB.s_0001; b1 keeps its
            // original value and gets no assignment line.
            binding.signalBindingInfoDict["b0"] = new SignalBindingInfo { isUseOriginalValue = false, bindingVarExp = "speed*2" };
            binding.signalBindingInfoDict["b1"] = new SignalBindingInfo { isUseOriginalValue = true };
            var service = Service("Msg1553Send", Host.Element(("Guid", "e1"), ("Name", "发送"), ("msgDataBindingEditInfo", binding), ("ConfigMsgs", Table()), ("fatherGuid", "c1")));

            var block = service.GetBlockResourceModel(Host.Code(("c1", "card"), ("m1", "msgB"), ("m1_Icd", "icdB")));

            // m1 comes from RT5 sub-address 7 with word count 2, which appear as
            // RtSend(5,7,sendData,2,False).
            Assert.Equal(("e1", "发送", Lines("    msgB.s_0001 = (speed*2)", "", "    sendData = icdB.pack(msgB)", "    card.RtSend(5,7,sendData,2,False)", "")),
                (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void Send_HexDataIsUnhexedAndSentWithoutTheSignals()
        {
            // With dataType Hex16Str the hexData text goes through unhex, and the bound signal
            // produces no line.
            var binding = new MsgDataBindingEditInfo { selectMsgGuid = "m1", dataType = MsgDataType.Hex16Str, hexData = "0A0B" };
            binding.signalBindingInfoDict["b0"] = new SignalBindingInfo { isUseOriginalValue = false, bindingVarExp = "speed" };
            var service = Service("Msg1553Send", Host.Element(("msgDataBindingEditInfo", binding), ("ConfigMsgs", Table()), ("fatherGuid", "c1")));

            var block = service.GetBlockResourceModel(Host.Code(("c1", "card"), ("m1", "msgB"), ("m1_Icd", "icdB")));

            Assert.Equal(Lines("", "    sendData=unhex(\"0A0B\")", "    card.RtSend(5,7,sendData,2,False)", ""), block.CodeSnippet);
        }

        [Fact]
        public void Recv_RegistersTheMessageByItsTableIndexAndCopiesTheUnpackedSignalsIntoTheMessageVariable()
        {
            // m1 is second in the table, so SetRecvMsg gets index 1. The block must be an
            // EventBlockResourceModel: RegistCode holds the registration, and CodeSnippet copies
            // each of m1's two signals from the ICD instance.
            var service = Service("Msg1553Recv", Host.Element(("Guid", "e1"), ("Name", "接收"), ("ConfigMsgs", Table()), ("fatherGuid", "c1"), ("selectMsgGuid", "m1"), ("VariableGuid", "m1")));

            var block = Assert.IsType<EventBlockResourceModel>(service.GetBlockResourceModel(Host.Code(("c1", "card"), ("m1", "msgB"), ("m1_Icd", "icdB"))));

            Assert.Equal(("e1", "接收", "    card.SetRecvMsg(1, eventCall,icdB.unpack)"), (block.Guid, block.Name, block.RegistCode));
            Assert.Equal(Lines("    msgB.s_0001 = icdB.s_0001", "    msgB.s_0002 = icdB.s_0002", ""), block.CodeSnippet);
        }

        [Fact]
        public void Recv_WithoutVariableRegistersNothing()
        {
            // Without VariableGuid both the registration code and the logic snippet are empty
            // strings.
            var service = (IEventExecuteComponent)Service("Msg1553Recv", Host.Element(("ConfigMsgs", Table()), ("fatherGuid", "c1"), ("selectMsgGuid", "m1")));
            var code = Host.Code(("c1", "card"), ("m1", "msgB"), ("m1_Icd", "icdB"));

            Assert.Equal(("", ""), (service.GetEventFunctionRegistCode(code), service.GetLogicCodeSnippet(code)));
        }

        [Fact]
        public void Module_RegistersTheControllerAndItsFiveChildBlocks()
        {
            var components = Host.Register(new Msg1553ControllerComponentsModule(), "Msg1553ControllerAssembly");

            // The five children follow the controller in this order, and each names
            // Msg1553Controller as its father.
            Assert.Equal(new[] { "Msg1553Controller", "Msg1553StartBC", "Msg1553StartRT", "Msg1553Stop", "Msg1553Send", "Msg1553Recv" }, components.Select(c => c.Name));
            Assert.Equal(new string[] { null, "Msg1553Controller", "Msg1553Controller", "Msg1553Controller", "Msg1553Controller", "Msg1553Controller" },
                components.Select(c => c.FatherController));
            // 控制器的字段有 WPF 值类型（Visibility），这里加载不了它的类型，只比对类名
            Assert.Equal("SelviRa.Msg1553ControllerComponents.ViewModels.Msg1553Controller, SelviRa.Msg1553ControllerComponents", components[0].ClassName);
            // Each child class must load, and its full name must be the ViewModels namespace plus
            // the component name.
            Assert.All(components.Skip(1), c => Assert.Equal("SelviRa.Msg1553ControllerComponents.ViewModels." + c.Name, Type.GetType(c.ClassName, true).FullName));
        }
    }
}
