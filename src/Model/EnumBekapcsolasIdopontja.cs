/*
 * Two choices, 1 and 2, each with a Description text. No member has value 0.
 */
using System.ComponentModel;

namespace CymeLio.Model
{
    public enum EnumBekapcsolasIdopontja
    {
        [Description("napnyugta")]
        Napnyugta = 1,
        [Description("fix időpont")]
        Fix =2
    }
}
