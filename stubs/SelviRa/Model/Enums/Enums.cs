// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.Enums：各部件用到的枚举，一义一名。
namespace SelviRa.Model.Enums
{
    /// <summary>
    /// 变量类型
    /// </summary>
    public enum VariableType
    {
        /// <summary>
        /// 整数
        /// </summary>
        Int,
        /// <summary>
        /// 双精度浮点数
        /// </summary>
        Double,
        /// <summary>
        /// 单精度浮点数
        /// </summary>
        Float,
        /// <summary>
        /// 长整数
        /// </summary>
        Long,
        /// <summary>
        /// 大整数
        /// </summary>
        BigInt,
        /// <summary>
        /// 布尔值
        /// </summary>
        Bool,
        /// <summary>
        /// 字符串
        /// </summary>
        String,
        /// <summary>
        /// 空值
        /// </summary>
        None,
        /// <summary>
        /// 字节数组
        /// </summary>
        Bytes,
        /// <summary>
        /// 表格
        /// </summary>
        Table,
        /// <summary>
        /// 图片
        /// </summary>
        Image,
        /// <summary>
        /// 文件
        /// </summary>
        File,
        /// <summary>
        /// 日期时间
        /// </summary>
        DateTime,
        /// <summary>
        /// 字典
        /// </summary>
        Dictionary,
        /// <summary>
        /// 函数
        /// </summary>
        Function,
        /// <summary>
        /// 结构体实例（用户或组件定义的结构，带 ObjectDefineGuid）
        /// </summary>
        Object,
        /// <summary>
        /// 结构体定义
        /// </summary>
        StructureDefine,
        /// <summary>
        /// 列表（元素类型见 ArrayItemType）
        /// </summary>
        Array,
        /// <summary>
        /// 任意类型
        /// </summary>
        DynamicType,
    }

    /// <summary>
    /// 变量来源
    /// </summary>
    public enum VariableSourceEnum
    {
        /// <summary>
        /// 组件为自己建立的变量或结构（内部、输出、辅助变量及其结构成员）
        /// </summary>
        InnerVariable,
        /// <summary>
        /// 用户定义的变量或结构（变量组件的变量、结构体定义组件的结构）
        /// </summary>
        Definite,
    }

    /// <summary>
    /// 组件所在的区域
    /// </summary>
    public enum ComponentRegion
    {
        /// <summary>
        /// 全局
        /// </summary>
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
        /// 随组件包发布的 Python 模块（给出程序集名与别名）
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
    /// 变量的输入方式
    /// </summary>
    public enum VarInputMode
    {
        /// <summary>
        /// 手动输入（默认）
        /// </summary>
        Manual,
    }

    /// <summary>
    /// 刷新通知的类型
    /// </summary>
    public enum RefreshTypes
    {
        /// <summary>
        /// 默认刷新（设计项改变时通知其他项）
        /// </summary>
        Default,
        /// <summary>
        /// 内部变量改变
        /// </summary>
        Internal_Variable,
    }

    /// <summary>
    /// 组件的触发方式
    /// </summary>
    public enum TriggerTypeEnum
    {
        /// <summary>
        /// 报文接收组件的触发方式
        /// </summary>
        OnlySend,
    }

    /// <summary>
    /// 界面发给运行中 Python 程序的调试消息代码
    /// </summary>
    public enum WpfToPythonCode
    {
        /// <summary>
        /// 自定义消息（按钮调用组件）
        /// </summary>
        CustomMsg,
        /// <summary>
        /// 从变量拖选的条目
        /// </summary>
        DragFormVariable,
        /// <summary>
        /// 同步数据
        /// </summary>
        SyncData,
    }

    /// <summary>
    /// 设计项的组件类型（与 ILogicDesignItem.Type 比较）
    /// </summary>
    public enum ComponentType
    {
        /// <summary>
        /// 变量
        /// </summary>
        Variable,
        /// <summary>
        /// 结构体定义
        /// </summary>
        StructureDefinition,
        /// <summary>
        /// 函数
        /// </summary>
        Function,
        /// <summary>
        /// 取函数自身的项
        /// </summary>
        Get_Self,
    }

    /// <summary>
    /// 画布类型
    /// </summary>
    public enum CanvasTypeEnum
    {
        /// <summary>
        /// 环境（界面）画布
        /// </summary>
        Environment,
    }

    /// <summary>
    /// 列表变量的元素类型
    /// </summary>
    public enum ArrayItemType
    {
        /// <summary>
        /// 普通值
        /// </summary>
        Value,
        /// <summary>
        /// 结构体实例
        /// </summary>
        Object,
    }

    /// <summary>
    /// Vector 硬件型号（Vector XL 驱动的硬件类型码）
    /// </summary>
    public enum VectorHardwareType
    {
        None = 0,
        Virtual = 1,
        CANcaseXL = 21,
        VN1610 = 55,
        VN1630 = 57,
        VN1640 = 59,
    }

    /// <summary>
    /// 同型号 Vector 设备中的序号
    /// </summary>
    public enum HwIndex
    {
        Index0 = 0,
        Index1 = 1,
        Index2 = 2,
        Index3 = 3,
    }
}
