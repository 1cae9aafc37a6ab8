// 替身：SelviRa 宿主 SDK 的 SelviRa.Model.InnerModel.SynchronousModel：设计器向组件同步的一项数据。
namespace SelviRa.Model.InnerModel
{
    public class SynchronousModel
    {
        public string Key { get; set; }

        public object Value { get; set; }
    }
}
