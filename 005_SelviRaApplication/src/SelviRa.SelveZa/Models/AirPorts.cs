/*
 * Names three airports with values 1 to 3, so 0 names none.
 */
namespace SelviRa.SelveZa.Models
{
    public enum AirPorts
    { 
            首都机场=1,
            浦东机场=2,
            桃仙机场=3
    }
}
