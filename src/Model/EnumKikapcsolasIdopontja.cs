using System.ComponentModel;

namespace CymeLio.Model
{
    /// <summary>
    /// Two choices, 1 and 2, each with a Description text. No member has value 0.
    /// </summary>
    public enum EnumKikapcsolasIdopontja
    {
        [Description("napkelte")]
        Napkelte = 1,
        [Description("fix időpont")]
        Fix = 2
    }
}
