// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.Enums：各部件用到的枚举，一义一名。
namespace SelviRa.Model.Enums
{
    /// <summary>
    /// 变量类型
    /// </summary>
    public enum VariableType
    {
        Int,
    }

    /// <summary>
    /// 变量来源
    /// </summary>
    public enum VariableSourceEnum
    {
        /// <summary>
        /// 组件内置的变量
        /// </summary>
        InnerVariable,
    }

    /// <summary>
    /// 组件所在的区域
    /// </summary>
    public enum ComponentRegion
    {
        Local,
        Global,
    }

    /// <summary>
    /// 库的类型
    /// </summary>
    public enum LibTypeEnum
    {
        /// <summary>
        /// 第三方模块（解释器环境中的 Python 模块）
        /// </summary>
        ThirdLib,
        /// <summary>
        /// 随组件包发布的 Python 模块
        /// </summary>
        AssemblyLib,
    }

    /// <summary>
    /// 导入方式
    /// </summary>
    public enum ImportTypeEnum
    {
        /// <summary>
        /// import 模块
        /// </summary>
        Import,
        /// <summary>
        /// import 模块 as 别名
        /// </summary>
        ImportAs,
    }

    /// <summary>
    /// 组件在设计图中的外观
    /// </summary>
    public enum ComponentViewStyle
    {
        Decoration,
    }
}
