/*
 * Parses an ICD XML file into a list of messages, each holding word-aligned signal collections
 * whose bit-level signals take their scale, data type and enum meanings from XML attributes.
 * LoadIcdFromXml loads the file and passes every node two levels below the ICDXml root to
 * ConvertXmlTopicsNode2DdsTopicMessage_FC. That method builds each collection, fills bit gaps with
 * placeholder signals, and folds a collection holding one full-width signal into a simple value.
 * It then calls SignalAutoField on the message's list. SignalAutoField sorts by start bit, fills
 * gaps and pads the end through AutoGenSignals, numbers the signals, renames duplicates and
 * recurses into Combination or TransparentDataByBeginEndFlag children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SelviRa.Model.InnerModel;
using System.Data;

namespace SelviRa.SelveZa.Helper
{
    /// <summary>
    /// All members are static and the class keeps no state between calls, so every call builds
    /// fresh message objects.
    /// </summary>
    public class ReadXmlHelper
    {
        /// <summary>
        /// Text put in place of π or PI inside msb and lsb expressions before evaluation, so
        /// "π/180" becomes "3.1415926/180".
        /// </summary>
        public const string PI = "3.1415926";

        /// <summary>
        /// 直接读取ICD解析的信号量结构体
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="typeName">类型名称（例如DP101）</param>
        /// <returns></returns>
        public static List<MsgDataInfo> LoadIcdFromXml(string path, string typeName)
        {
            // Returned as is when the file fails to load, so a load error gives the caller an
            // empty list rather than an exception.
            List<MsgDataInfo> msgInfos = new List<MsgDataInfo>();
            XmlDocument xml = new XmlDocument();
            // With no resolver, external resources the file refers to, such as DTDs or external
            // entities, are not fetched during Load.
            xml.XmlResolver = null;
            try
            {
                xml.Load(path);
            }
            catch (Exception exception)
            {
                // The load error is only logged here; parsing stops and the empty list goes back
                // to the caller.
                Core.Helpers.LogHelper.Error(exception.ToString() ?? "", true);
                return msgInfos;
            }
            // The root element must be ICDXml, because SelectSingleNode returns null otherwise and
            // this line then throws; each grandchild of the root becomes one message.
            foreach (XmlNode xmlNode in xml.SelectSingleNode("/ICDXml").ChildNodes)
            {
                foreach (XmlNode node in xmlNode.ChildNodes)
                {
                    msgInfos.Add(ConvertXmlTopicsNode2DdsTopicMessage_FC(node));
                }
            }
            return msgInfos;
        }

        /// <summary>
        /// 转换成信号属性结构体
        /// </summary>
        /// <param name="topicsXmlNode"></param>
        /// <returns></returns>
        private static MsgDataInfo ConvertXmlTopicsNode2DdsTopicMessage_FC(XmlNode topicsXmlNode)
        {
            // The message node must carry both id and name attributes, since GetNamedItem returns
            // null for a missing one and reading Value then throws.
            MsgDataInfo topic = new MsgDataInfo();
            topic.Name = topicsXmlNode.Attributes.GetNamedItem("id").Value.ToString();
            topic.Mark = topicsXmlNode.Attributes.GetNamedItem("name").Value.ToString();

            Console.WriteLine(topic.Name);
            foreach (XmlNode node in topicsXmlNode.ChildNodes)
            {
                // Each child of the message node is a collection measured in 16-bit words; for
                // example startWord 3 and size 2 give StartBit 48 and BitLength 32.
                SignalInMsg signalsInEcr = new SignalInMsg();

                signalsInEcr.Name = node.Attributes.GetNamedItem("name").Value.ToString();
                signalsInEcr.Name = signalsInEcr.Name.Replace("\"", "");
                //解析集合起始Bit为字乘以16，Bit长度为字乘以16
                signalsInEcr.StartBit = Convert.ToInt32(node.Attributes.GetNamedItem("startWord").Value.ToString()) * 8 * 2;
                signalsInEcr.BitLength = Convert.ToInt32(node.Attributes.GetNamedItem("size").Value.ToString()) * 8 * 2;

                // Each child of a collection is one signal whose startBit and size are already
                // given in bits.
                foreach (XmlNode signalNode in node.ChildNodes)
                {
                    SignalInMsg signal = new SignalInMsg();

                    signal.Name = signalNode.Attributes.GetNamedItem("name").Value.ToString();
                    signal.Name = signal.Name.Replace("\"", "");
                    signal.StartBit = Convert.ToInt32(signalNode.Attributes.GetNamedItem("startBit").Value.ToString());
                    signal.BitLength = Convert.ToInt32(signalNode.Attributes.GetNamedItem("size").Value.ToString());

                    string symbolValue = string.Empty;
                    // Only the exact text "true" marks the signal as signed; any other value gives
                    // false, and a missing attribute leaves the default.
                    XmlNode symbolNode = signalNode.Attributes.GetNamedItem("signed");
                    if (symbolNode != null)
                    {
                        symbolValue = symbolNode.Value.ToString();
                        signal.IsBnrHasSymbol = (symbolValue == "true" ? true : false);
                    }
                    XmlNode msbNode = signalNode.Attributes.GetNamedItem("msb");
                    if (msbNode != null)
                    {
                        // The msb text is cleaned of π, PI and the units mmHg, /s and ° so that
                        // only an arithmetic expression is left for DataTable.Compute.
                        string scaleValue = msbNode.Value.ToString().Replace("π", PI);
                        if (scaleValue.Contains("PI"))
                        {
                            scaleValue = scaleValue.Replace("PI", PI);
                        }
                        if (scaleValue.Contains("mmHg"))
                        {
                            scaleValue = scaleValue.Replace("mmHg", "");
                        }
                        if (scaleValue.Contains("/s"))
                        {
                            scaleValue = scaleValue.Replace("/s", "");
                        }
                        if (scaleValue.Contains("°"))
                        {
                            scaleValue = scaleValue.Replace("°", "");
                        }
                        // DataTable.Compute evaluates the cleaned text as an expression; the empty
                        // second argument applies no row filter, so "180°" becomes "180" and
                        // evaluates to 180.
                        DataTable table = new System.Data.DataTable();

                        double value = float.Parse(table.Compute(scaleValue, "").ToString());
                        // The msb value is spread over the bits below the top bit, one fewer for a
                        // signed signal: msb 180 over 16 bits gives 180/2^14 = 0.010986328125 when
                        // signed and 180/2^15 = 0.0054931640625 when unsigned.
                        signal.Scale = (signal.IsBnrHasSymbol == true ? value / Math.Pow(2, signal.BitLength - 2) : value / Math.Pow(2, signal.BitLength - 1));
                        signal.DataType = DataType.DOUBLE;
                    }
                    else
                    {
                        // The lsb is read only when there is no msb, and it is used directly as
                        // the scale; with neither attribute, Scale and DataType keep their
                        // defaults.
                        XmlNode lsbNode = signalNode.Attributes.GetNamedItem("lsb");
                        if (lsbNode != null)
                        {
                            string scaleValue = lsbNode.Value.ToString();
                            scaleValue = scaleValue.Replace("π", PI);
                            if (scaleValue.Contains("PI"))
                            {
                                scaleValue = scaleValue.Replace("PI", PI);
                            }
                            if (scaleValue.Contains("mmHg"))
                            {
                                scaleValue = scaleValue.Replace("mmHg", "");
                            } if (scaleValue.Contains("/s"))
                            {
                                scaleValue = scaleValue.Replace("/s", "");
                            }
                            if (scaleValue.Contains("°"))
                            {
                                scaleValue = scaleValue.Replace("°", "");
                            }
                            // If the lsb text cannot be evaluated, the error is logged and Scale
                            // keeps its default, but the data type below is still chosen.
                            try
                            {
                                DataTable table = new System.Data.DataTable();

                                double value = float.Parse(table.Compute(scaleValue, "").ToString());
                                signal.Scale = value;
                            }
                            catch (Exception exception)
                            {
                                Core.Helpers.LogHelper.Error($"信号{signal.Name}的lsb无法计算：{lsbNode.Value}，{exception.Message}");
                            }
                            // The type comes from the raw attribute text: a "." gives DOUBLE,
                            // otherwise INT when signed or UINT when not, so lsb "0.5" gives
                            // DOUBLE and an unsigned lsb "1" gives UINT.
                            if (signal.IsBnrHasSymbol == true)
                            {
                                if (lsbNode.Value.ToString().Contains(".") == true)
                                {
                                    signal.DataType = DataType.DOUBLE;
                                }
                                else
                                {
                                    signal.DataType = DataType.INT;
                                }
                            }
                            else
                            {
                                if (lsbNode.Value.ToString().Contains(".") == true)
                                {
                                    signal.DataType = DataType.DOUBLE;
                                }
                                else
                                {
                                    signal.DataType = DataType.UINT;
                                }
                            }
                        }
                    }
                    // Both boolean attributes must be present to map 0 and 1; if only one of them
                    // is there, the code falls back to the child-node list.
                    XmlNode falseMeaningNode = signalNode.Attributes.GetNamedItem("falseValueMeaning");
                    XmlNode trueMeaningNode = signalNode.Attributes.GetNamedItem("trueValueMeaning");
                    if (falseMeaningNode != null && trueMeaningNode != null)
                    {
                        signal.EnumMeannings.Add(new EnumMeanning() { Enum = 0, Meanning = falseMeaningNode.Value.ToString() });
                        signal.EnumMeannings.Add(new EnumMeanning() { Enum = 1, Meanning = trueMeaningNode.Value.ToString() });
                    }
                    else
                    {
                        foreach (XmlNode enumValueNode in signalNode.ChildNodes)
                        {
                            // Enum values are the running count, so three child nodes map to 0, 1
                            // and 2 in document order, each named by its value attribute.
                            signal.EnumMeannings.Add(new EnumMeanning() { Enum = signal.EnumMeannings.Count(), Meanning = enumValueNode.Attributes.GetNamedItem("value").Value.ToString() });
                        }
                    }
                    // Inserting at the front leaves the signals in reverse document order, and the
                    // gap scan below compares each signal with the one before it in that order.
                    signalsInEcr.SignalInMsgs.Insert(0, signal);
                }
                // Maps the start bit of each uncovered gap to its length: in a 16-bit collection
                // with signals at bits 0 and 8, each 4 bits long, it gets {4:4, 12:4}.
                Dictionary<int, int> needAddInfos = new Dictionary<int, int>();
                SignalInMsg preSignal = null;
                foreach (var item in signalsInEcr.SignalInMsgs)
                {
                    // The first signal is checked for a gap before it at bit 0; a single signal
                    // goes through both this check and the last-signal check.
                    if (item == signalsInEcr.SignalInMsgs.FirstOrDefault())
                    {
                        if (item.StartBit != 0)
                        {
                            needAddInfos[0] = item.StartBit;
                        }
                    }
                    else
                    {
                        if (preSignal.StartBit + preSignal.BitLength != item.StartBit)
                        {
                            needAddInfos[preSignal.StartBit + preSignal.BitLength] = item.StartBit - preSignal.StartBit - preSignal.BitLength;
                        }
                    }
                    if (item == signalsInEcr.SignalInMsgs.LastOrDefault())
                    {
                        if (item.StartBit + item.BitLength != signalsInEcr.BitLength)
                        {
                            needAddInfos[item.StartBit + item.BitLength] = signalsInEcr.BitLength - item.StartBit - item.BitLength;
                        }
                    }
                    preSignal = item;
                }
                // Fillers here are named 无意义数据1, 无意义数据2 and so on in the order their gaps were
                // found.
                int index = 0;
                foreach (var needAddInfo in needAddInfos)
                {
                    SignalInMsg signal = new SignalInMsg()
                    {
                        Name = $"无意义数据{index + 1}",
                        StartBit = needAddInfo.Key,
                        BitLength = needAddInfo.Value
                    };
                    // Each filler goes in front of the signal that starts where its gap ends,
                    // found after earlier insertions; a trailing gap matches no signal, so its
                    // filler is appended.
                    int nextSignalIndex = signalsInEcr.SignalInMsgs.FindIndex(x => x.StartBit == (needAddInfo.Key + needAddInfo.Value));
                    if(nextSignalIndex == -1)
                    {
                        signalsInEcr.SignalInMsgs.Add(signal);
                    }
                    else
                    {
                        signalsInEcr.SignalInMsgs.Insert(nextSignalIndex, signal);
                    }
                    index++;
                }
                // Runs after the fillers are added, so only a lone signal that spans the whole
                // collection folds into it; for example a 16-bit signal in a 16-bit collection.
                if (signalsInEcr.SignalInMsgs.Count == 1 && signalsInEcr.SignalInMsgs.FirstOrDefault().BitLength == signalsInEcr.BitLength)
                {
                    SignalInMsg cellSignal = signalsInEcr.SignalInMsgs.FirstOrDefault();
                    signalsInEcr.IsBnrHasSymbol = cellSignal.IsBnrHasSymbol;
                    signalsInEcr.Scale = cellSignal.Scale;
                    signalsInEcr.DataType = cellSignal.DataType;
                    // The EncodingMode copied here is replaced just below, because the emptied
                    // list marks the collection Simple.
                    signalsInEcr.EncodingMode = cellSignal.EncodingMode;
                    signalsInEcr.EnumMeannings = cellSignal.EnumMeannings;
                    signalsInEcr.SignalInMsgs.Clear();
                }

                ///在这里增加一个判断，当signalsInEcr的信号集合为0时，EncodingMode标记为Simple(就是只包含一个基础数据的报文)，反之为集合数据
                if (signalsInEcr.SignalInMsgs.Count == 0)
                    signalsInEcr.EncodingMode = EncodingMode.Simple;
                else
                    signalsInEcr.EncodingMode = EncodingMode.Combination;

                topic.SignalInMsgs.Add(signalsInEcr);
            }
            // A null parent marks the top level, where SignalAutoField pads the last signal only
            // up to a byte boundary; SignalInMsgs must stay a field, since it is passed by ref.
            SignalAutoField(ref topic.SignalInMsgs, null);
            // Collections get 1-based Ids by their place in the sorted, gap-filled list that
            // SignalAutoField returns.
            for (int i = 0; i < topic.SignalInMsgs.Count; i++)
            {
                topic.SignalInMsgs[i].Id = i + 1;
            }
            return topic;
        }

        /// <summary>
        /// 解析除topic结构包含的所有的字段信息
        /// </summary>
        private static void SignalAutoField(ref List<SignalInMsg> signalInMsgs, object parent)
        {
            // Sorting by start bit lets each signal be compared only with the last kept one; the
            // sorted list is a new object, which the ref write at the end hands back to the
            // caller.
            signalInMsgs = signalInMsgs.OrderBy(x => x.StartBit).ToList();
            SignalInMsg preSignal = null;
            List<SignalInMsg> tempSignalInMsgs = new List<SignalInMsg>();
            foreach (SignalInMsg signal in signalInMsgs)
            {
                preSignal = tempSignalInMsgs.LastOrDefault();
                if (preSignal != null)
                {
                    // A signal that begins exactly where the previous one ends is kept as is;
                    // otherwise the gap between them is filled first.
                    if (signal.StartBit == preSignal.StartBit + preSignal.BitLength)
                    {
                        tempSignalInMsgs.Add(signal);
                    }
                    else
                    {
                        // Both the names kept so far and all the original names are passed, so the
                        // filler names AutoGenSignals picks avoid both sets.
                        List<string> illeagleNames = tempSignalInMsgs.Select(x => x.Name).ToList();
                        illeagleNames.AddRange(signalInMsgs.Select(x => x.Name).ToList());
                        List<SignalInMsg> needSignals = AutoGenSignals(parent, preSignal.StartBit + preSignal.BitLength, signal.StartBit - (preSignal.StartBit + preSignal.BitLength), illeagleNames);
                        tempSignalInMsgs.AddRange(needSignals);
                        tempSignalInMsgs.Add(signal);
                    }
                }
                else
                {
                    // A first signal that does not start at bit 0 gets fillers from bit 0 up to
                    // its start.
                    if (signal.StartBit != 0)
                    {
                        List<string> illeagleNames = null;
                        illeagleNames = tempSignalInMsgs.Select(x => x.Name).ToList();
                        illeagleNames.AddRange(signalInMsgs.Select(x => x.Name).ToList());
                        List<SignalInMsg> needSignals = AutoGenSignals(parent, 0, signal.StartBit, illeagleNames);
                        tempSignalInMsgs.AddRange(needSignals);
                        tempSignalInMsgs.Add(signal);
                    }
                    else
                    {
                        tempSignalInMsgs.Add(signal);
                    }

                }
            }
            SignalInMsg signalInMsg = parent as SignalInMsg;
            if (signalInMsg != null)
            {
                // Composite parents are padded up to their own BitLength; a parent with no
                // children gets fillers over its whole length, and a last child already ending at
                // BitLength yields a zero-length gap that adds nothing.
                if (signalInMsg.EncodingMode == EncodingMode.Combination || signalInMsg.EncodingMode == EncodingMode.TransparentDataByBeginEndFlag)
                {
                    SignalInMsg cellSignal = tempSignalInMsgs.LastOrDefault();
                    if (cellSignal != null)
                    {
                        tempSignalInMsgs.AddRange(AutoGenSignals(parent, cellSignal.StartBit + cellSignal.BitLength, signalInMsg.BitLength - (cellSignal.StartBit + cellSignal.BitLength), tempSignalInMsgs.Select(x => x.Name).ToList()));
                    }
                    else
                    {
                        tempSignalInMsgs.AddRange(AutoGenSignals(parent, 0, signalInMsg.BitLength, new List<string>()));
                    }
                }
            }
            else
            {
                // At the top level the end is padded to the next byte: a last signal ending at bit
                // 13 gets 8 - 13 % 8 = 3 filler bits at bit 13.
                SignalInMsg cellSignal = tempSignalInMsgs.LastOrDefault();
                if (cellSignal != null)
                {
                    if ((cellSignal.BitLength + cellSignal.StartBit) % 8 != 0)
                    {
                        tempSignalInMsgs.AddRange(AutoGenSignals(parent, cellSignal.BitLength + cellSignal.StartBit, 8 - (cellSignal.BitLength + cellSignal.StartBit) % 8, tempSignalInMsgs.Select(x => x.Name).ToList()));
                    }
                }
            }
            // Ids restart at 1 in every list, so nested signals are numbered within their own
            // parent.
            int index = 1;
            List<string> currentNames = new List<string>();
            foreach (SignalInMsg signal in tempSignalInMsgs)
            {
                signal.IsBigEndian = true;
                signal.Id = index;
                index++;
                if (signal.EncodingMode == EncodingMode.Combination || signal.EncodingMode == EncodingMode.TransparentDataByBeginEndFlag)
                {
                    // Nested lists are filled and numbered before this signal's own name is
                    // checked, so renames never depend on child names.
                    SignalAutoField(ref signal.SignalInMsgs, signal);
                }
                if (currentNames.Contains(signal.Name))
                {
                    int circleCount = 1;
                    string newName = signal.Name;
                    while (currentNames.Contains(newName))
                    {
                        // A duplicate name gets the first free numeric suffix: a second "A"
                        // becomes "A1", and a third becomes "A2".
                        newName = $"{signal.Name}{circleCount++}";
                    }
                    signal.Name = newName;
                }
                currentNames.Add(signal.Name);
            }
            // Writes the new list back through the ref parameter, replacing the caller's list
            // field.
            signalInMsgs = tempSignalInMsgs;
        }

        /// <summary>
        /// 根据字段的起始位和长度信息来生成字段
        /// </summary>
        /// <param name="parent">所属的信号</param>
        /// <param name="startBit">起始位</param>
        /// <param name="bitLength">字段的长度</param>
        /// <param name="illeagleNames">已占用的字段名称</param>
        /// <returns></returns>
        private static List<SignalInMsg> AutoGenSignals(object parent, int startBit, int bitLength, List<string> illeagleNames)
        {
            // A gap is split into a whole-byte filler and a filler for the leftover bits: start 4
            // and length 13 give 8 bits at bit 4 and 5 bits at bit 12; a length of 0 returns an
            // empty list.
            List<SignalInMsg> needSignalInMsgs = new List<SignalInMsg>();
            if (bitLength >= 8)
            {
                string signalInMsgName = "无意义数据";
                int index = 0;
                // The plain name is tried first, then 无意义数据0, 无意义数据1 and so on until one is not in
                // illeagleNames.
                while (illeagleNames.Contains(signalInMsgName))
                {
                    signalInMsgName = $"无意义数据{index}";
                    index++;
                }
                // Recording the chosen name in the caller's list makes the leftover-bits filler
                // below pick a different name.
                illeagleNames.Add(signalInMsgName);
                bool istransparentData = true;
                SignalInMsg signal = parent as SignalInMsg;
                // Fillers are marked as transparent data unless the parent is a Combination
                // signal; the top level with a null parent counts as transparent.
                if (signal != null && signal.EncodingMode == EncodingMode.Combination)
                {
                    istransparentData = false;
                }
                needSignalInMsgs.Add(new SignalInMsg() { Name = signalInMsgName, BitLength = 8 * (bitLength / 8), StartBit = startBit, IsTransparentData = istransparentData, DataType = DataType.INT });
            }
            if (bitLength % 8 != 0)
            {
                string signalInMsgName = "无意义数据";
                int index = 0;
                while (illeagleNames.Contains(signalInMsgName))
                {
                    signalInMsgName = $"无意义数据{index}";
                    index++;
                }
                // The leftover bits sit after the whole-byte part and keep the default
                // IsTransparentData; any name clash left over is resolved by the rename loop in
                // SignalAutoField.
                needSignalInMsgs.Add(new SignalInMsg() { Name = signalInMsgName, BitLength = bitLength % 8, StartBit = startBit + (bitLength - (bitLength % 8)), DataType = DataType.INT });
            }
            return needSignalInMsgs;
        }
    }
}
