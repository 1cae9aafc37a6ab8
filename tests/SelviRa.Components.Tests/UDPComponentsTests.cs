/*
 * Tests the UDP components by creating their non-public ResourceService classes through reflection
 * and comparing the Python they emit. UdpMsgSend assigns bound signal expressions to the message
 * variable, packs it with the controller's codec variable and sends it to the destination or
 * multicast address. UdpMsgRecv registers an unpack callback on the port and copies each signal
 * back. Code() supplies the variable names that every service resolves. The module test reads the
 * controller's type name from assembly metadata, because its WPF dependencies keep it from
 * loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using SelviRa.CodeGenerator.Core;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.Model.ExportModel;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.UDPComponents;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class UDPComponentsTests
    {
        /// <summary>
        /// 组件类不公开：像启动程序那样按类名取其 ResourceService
        /// </summary>
        private static IPyCodeResourceService Service(string component, ElementModel model)
        {
            // With throwOnError true, a misspelt component name throws here instead of returning
            // null; ResourceService is then taken as a nested type of the component class.
            var type = Type.GetType($"SelviRa.UDPComponents.ViewModels.{component}, SelviRa.UDPComponents", true).GetNestedType("ResourceService");
            // Activator picks the constructor that takes the ElementModel, and the cast throws if
            // the service does not implement IPyCodeResourceService.
            return (IPyCodeResourceService)Activator.CreateInstance(type, model);
        }

        private static MsgDataInfo Msg(string guid)
        {
            // Two one-byte signals, s1 at bit 0 and s2 at bit 8; the expected Python refers to
            // them as s_0001 and s_0002 in this order.
            return new MsgDataInfo { Guid = guid, SignalInMsgs = { new SignalInMsg { Guid = "s1", BitLength = 8 }, new SignalInMsg { Guid = "s2", StartBit = 8, BitLength = 8 } } };
        }

        /// <summary>
        /// 控制器变量 udp、报文变量 status 及控制器给报文的编解码变量（Guid 为 GenIcdGuid(报文 Guid)）
        /// </summary>
        private static CodeManagementService Code()
        {
            return Host.Code(("c1", "udp"), ("m1", "status"), ("m1".GenIcdGuid(), "status_icd"));
        }

        private static ElementModel SendElement(MsgUDP sendMsg, MsgDataBindingEditInfo binding)
        {
            // fatherGuid is c1, the guid Code() maps to udp, so the emitted send call is made on
            // udp.
            return Host.Element(("Guid", "e1"), ("Name", "发送"), ("msgDataBindingEditInfo", binding), ("sendMsg", sendMsg), ("fatherGuid", "c1"));
        }

        [Fact]
        public void UdpMsgSend_SetsBoundSignalsEncodesAndSendsToTheDestination()
        {
            var binding = new MsgDataBindingEditInfo { selectMsgGuid = "m1" };
            // Only s1 gets an assignment because it uses a binding expression instead of its
            // original value; s2 keeps a default SignalBindingInfo and produces no line.
            binding.signalBindingInfoDict["s1"] = new SignalBindingInfo { isUseOriginalValue = false, bindingVarExp = "speed*2" };
            binding.signalBindingInfoDict["s2"] = new SignalBindingInfo();
            var service = Service("UdpMsgSend", SendElement(new MsgUDP { dstIp = "127.0.0.1", dstPort = 9000, multicastIp = "239.0.0.1", msg = Msg("m1") }, binding));

            var block = service.GetBlockResourceModel(Code());
            // The expression is wrapped in parentheses, and a blank line follows the assignments.
            // The message is then packed by status_icd and sent to dstIp; multicastIp is ignored
            // because isMulticast is false.
            Assert.Equal(("e1", "发送", "    status.s_0001 = (speed*2)\r\n\r\n    sendData = status_icd.pack(status)\r\n    udp.sendMsg(\"127.0.0.1\",9000,sendData)\r\n"),
                (block.Guid, block.Name, block.CodeSnippet));
        }

        [Fact]
        public void UdpMsgSend_SendsHexDataAndUsesTheMulticastAddressWhenMulticast()
        {
            // With Hex16Str the hex text is converted to bytes directly, skipping signal
            // assignments and the ICD pack.
            var binding = new MsgDataBindingEditInfo { selectMsgGuid = "m1", dataType = MsgDataType.Hex16Str, hexData = "0a0b" };
            var service = Service("UdpMsgSend", SendElement(new MsgUDP { isMulticast = true, dstIp = "10.0.0.2", dstPort = 9000, multicastIp = "239.0.0.1", msg = Msg("m1") }, binding));

            // When isMulticast is set, the address becomes multicastIp while the port stays
            // dstPort; the snippet also begins with an empty line.
            Assert.Equal("\r\nsendData=bytearray.fromhex(\"0a0b\")\r\nudp.sendMsg(\"239.0.0.1\",9000,sendData)\r\n", service.GetLogicCodeSnippet(Code()));
        }

        private static ElementModel RecvElement(MsgUDP recvMsg, string variableGuid)
        {
            // VariableGuid names the variable that receives the copied signals; m1 resolves to
            // status through Code().
            return Host.Element(("Guid", "e2"), ("Name", "接收"), ("recvMsg", recvMsg), ("fatherGuid", "c1"), ("selectMsgGuid", "m1"), ("VariableGuid", variableGuid));
        }

        [Fact]
        public void UdpMsgRecv_RegistersTheIcdUnpackOnThePortAndCopiesTheSignalsIntoTheMessageVariable()
        {
            // IsType fails unless receiving yields the event block, which keeps registration code
            // apart from the handler body.
            var block = Assert.IsType<EventBlockResourceModel>(Service("UdpMsgRecv", RecvElement(new MsgUDP { dstPort = 9001, msg = Msg("m1") }, "m1")).GetBlockResourceModel(Code()));

            Assert.Equal(("e2", "接收"), (block.Guid, block.Name));
            // The arguments are the port, the multicast flag as Python False, an empty multicast
            // address, the eventCall callback and the codec's unpack function.
            Assert.Equal("    udp.setRecvMsg(9001,False,\"\",eventCall,status_icd.unpack)", block.RegistCode);
            // One copy line per signal, from the codec variable into status, in the message's
            // signal order.
            Assert.Equal("    status.s_0001 = status_icd.s_0001\r\n    status.s_0002 = status_icd.s_0002\r\n", block.CodeSnippet);
        }

        [Fact]
        public void UdpMsgRecv_RegistersMulticastAndWithoutVariableCopiesNothing()
        {
            var service = Service("UdpMsgRecv", RecvElement(new MsgUDP { dstPort = 9001, isMulticast = true, multicastIp = "239.0.0.2", msg = Msg("m1") }, null));

            var block = (EventBlockResourceModel)service.GetBlockResourceModel(Code());
            // Multicast turns the flag into True and passes multicastIp, still on dstPort.
            Assert.Equal("    udp.setRecvMsg(9001,True,\"239.0.0.2\",eventCall,status_icd.unpack)", block.RegistCode);
            // With no VariableGuid the handler body is an empty string, not null.
            Assert.Equal("", block.CodeSnippet);
        }

        [Fact]
        public void Blocks_WithoutCodeManagerHaveNoCode()
        {
            // With a null code manager both blocks keep Guid and Name, while every code field
            // stays null.
            var send = Service("UdpMsgSend", SendElement(new MsgUDP { msg = Msg("m1") }, new MsgDataBindingEditInfo())).GetBlockResourceModel(null);
            var recv = (EventBlockResourceModel)Service("UdpMsgRecv", RecvElement(new MsgUDP { msg = Msg("m1") }, "m1")).GetBlockResourceModel(null);

            Assert.Equal(("e1", "发送", (string)null), (send.Guid, send.Name, send.CodeSnippet));
            Assert.Equal(("e2", "接收", (string)null, (string)null), (recv.Guid, recv.Name, recv.RegistCode, recv.CodeSnippet));
        }

        /// <summary>
        /// 程序集中各类的 "命名空间.类名, 程序集名"：UDPController 的成员类型来自 WPF（PresentationCore），这里载入不了它，只能按元数据核对
        /// </summary>
        private static HashSet<string> TypeNames(Assembly assembly)
        {
            // Reading raw metadata lists the types without loading them, so the WPF-typed members
            // are never resolved.
            using var reader = new PEReader(File.OpenRead(assembly.Location));
            var metadata = reader.GetMetadataReader();
            // Builds "Namespace.Name, AssemblyName" for each type definition, the same form the
            // registered ClassName values use.
            return metadata.TypeDefinitions.Select(h => metadata.GetTypeDefinition(h))
                .Select(t => $"{metadata.GetString(t.Namespace)}.{metadata.GetString(t.Name)}, {assembly.GetName().Name}").ToHashSet();
        }

        [Fact]
        public void Module_RegistersTheControllerAndItsTwoChildBlocks()
        {
            var components = Host.Register(new UDPComponentsModule(), "UDPAssembly");

            // Registration order matters: the controller comes first with no parent, then send and
            // receive under UDPController. An empty FatherController is turned into null, so
            // either form passes.
            Assert.Equal(new[] { ("UDPController", (string)null), ("UdpMsgSend", "UDPController"), ("UdpMsgRecv", "UDPController") },
                components.Select(c => (c.Name, string.IsNullOrEmpty(c.FatherController) ? null : c.FatherController)));
            // Subset requires each registered ClassName to be a type defined in the assembly,
            // checked without loading it.
            Assert.Subset(TypeNames(typeof(UDPComponentsModule).Assembly), components.Select(c => c.ClassName).ToHashSet());
            // Skip(1) leaves out the controller, which can't be loaded. Both blocks must load,
            // have a type name equal to their registered name, and derive directly from
            // InvokableBase.
            Assert.All(components.Skip(1), c => Assert.Equal((c.Name, typeof(InvokableBase)), (Type.GetType(c.ClassName).Name, Type.GetType(c.ClassName).BaseType)));
        }
    }
}
