namespace SelviRa.UserOperationComponents.Utilitys
{
    /// <summary>
    /// 提示的运行方式，按整数导出（TipRunMode）
    /// </summary>
    public enum TipRunMode
    {
        /// <summary>
        /// 弹窗（GetPopupMsgFuncCode）
        /// </summary>
        弹窗 = 0,

        /// <summary>
        /// 提示（GetShowTipsFuncCode）
        /// </summary>
        提示 = 1,
    }
}
