// 替身：SelviRa 宿主代码生成器的 SelviRa.CodeGenerator.Core.CodeGeneratorCoreHelper：各部件生成 Python 时共用的命名、ICD 报文编解码类与赋值代码。
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SelviRa.Core.Helpers;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;

namespace SelviRa.CodeGenerator.Core
{
    public static class CodeGeneratorCoreHelper
    {
        /// <summary>
        /// 运行时（宿主 IDE 的 Python 模块）的名称
        /// </summary>
        public const string RuntimeModule = "SelviRaRuntime";

        /// <summary>
        /// 结构体或报文的第 index 个成员在 Python 对象中的名称：s_0001、s_0002 …
        /// </summary>
        public static string GetObjectMemberName(int index)
        {
            return $"s_{index + 1:D4}";
        }

        /// <summary>
        /// 结构体或报文（按 Guid）的 Python 类名
        /// </summary>
        public static string GetClassName(this string guid)
        {
            return "Icd_" + Alnum(guid);
        }

        /// <summary>
        /// 报文的编解码对象（一个变量）的 Guid
        /// </summary>
        public static string GenIcdGuid(this string guid)
        {
            return guid + "_Icd";
        }

        /// <summary>
        /// 报文的编解码对象的变量名
        /// </summary>
        public static string GetIcdVarName(string guid)
        {
            return "icd_" + Alnum(guid);
        }

        /// <summary>
        /// 一级缩进的宽度（空格数）乘以级数
        /// </summary>
        public static int GetTabSignal(int level = 1)
        {
            return CodeSnippetSpaceStringHelper.tabSig.Length * level;
        }

        /// <summary>
        /// 通知运行时：变量已被修改
        /// </summary>
        public static string GetVariableModifiedNotifyFuncCode(string guid, string varName)
        {
            return $"{RuntimeModule}.VariableModified('{guid}', {varName})";
        }

        /// <summary>
        /// 把报文当作一个组合信号（其子信号即报文的信号）
        /// </summary>
        public static SignalInMsg MsgDataInfoConvertToSignalInMsg(this MsgDataInfo msg)
        {
            return new SignalInMsg
            {
                Guid = msg.Guid,
                Name = msg.Name,
                BitLength = msg.GetBitLength(),
                EncodingMode = EncodingMode.Combination,
                SignalInMsgs = msg.SignalInMsgs,
            };
        }

        /// <summary>
        /// 组合信号及其下各级组合信号的结构体定义：成员按信号顺序，组合信号的成员是其结构体的对象
        /// </summary>
        public static List<StructureInfoModel> GenStructureInfoModels(this SignalInMsg signal)
        {
            var structures = new List<StructureInfoModel>();
            var structure = new StructureInfoModel
            {
                Guid = signal.Guid,
                StructureName = signal.Name,
                VariableSource = VariableSourceEnum.InnerVariable,
                MemberDefines = new List<VariableInfoModel>(),
            };
            structures.Add(structure);
            foreach (var child in signal.SignalInMsgs)
            {
                var member = new VariableInfoModel { Guid = child.Guid, VariableName = child.Name, Description = child.Name, VariableSource = VariableSourceEnum.InnerVariable };
                if (child.SignalInMsgs.Count > 0)
                {
                    member.VariableType = VariableType.Object;
                    member.ObjectDefineGuid = child.Guid;
                    structures.AddRange(child.GenStructureInfoModels());
                }
                else
                {
                    member.VariableType = child.DataType == DataType.DOUBLE ? VariableType.Double : VariableType.Int;
                }
                structure.MemberDefines.Add(member);
            }
            return structures;
        }

