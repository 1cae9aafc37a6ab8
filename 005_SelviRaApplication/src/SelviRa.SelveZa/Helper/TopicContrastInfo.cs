namespace SelviRa.SelveZa.Helper
{
    /// <summary>
    /// All fields start as null; SameIdx keeps the frame number as a string.
    /// </summary>
    public class TopicData
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string DataType = null;
        /// <summary>
        /// 信号量名称
        /// </summary>
        public string SingnalName = null;
        /// <summary>
        /// 话题名称
        /// </summary>
        public string TopicName = null;
        /// <summary>
        /// 信号量的数据结构名称
        /// </summary>
        public string SingnalInStruct = null;
        /// <summary>
        /// 模块总线中每个话题的Guid
        /// </summary>
        public string TopicGuid = null;
        /// <summary>
        /// 帧号
        /// </summary>
        public string SameIdx = null;
    }
    /// <summary>
    /// Unlike TopicData, these fields start empty rather than null.
    /// </summary>
    public class TopicContrastInfo
    {
        /// <summary>
        /// DDSTopic话题名称
        /// </summary>
        public string DDSTopicName = "";
        /// <summary>
        /// 信号量内存的varGuid
        /// </summary>
        public string MessageNumber = "";
    }

    /// <summary>
    /// The byte bounds and CircleCount default to zero; MessageNumber starts empty.
    /// </summary>
    public class TopicCopyInfo
    {
        /// <summary>
        /// 起始字节
        /// </summary>
        public int StartByte;
        /// <summary>
        /// 结束字节
        /// </summary>
        public int EndByte;
        /// <summary>
        /// 复制次数
        /// </summary>
        public int CircleCount;
        /// <summary>
        /// 内存复制源数据
        /// </summary>
        public string MessageNumber = "";
    }
}
