using System.ComponentModel;

namespace CymeLio.Model
{
    /// <summary>
    /// Three members with values 1, 2 and 4, powers of two, though the type is not marked [Flags].
    /// </summary>
    public enum EnumCountrySide 
    {
        [Description("Kelet")]
        Kelet= 1,

        [Description("Közép")]
        Kozep = 2,

        [Description("Nyugat")]
        Nyugat=4
    }
}
