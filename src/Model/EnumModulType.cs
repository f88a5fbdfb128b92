/*
 * Module kinds numbered 1 to 6. No member has value 0, and none has a Description.
 */
namespace CymeLio.Model
{
    public enum EnumModulType
    {
        GpsAlkony = 1,
        Kongato = 2,
        KimenetiVez = 3,
        Gps = 4,
        Gongora = 5,
        Hg = 6
    }
}
