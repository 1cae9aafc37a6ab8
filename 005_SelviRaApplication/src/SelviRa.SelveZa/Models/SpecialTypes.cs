/*
 * Holds three special point kinds valued 0 to 2, so the default is the first.
 */
namespace SelviRa.SelveZa.Models
{
    /// <summary>
    /// 特殊点类型
    /// </summary>
    public enum SpecialTypes
    {
        就位点 = 0,
        集合点 = 1,
        攻击点 = 2
    }
}
