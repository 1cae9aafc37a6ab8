namespace SelviRa.UserOperationComponents
{
    /// <summary>
    /// 用户输入的一个变量：随 UserInputModel 导出，由 InputVariableInfoViewModel 包装编辑
    /// </summary>
    public class InputVariableInfo
    {
        /// <summary>
        /// 序号，从 1 开始
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 变量 Guid
        /// </summary>
        public string VariableGuid { get; set; }

        /// <summary>
        /// 变量名
        /// </summary>
        public string VariableName { get; set; }

        /// <summary>
        /// 变量类型（VariableType 的整数值）
        /// </summary>
        public int VariableType { get; set; }

        /// <summary>
        /// 输入提示
        /// </summary>
        public string InputTip { get; set; }

        /// <summary>
        /// 输入无效时的提示
        /// </summary>
        public string InvalidInputTip { get; set; }

        /// <summary>
        /// 输入值
        /// </summary>
        public object InputValue { get; set; }
    }
}
