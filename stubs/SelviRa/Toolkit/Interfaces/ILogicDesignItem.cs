// 替身：SelviRa 宿主 SDK 的 SelviRa.Toolkit.Interfaces.ILogicDesignItem：设计图中的一项。
namespace SelviRa.Toolkit.Interfaces
{
    public interface ILogicDesignItem
    {
        string Guid { get; }
    }
}
