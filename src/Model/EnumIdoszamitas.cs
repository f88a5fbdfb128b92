using System.ComponentModel;

namespace CymeLio.Model
{
    /// <summary>
    /// Three choices with values 1, 2 and 4, each with a display Description. No member has value
    /// 0.
    /// </summary>
    public enum EnumIdoszamitas
    {
        [Description("Téli és nyári váltakozva")]
        TeliNyari = 1,

        [Description("Csak téli")]
        CsakTeli = 2,

        [Description("Csak nyári")]
        CsakNyari = 4
    }
}
