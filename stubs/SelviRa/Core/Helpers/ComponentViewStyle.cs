// 替身：SelviRa 宿主 SDK 的 SelviRa.Core.Helpers.ComponentViewStyle：组件在设计图中的外观（各部件所用的样式）。
namespace SelviRa.Core.Helpers
{
    public enum ComponentViewStyle
    {
        Default,
        Normal,
        Border,
        Planar,
        Style4,
        Base,
        General,
        Behavior,
        Circle,
        CircleStyle,
        Content,
        Control,
        Cuff,
        Decoration,
        DesktopValueAndDesc,
        ExecComponent,
        ImageAndText,
        Mini,
        OnlyIcon,
        Right_Left,
        Screen,
        SettingStyle,
        SingleLine,
        SquareSmallStyle,
        VerySmall,
        BackgroundWithContent,
        展示列表,
        纯代码,
    }
}
