/*
 * Tests the message-handling generators. IcdEncode and IcdParse turn an ICD message structure and
 * two variable Guids into pack and unpack lines, and VaribleCompare emits a Python loop that
 * compares chosen members of two lists of structures. Msg builds a one-signal message whose Guid
 * "m1" names the ICD class and instance (Icd_m1, icd_m1) in the expected code. Structure and
 * CompareCode build the structure definitions and element shared by the compare tests. A final
 * test checks the components the module registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviRa.CodeGenerator.Core;
using SelviRa.MessageHandlerComponents;
using SelviRa.MessageHandlerComponents.ViewModels;
using SelviRa.Model.Enums;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.VariableModel;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class MessageHandlerComponentsTests
    {
        private static MsgDataInfo Msg()
        {
            return new MsgDataInfo { Guid = "m1", Name = "状态报文", SignalInMsgs = { new SignalInMsg { Name = "a", BitLength = 8 } } };
        }

        [Fact]
        public void IcdEncode_DefinesTheIcdAndPacksTheMessageVariableIntoTheBytesVariable()
        {
            // SourceVarGuid "v-msg" is the structure to encode and EncodeVarGuid "v-bytes"
            // receives the bytes; Host.Code names them status and raw.
            var service = new IcdEncode.ResourceService(Host.Element(("Guid", "e1"), ("Name", "编码"), ("MsgStruct", Msg()), ("SourceVarGuid", "v-msg"), ("EncodeVarGuid", "v-bytes")));
            var code = Host.Code(("v-msg", "status"), ("v-bytes", "raw"));

            Assert.Equal("raw = icd_m1.pack(status)", service.GetLogicCodeSnippet(code));
            var block = service.GetBlockResourceModel(code);
            // The block is the logic line indented by four spaces with no leading newline, unlike
            // the geographic blocks.
            Assert.Equal(("e1", "编码", "    raw = icd_m1.pack(status)"), (block.Guid, block.Name, block.CodeSnippet));
            // The import snippet carries the ICD class definition and ends by creating the
            // module-level instance icd_m1 that the logic line packs with.
            var import = service.GetImportCodeSnippet(code);
            Assert.StartsWith("class Icd_m1(object):", import);
            Assert.EndsWith("\r\nicd_m1 = Icd_m1()\r\n", import);
            Assert.Null(service.GetBlockResourceModel(null).CodeSnippet);
        }

        [Fact]
        public void IcdParse_UnpacksTheBytesVariableIntoTheMessageVariable()
        {
            var service = new IcdParse.ResourceService(Host.Element(("Guid", "e2"), ("MsgStruct", Msg()), ("SourceVarGuid", "v-bytes"), ("TargetVarGuid", "v-msg")));

            // The parse line builds a new Icd_m1() inline instead of using the shared instance,
            // and assigns the result to the TargetVarGuid variable.
            Assert.Equal("status = Icd_m1().unpack(raw)", service.GetLogicCodeSnippet(Host.Code(("v-msg", "status"), ("v-bytes", "raw"))));
        }

        private static StructureInfoModel Structure(string guid, params (string Name, string ObjectGuid)[] members)
        {
            // A member with a null ObjectGuid becomes an Int; one with an ObjectGuid becomes an
            // Object whose definition is that structure, which is how the nested test reaches
            // members inside members.
            return new StructureInfoModel
            {
                Guid = guid,
                MemberDefines = members.Select(m => new VariableInfoModel { VariableName = m.Name, VariableType = m.ObjectGuid == null ? VariableType.Int : VariableType.Object, ObjectDefineGuid = m.ObjectGuid }).ToList(),
            };
        }

        private static string CompareCode(IEnumerable<StructureInfoModel> structures, params (string A, string B)[] items)
        {
            // List A starts at position 1 and list B at 0. Item i pairs SiganlNameA with
            // SiganlNameB under Index i+1, and every item here uses the match method "相等".
            var element = Host.Element(("InitialPositionValueA", "1"), ("InitialPositionValueB", "0"),
                ("SelVariableListAGuid", "la"), ("SelVariableListBGuid", "lb"), ("MatchResultVariableGuid", "r"), ("MatchListVariableGuid", "m"), ("NoMatchListVariableGuid", "n"),
                ("VariableListAObjectDefineGuid", "sA"), ("VariableListBObjectDefineGuid", "sB"), ("SaveStructguid", "save"),
                ("VariableContrastItems", items.Select((x, i) => new VariableContrastItem { Index = i + 1, SiganlNameA = x.A, SiganlNameB = x.B, MatchMethod = "相等" }).ToList()));
            // The structures are passed to the code manager so that member names map to s_NNNN
            // slots by their position in each structure.
            var code = new CodeManagementService(Host.Variables(("la", "listA"), ("lb", "listB"), ("r", "result"), ("m", "matched"), ("n", "unmatched")), structures);
            return new VaribleCompare.ResourceService(element).GetLogicCodeSnippet(code).Replace("\r\n", "\n");
        }

        [Fact]
        public void VaribleCompare_ComparesTheChosenMembersOfEachPairOfItems()
        {
            // In sA id comes first and val second, and in sB the order is swapped. The pair (id,
            // id) therefore compares A.s_0001 with B.s_0002, and (val, val) compares A.s_0002 with
            // B.s_0001. The loop runs min(len(listA)-1, len(listB)-0) times.
            var code = CompareCode(new[] { Structure("sA", ("id", null), ("val", null)), Structure("sB", ("val", null), ("id", null)) }, ("id", "id"), ("val", "val"));

            Assert.Equal(@"
listAInitialPosition=1
listBInitialPosition=0
listAVaildLen=len(listA)-listAInitialPosition
listBVaildLen=len(listB)-listBInitialPosition
vaildLen=min(listAVaildLen,listBVaildLen)

for i in range(vaildLen):
    newObject = Icd_save()
    newObject.s_0001=listA[listAInitialPosition+i]
    newObject.s_0002=listB[listBInitialPosition+i]
    if((listA[listAInitialPosition+i].s_0001==listB[listBInitialPosition++i].s_0002) and (listA[listAInitialPosition+i].s_0002==listB[listBInitialPosition+i].s_0001)):
        matched.append(newObject)
    else:
        unmatched.append(newObject)
if(len(unmatched)==0):
    result=1
else:
    result=0

".Replace("\r\n", "\n"), code);
        }

        [Fact]
        public void VaribleCompare_ReachesNestedMembersByJoinedNameAndTakesUnknownMembersAsTrue()
        {
            // hdr is an Object of structure sH, so hdr_id resolves to hdr then id: A.s_0001.s_0001
            // against B.s_0002.s_0001. "missing" is no member of sB, and that pair becomes the
            // literal True.
            var code = CompareCode(new[] { Structure("sA", ("hdr", "sH"), ("val", null)), Structure("sB", ("val", null), ("hdr", "sH")), Structure("sH", ("id", null)) },
                ("hdr_id", "hdr_id"), ("val", "missing"));

            Assert.Contains("\n    if((listA[listAInitialPosition+i].s_0001.s_0001==listB[listBInitialPosition++i].s_0002.s_0001) and True):\n", code);
        }

        [Fact]
        public void Module_RegistersItsFourComponentsFromAssemblyJson()
        {
            // The father check accepts both null and empty strings.
            var components = Host.Register(new MessageHandlerComponentsModule(), "MessageHandlerAssembly");

            Assert.Equal(new[] { "IcdEncode", "IcdParse", "TimeStampCheck", "VaribleCompare" }, components.Select(c => c.Name));
            Assert.All(components, c => Assert.True(string.IsNullOrEmpty(c.FatherController)));
            Assert.Equal(new[] { typeof(IcdEncode), typeof(IcdParse), typeof(TimeStampCheck), typeof(VaribleCompare) }, components.Select(c => Type.GetType(c.ClassName)));
        }
    }
}
