// 替身：Prism 的 Prism.Regions（IRegionManager）；各部件只向容器取出它，不调用其成员。
namespace Prism.Regions
{
    public interface IRegionManager
    {
    }

    /// <summary>
    /// Empty, unlike Prism's RegionManager, which holds a Regions collection.
    /// </summary>
    public class RegionManager : IRegionManager
    {
    }
}