        /// <summary>
        /// 报文的编解码类：成员 s_0001… 对应各信号（组合信号为嵌套对象），pack(报文对象) 得到字节，unpack(字节) 填充自身，len() 是字节长度；
        /// 位序：第 0 位是第一个字节的最高位
        /// </summary>
        public static string GenMsgDataInfoDefineCode(this MsgDataInfo msg)
        {
            var className = msg.Guid.GetClassName();
            var bits = msg.GetBitLength();
            var tab = CodeSnippetSpaceStringHelper.tabSig;
            var code = new StringBuilder();
            code.Append($"class {className}(object):\r\n");
            code.Append($"{tab}'''{msg.Name}'''\r\n");
            code.Append($"{tab}LAYOUT = {GenLayout(msg.SignalInMsgs)}\r\n");
            code.Append($"{tab}BYTE_LENGTH = {(bits + 7) / 8}\r\n\r\n");
            code.Append($"{tab}class Group(object):\r\n{tab}{tab}pass\r\n\r\n");
            code.Append($"{tab}def __init__(self):\r\n{tab}{tab}{className}._init(self, {className}.LAYOUT)\r\n\r\n");
            code.Append($"{tab}@staticmethod\r\n{tab}def _init(obj, layout):\r\n");
            code.Append($"{tab}{tab}for name, start, length, scale, signed, real, children in layout:\r\n");
            code.Append($"{tab}{tab}{tab}if children:\r\n");
            code.Append($"{tab}{tab}{tab}{tab}group = {className}.Group()\r\n");
            code.Append($"{tab}{tab}{tab}{tab}{className}._init(group, children)\r\n");
            code.Append($"{tab}{tab}{tab}{tab}setattr(obj, name, group)\r\n");
            code.Append($"{tab}{tab}{tab}else:\r\n");
            code.Append($"{tab}{tab}{tab}{tab}setattr(obj, name, 0.0 if real else 0)\r\n\r\n");
            code.Append($"{tab}@staticmethod\r\n{tab}def _pack(obj, layout, offset, bits):\r\n");
            code.Append($"{tab}{tab}value = 0\r\n");
            code.Append($"{tab}{tab}for name, start, length, scale, signed, real, children in layout:\r\n");
            code.Append($"{tab}{tab}{tab}item = getattr(obj, name)\r\n");
            code.Append($"{tab}{tab}{tab}if children:\r\n");
            code.Append($"{tab}{tab}{tab}{tab}value |= {className}._pack(item, children, offset + start, bits)\r\n");
            code.Append($"{tab}{tab}{tab}else:\r\n");
            code.Append($"{tab}{tab}{tab}{tab}raw = int(round(float(item) / scale)) & ((1 << length) - 1)\r\n");
            code.Append($"{tab}{tab}{tab}{tab}value |= raw << (bits - offset - start - length)\r\n");
            code.Append($"{tab}{tab}return value\r\n\r\n");
            code.Append($"{tab}@staticmethod\r\n{tab}def _unpack(obj, layout, offset, bits, value):\r\n");
            code.Append($"{tab}{tab}for name, start, length, scale, signed, real, children in layout:\r\n");
            code.Append($"{tab}{tab}{tab}if children:\r\n");
            code.Append($"{tab}{tab}{tab}{tab}{className}._unpack(getattr(obj, name), children, offset + start, bits, value)\r\n");
            code.Append($"{tab}{tab}{tab}else:\r\n");
            code.Append($"{tab}{tab}{tab}{tab}raw = (value >> (bits - offset - start - length)) & ((1 << length) - 1)\r\n");
            code.Append($"{tab}{tab}{tab}{tab}if signed and raw >> (length - 1):\r\n");
            code.Append($"{tab}{tab}{tab}{tab}{tab}raw -= 1 << length\r\n");
            code.Append($"{tab}{tab}{tab}{tab}setattr(obj, name, raw * scale if real else int(round(raw * scale)))\r\n\r\n");
            code.Append($"{tab}def __len__(self):\r\n{tab}{tab}return {className}.BYTE_LENGTH\r\n\r\n");
            code.Append($"{tab}def pack(self, msg=None):\r\n");
            code.Append($"{tab}{tab}bits = {className}.BYTE_LENGTH * 8\r\n");
            code.Append($"{tab}{tab}value = {className}._pack(self if msg is None else msg, {className}.LAYOUT, 0, bits)\r\n");
            code.Append($"{tab}{tab}return bytearray(value.to_bytes({className}.BYTE_LENGTH, 'big'))\r\n\r\n");
            code.Append($"{tab}def unpack(self, data):\r\n");
            code.Append($"{tab}{tab}data = bytes(data)[:{className}.BYTE_LENGTH].ljust({className}.BYTE_LENGTH, b'\\x00')\r\n");
            code.Append($"{tab}{tab}{className}._unpack(self, {className}.LAYOUT, 0, {className}.BYTE_LENGTH * 8, int.from_bytes(data, 'big'))\r\n");
            code.Append($"{tab}{tab}return self\r\n");
            return code.ToString();
        }

        /// <summary>
        /// 报文的编解码对象：icd_… = Icd_…()
        /// </summary>
        public static string GenVariableResourceModel(MsgDataInfo msg)
        {
            return $"{GetIcdVarName(msg.Guid)} = {msg.Guid.GetClassName()}()";
        }

        /// <summary>
        /// 编码：把报文对象编成字节，放入 outVar；未给编解码对象时用报文自己的（GenVariableResourceModel 定义的）
        /// </summary>
        public static string GetEncodeCodes(MsgDataInfo msg, string msgVar, string outVar, string icdVar = null)
        {
            return $"{outVar} = {icdVar ?? GetIcdVarName(msg.Guid)}.pack({msgVar})";
        }

        /// <summary>
        /// 解码：把字节解成一个新的报文对象，放入 outVar
        /// </summary>
        public static string GetDecodeCodes(MsgDataInfo msg, string dataVar, string outVar)
        {
            return $"{outVar} = {msg.Guid.GetClassName()}().unpack({dataVar})";
        }

        /// <summary>
        /// 发送前给信号赋值：绑定了变量表达式（不用原值）的信号，成员 = (表达式)
        /// </summary>
        public static string SetSignalValueCode(SignalInMsg signal, string memberName, Dictionary<string, SignalBindingInfo> bindings)
        {
            if (bindings != null && bindings.TryGetValue(signal.Guid, out var binding) && !binding.isUseOriginalValue && !string.IsNullOrEmpty(binding.bindingVarExp))
            {
                return $"{memberName} = ({binding.bindingVarExp})\r\n";
            }
            return "";
        }

        /// <summary>
        /// 收到报文后：把编解码对象中第 index 个信号的值赋给报文变量
        /// </summary>
        public static string SetValueCode(this SignalInMsg signal, string icdVar, string msgVar, int index)
        {
            var member = GetObjectMemberName(index);
            return $"{msgVar}.{member} = {icdVar}.{member}\r\n";
        }

        private static string GenLayout(List<SignalInMsg> signals)
        {
            var items = signals.Select((s, i) => string.Format(CultureInfo.InvariantCulture, "('{0}', {1}, {2}, {3}, {4}, {5}, {6})",
                GetObjectMemberName(i), s.StartBit, s.BitLength, s.Scale == 0 ? 1 : s.Scale,
                s.IsBnrHasSymbol ? "True" : "False", s.DataType == DataType.DOUBLE ? "True" : "False",
                s.SignalInMsgs.Count > 0 ? GenLayout(s.SignalInMsgs) : "None"));
            return "[" + string.Join(", ", items) + "]";
        }

        private static string Alnum(string guid)
        {
            return new string((guid ?? "").Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
