/*
 * ReadGarnonexData and WriteGarnonexData are checked for the exact Python block they emit, which
 * reads a JSON record file into a list variable or writes the list out. Both must depend on json
 * and io, in that order, and the module must register both. Lines joins the expected lines with
 * \r\n, the line ending the blocks use.
 */
using System;
using System.Linq;
using SelviRa.FileOperationComponents;
using SelviRa.FileOperationComponents.ViewModels;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class FileOperationComponentsTests
    {
        /// <summary>
        /// A leading "" yields a leading \r\n, and trailing entries yield trailing line breaks,
        /// which is how the blocks' blank edges are matched.
        /// </summary>
        private static string Lines(params string[] lines) => string.Join("\r\n", lines);

        [Fact]
        public void ReadGarnonexData_LoadsEveryRecordOfTheFileIntoTheOutputList()
        {
            // The Windows path is written as a Python literal with its backslashes doubled, and
            // VariableGuid v1 resolves to records.
            var service = new ReadGarnonexData.ResourceService(Host.Element(("Guid", "e1"), ("Name", "读取"), ("FilePath", @"D:\data\rec.json"), ("VariableGuid", "v1")));

            var block = service.GetBlockResourceModel(Host.Code(("v1", "records")));

            // Each record's s_0001 to s_0004 fields become the topic name, integer timestamp, time
            // string and data of a DDSDataItem; the block ends with an eight-space line and two
            // further line breaks, which must match exactly.
            Assert.Equal(("e1", "读取", Lines("",
                "    records = []",
                @"    f = open('D:\\data\\rec.json', 'r')",
                "    temp= json.loads(f.read().decode('utf8','ignore'))",
                "    f.close()",
                "    for emp in temp:",
                "        topicName = str(emp['s_0001'].encode('utf-8'))",
                "        timestamp= int(emp['s_0002'])",
                "        timeStr= str(emp['s_0003'].encode('utf-8'))",
                "        data= emp['s_0004'].encode('utf-8')",
                "        ddSDataItem = WINDHOVER_MessageCommand.DDSDataItem(topicName, timestamp, timeStr, data)",
                "        records.append(ddSDataItem)",
                "        ", "", "")), (block.Guid, block.Name, block.CodeSnippet));
            // The import order is compared as well: json first, then io.
            Assert.Equal(new[] { "import json", "import io" }, service.DependentLibs.Select(l => l.GetImportCode()));
        }

        [Fact]
        public void WriteGarnonexData_DumpsTheListVariableIntoTheFile()
        {
            var service = new WriteGarnonexData.ResourceService(Host.Element(("Guid", "e1"), ("Name", "写入"), ("FilePath", @"D:\data\out.json"), ("VariableGuid", "v1")));

            var block = service.GetBlockResourceModel(Host.Code(("v1", "records")));

            // The emitted Python comment line "#listallarr3 ..." is part of the output and must
            // stay for the text to match; unlike Read, this block has no trailing blank lines.
            Assert.Equal(("e1", "写入", Lines("",
                @"    filename='D:\\data\\out.json'",
                "    insertarr = records",
                "    file_obj = open(filename,'w')",
                "    listallarr2=json.dumps(insertarr,ensure_ascii=False, cls=WINDHOVER_MessageCommand.DataEncoder)",
                "    #listallarr3 = listallarr2.encode('gbk')",
                "    listallarr3 = listallarr2",
                "    file_obj.write(listallarr3)",
                "    file_obj.close()")), (block.Guid, block.Name, block.CodeSnippet));
            Assert.Equal(new[] { "import json", "import io" }, service.DependentLibs.Select(l => l.GetImportCode()));
        }

        [Fact]
        public void Module_RegistersReadAndWriteFromAssemblyJson()
        {
            var components = Host.Register(new FileOperationComponentsModule(), "FileOperationAssembly");

            Assert.Equal(new[] { "ReadGarnonexData", "WriteGarnonexData" }, components.Select(c => c.Name));
            Assert.All(components, c => Assert.Null(c.FatherController));
            // Type.GetType is called without throwing, so a wrong class name shows up as null in
            // the compared list.
            Assert.Equal(new[] { typeof(ReadGarnonexData), typeof(WriteGarnonexData) }, components.Select(c => Type.GetType(c.ClassName)));
        }
    }
}
