/*
 * Checks the four geographic-coordinate code generators. Each test builds an ElementModel holding
 * two points, passes it to a component's ResourceService and compares the emitted Python with a
 * fixed script. Points and ConstantPoints build the models, the Services table maps a component
 * name to its service constructor, and Host.Code supplies the variable table that turns the output
 * Guid "out" into a Python name. Expected and actual text both pass through Lf, so CRLF versus LF
 * never decides a result. Further tests cover block indentation and imports, missing-parameter
 * reports caught through a Trace listener, and module registration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SelviRa.GeographicalCoordinatesComponents;
using SelviRa.GeographicalCoordinatesComponents.ViewModels;
using SelviRa.Interfaces;
using SelviRa.Model.ExportModel;
using Xunit;

namespace SelviRa.Components.Tests
{
    public class GeographicalCoordinatesComponentsTests
    {
        /// <summary>
        /// The registration test compares these keys, as an ordered sequence, with the names the
        /// module registers, so adding an entry here also changes that expectation.
        /// </summary>
        private static readonly Dictionary<string, Func<ElementModel, IPyCodeResourceService>> Services = new()
        {
            ["CalculateAngle"] = m => new CalculateAngle.ResourceService(m),
            ["CalculateDirection"] = m => new CalculateDirection.ResourceService(m),
            ["CalculateDistance"] = m => new CalculateDistance.ResourceService(m),
            ["CalculatePlanarDistance"] = m => new CalculatePlanarDistance.ResourceService(m),
        };

        /// <summary>
        /// 两点（经度、纬度[、高度]）与输出变量 Guid "out"；组件有高度时 points 为 6 项
        /// </summary>
        private static ElementModel Points(params string[] points)
        {
            // Six values means each point carries an altitude, so the Alt keys sit after each
            // point's Lon and Lat; any other count uses the four-key layout. Values are assigned
            // by position: Points("120.0", "30.0", "121.0", "31.0") sets Point1Lon=120.0,
            // Point1Lat=30.0, Point2Lon=121.0 and Point2Lat=31.0. Fewer than four values makes
            // points[i] throw IndexOutOfRangeException.
            var keys = points.Length == 6
                ? new[] { "Point1LonExpression", "Point1LatExpression", "Point1AltExpression", "Point2LonExpression", "Point2LatExpression", "Point2AltExpression" }
                : new[] { "Point1LonExpression", "Point1LatExpression", "Point2LonExpression", "Point2LatExpression" };
            // The block tests expect "e1" and "计算" back as the block's Guid and Name, and every
            // test pairs "out" with Host.Code(("out", name)) so that the snippet's last line
            // assigns to that name.
            var model = Host.Element(("Guid", "e1"), ("Name", "计算"), ("OutpuVariableGuid", "out"));
            for (var i = 0; i < keys.Length; i++)
            {
                model[keys[i]] = points[i];
            }
            return model;
        }

        /// <summary>
        /// 常量给出的两点：航向角与距离按弧度（带高度），角度与平面距离按度
        /// </summary>
        private static ElementModel ConstantPoints(string component)
        {
            // VariablePoints_AreWrittenAsGroupedExpressions uses the same name test to choose six
            // or four values, so the two places must agree on which components take altitudes.
            return component is "CalculateDirection" or "CalculateDistance"
                ? Points("2.1", "0.5", "100", "2.11", "0.51", "300")
                : Points("120.0", "30.0", "121.0", "31.0");
        }

        /// <summary>
        /// Each call builds a fresh model and service, so tests share no state through it; an
        /// unknown component name makes the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        private static IPyCodeResourceService Service(string component) => Services[component](ConstantPoints(component));

        /// <summary>
        /// Folds Windows line endings so the verbatim expected strings match whatever newline the
        /// generator or the source file uses.
        /// </summary>
        private static string Lf(string code) => code.Replace("\r\n", "\n");

        /// <summary>
        /// The constant points appear as float(...) literals, with P2's latitude written before its
        /// longitude, and the result is bound to "angle", the name Host.Code gives to Guid "out".
        /// The commented-out Python lines belong to the expected text, so the generator must emit
        /// them too.
        /// </summary>
        [Fact]
        public void CalculateAngle_ConstantPoints()
        {
            Assert.Equal(Lf(@"
lonP1 = float(120.0)
latP1 = float(30.0)
latP2 = float(31.0)
lonP2 = float(121.0)
#a = math.atan(111*1000*(math.cos(latP2*math.pi/180)*(lonP2-lonP1)))/(111*1000*(latP2-latP1))
#temp1 = 111*1000* math.cos( math.cos((latP2*math.pi/180))*(lonP2-lonP1))
temp1 = 111*1000* math.cos(latP2 * math.pi / 180) * (lonP2 - lonP1)
temp2 = 111*1000*(latP2-latP1)
a= math.atan2(temp1, temp2)
#a = float('%.4f' % a)
angle=a
"), Lf(Service("CalculateAngle").GetLogicCodeSnippet(Host.Code(("out", "angle")))));
        }

        /// <summary>
        /// Uses the same degree header as the angle test, and the final line binds d to "dist" from
        /// the variable table.
        /// </summary>
        [Fact]
        public void CalculatePlanarDistance_ConstantPoints()
        {
            Assert.Equal(Lf(@"
lonP1 = float(120.0)
latP1 = float(30.0)
latP2 = float(31.0)
lonP2 = float(121.0)
d = math.sqrt(math.pow((math.cos(latP2/180*math.pi)*111*1000*((lonP2-lonP1))),2)+math.pow((111*1000*(latP2-latP1)),2))
temp1 =(lonP2-lonP1) * 111 * 1000 * math.cos(latP2 / 180 * math.pi)
temp2 = 111*1000*(latP2-latP1)
d=math.sqrt(math.pow(temp1,2) + math.pow(temp2,2))
#d= float('%.4f' % d)
dist = d
"), Lf(Service("CalculatePlanarDistance").GetLogicCodeSnippet(Host.Code(("out", "dist")))));
        }

        /// <summary>
        /// Direction constants are written bare instead of inside float(), and the altitude
        /// difference is emitted as (300) - (100), i.e. Point2 minus Point1 with each side in
        /// parentheses, which evaluates to 200.
        /// </summary>
        [Fact]
        public void CalculateDirection_ConstantPoints()
        {
            Assert.Equal(Lf(@"
latFrom = 0.5
lonFrom = 2.1
latTo =0.51
lonTo = 2.11
tgtToAlt = (300) - (100)
PI = 3.14159265358979323846
EarthR = 6378245.0
EarthE = 298.246964
Xft = (EarthR*(1 - (1 / EarthE)*math.sin(latTo)*math.sin(latTo)) + tgtToAlt)*(math.cos(latFrom)*math.sin(latTo) - math.sin(latFrom)*math.cos(latTo)*math.cos(lonTo - lonFrom))
Zft = (EarthR*(1 - (1 / EarthE)*math.sin(latTo)*math.sin(latTo)) + tgtToAlt)*math.cos(latTo)*math.sin(lonTo - lonFrom)
if (Xft>0):
    Heading=math.atan(Zft/Xft)
if ((Xft<0) and (Zft>=0)):
    Heading=math.atan(Zft/Xft)+PI
if((Xft<0) and (Zft<0)):
    Heading=math.atan(Zft/Xft)-PI
if (((Xft==0) and (Zft>=0)) or ((Zft>=0) and (latFrom==latTo))):
    Heading=PI/2
if (((Xft==0) and (Zft<0)) or ((Zft<0) and (latFrom==latTo))):
    Heading=-PI/2
if((latFrom==latTo) and (lonFrom==lonTo)):
    Heading=0
heading = Heading
"), Lf(Service("CalculateDirection").GetLogicCodeSnippet(Host.Code(("out", "heading")))));
        }

        /// <summary>
        /// Each altitude is emitted in parentheses as altFrom and altTo. The expected script picks
        /// the chord length Dgz when it is under 200000 and the arc length Dgq otherwise.
        /// </summary>
        [Fact]
        public void CalculateDistance_ConstantPoints()
        {
            Assert.Equal(Lf(@"
latFrom = 0.5
lonFrom = 2.1
latTo =0.51
lonTo = 2.11
altFrom = (100)
altTo = (300)
EarthR = 6378245.0
EarthE = 298.246964
sinFai = math.sin(latFrom)
cosFai = math.cos(latFrom)
sinLamd = math.sin(lonFrom)
cosLamd = math.cos(lonFrom)
sinFait = math.sin(latTo)
cosFait = math.cos(latTo)
sinLamdt= math.sin(lonTo)
cosLamdt= math.cos(lonTo)

factorFrom = (1-sinFai*sinFai/EarthE)
factorTo  = (1-sinFait*sinFait/EarthE)
Xaq = (EarthR*factorFrom+altFrom)*sinFai
Yaq = (EarthR*factorFrom+altFrom)*cosFai*cosLamd
Zaq = (EarthR*factorFrom+altFrom)*cosFai*sinLamd
Xtq = (EarthR*factorTo+altTo)*sinFait
Ytq = (EarthR*factorTo+altTo)*cosFait*cosLamdt
Ztq = (EarthR*factorTo+altTo)*cosFait*sinLamdt
Lqx = Xtq-Xaq
Lqy = Ytq-Yaq
Lqz = Ztq-Zaq
Dgz = math.sqrt(Lqx*Lqx+Lqy*Lqy+Lqz*Lqz)
DD = sinFai*sinFait+cosFai*cosFait*math.cos(lonFrom-lonTo)
if(DD>1):
    DD=1
Dgq=(EarthR*factorFrom+altFrom)*math.acos(DD)
if(Dgz<200000):
    Dg=Dgz
else:
    Dg=Dgq
dist = Dg
"), Lf(Service("CalculateDistance").GetLogicCodeSnippet(Host.Code(("out", "dist")))));
        }

        /// <summary>
        /// 点由变量或表达式给出：照原样写入；高度中的表达式各自成组（h1+5 不得写成 h2 - h1+5）
        /// </summary>
        [Theory]
        [InlineData("CalculateAngle", "\nlonP1 = float(lon1)\nlatP1 = float(lat1)\nlatP2 = float(lat2)\nlonP2 = float(lon2 + 0.5)\n")]
        [InlineData("CalculatePlanarDistance", "\nlonP1 = float(lon1)\nlatP1 = float(lat1)\nlatP2 = float(lat2)\nlonP2 = float(lon2 + 0.5)\n")]
        [InlineData("CalculateDirection", "\nlatFrom = lat1\nlonFrom = lon1\nlatTo =lat2\nlonTo = lon2 + 0.5\ntgtToAlt = (h2) - (h1+5)\n")]
        [InlineData("CalculateDistance", "\nlatFrom = lat1\nlonFrom = lon1\nlatTo =lat2\nlonTo = lon2 + 0.5\naltFrom = (h1+5)\naltTo = (h2)\n")]
        public void VariablePoints_AreWrittenAsGroupedExpressions(string component, string head)
        {
            // Direction and distance get six values so their Alt keys exist, and the other two get
            // four. Point 1's altitude is h1+5 and point 2's longitude is lon2 + 0.5, so the
            // output shows whether compound expressions survive verbatim.
            var model = component is "CalculateDirection" or "CalculateDistance"
                ? Points("lon1", "lat1", "h1+5", "lon2 + 0.5", "lat2", "h2")
                : Points("lon1", "lat1", "lon2 + 0.5", "lat2");

            // Only the head of the snippet is checked, because the formula lines that follow are
            // the same as in the constant-point tests.
            Assert.StartsWith(head, Lf(Services[component](model).GetLogicCodeSnippet(Host.Code(("out", "r")))));
        }

        /// <summary>
        /// The block takes Guid and Name from the element, and its code is the logic snippet
        /// indented one level by the same CodeManagementService. The code begins with CRLF plus
        /// four spaces because every logic snippet opens with a newline.
        /// </summary>
        [Theory]
        [InlineData("CalculateAngle")]
        [InlineData("CalculateDirection")]
        [InlineData("CalculateDistance")]
        [InlineData("CalculatePlanarDistance")]
        public void Block_IsLogicIndentedOnce_NeedsMath_AndWithoutCodeManagerHasNoCode(string component)
        {
            var service = Service(component);
            var code = Host.Code(("out", "r"));

            var block = service.GetBlockResourceModel(code);
            Assert.Equal(("e1", "计算"), (block.Guid, block.Name));
            Assert.Equal(code.Indent(service.GetLogicCodeSnippet(code), 1), block.CodeSnippet);
            Assert.StartsWith("\r\n    ", block.CodeSnippet);
            // Single() throws unless there is exactly one dependent library, so this checks that
            // math is the only one. An empty import snippet means these components add no
            // definitions of their own.
            Assert.Equal("import math", service.DependentLibs.Single().GetImportCode());
            Assert.Equal("", service.GetImportCodeSnippet(code));
            // A null code manager still yields a block model, but its CodeSnippet is null.
            Assert.Null(service.GetBlockResourceModel(null).CodeSnippet);
        }

        /// <summary>
        /// 缺一项参数时提示“参数不全”且块中没有代码（航向角与距离也要求两点高度）；参数齐全时不提示
        /// </summary>
        [Theory]
        [InlineData("CalculateAngle", "OutpuVariableGuid")]
        [InlineData("CalculateDirection", "Point2AltExpression")]
        [InlineData("CalculateDistance", "Point1AltExpression")]
        [InlineData("CalculatePlanarDistance", "Point2LatExpression")]
        public void MissingParameter_IsReported(string component, string missing)
        {
            var listener = new Messages();
            Trace.Listeners.Add(listener);
            try
            {
                // The complete model must trace nothing first, so the later error can only come
                // from the removed key.
                Service(component).GetBlockResourceModel(Host.Code(("out", "r")));
                Assert.Empty(listener.Lines);

                var model = ConstantPoints(component);
                // Dropping a single key, such as Point1AltExpression for CalculateDistance or
                // OutpuVariableGuid for CalculateAngle, must be enough to null the code and trace
                // the error.
                model.Remove(missing);
                Assert.Null(Services[component](model).GetBlockResourceModel(Host.Code(("out", "r"))).CodeSnippet);
                Assert.Contains("[Error] 参数不全", listener.Lines);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void Module_RegistersTheFourCalculations()
        {
            // The assembly name selects this module's entries from ComponentHelper's shared lists.
            // A null FatherController means none of the four sits under a controller, and every
            // ClassName must resolve through Type.GetType to the expected class, in order.
            var components = Host.Register(new GeographicalCoordinatesComponentsModule(), "GeographicalCoordinatesAssembly");

            Assert.Equal(Services.Keys, components.Select(c => c.Name));
            Assert.All(components, c => Assert.Null(c.FatherController));
            Assert.Equal(new[] { typeof(CalculateAngle), typeof(CalculateDirection), typeof(CalculateDistance), typeof(CalculatePlanarDistance) },
                components.Select(c => Type.GetType(c.ClassName)));
        }

        /// <summary>
        /// Records each string written to the trace, through Write or WriteLine, as its own entry,
        /// so a test can look for an exact message such as "[Error] 参数不全".
        /// </summary>
        private class Messages : TraceListener
        {
            public List<string> Lines { get; } = new();

            public override void Write(string message) => Lines.Add(message);

            public override void WriteLine(string message) => Lines.Add(message);
        }
    }
}
