namespace SelviRa.MessageHandlerComponents.ViewModels
{
    /// <summary>
    /// Holds the name forms of one variable; all three fields stay null until assigned.
    /// </summary>
    public class VariableGenCodeInfo
    {
        /// <summary>
        /// 名称部分
        /// </summary>
        public string BaseName;
        /// <summary>
        /// 完整定义
        /// </summary>
        public string FullName;
        /// <summary>
        /// py定义名称
        /// </summary>
        public string PyName;
    }
}
