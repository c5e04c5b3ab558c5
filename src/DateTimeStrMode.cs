/*
 * Selects how a date is written as text; the int values run 0 to 4.
 */
namespace EvveNix
{
    public enum DateTimeStrMode : int
    {
        wtypeChinese = 0,// = 2015年12月20日
        wtypeChineseLong = 1,// = 2015年 12 月20日 
        wtypeDotCompart = 2,// = 2015.12.20
        wtypeSubCompart = 3,// = 2015-12-20
        wtypeSemCompart = 4 // = 2015;12;20
    }
}
