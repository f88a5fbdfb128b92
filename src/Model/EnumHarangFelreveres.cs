using System.ComponentModel;

namespace CymeLio.Model
{
    /// <summary>
    /// Six mutually exclusive options numbered 1 to 6, each with a Description text for display. No
    /// member has value 0.
    /// </summary>
    public enum EnumHarangFelreveres
    {
        [Description("Nincs harang félreverés")]
        Nincs = 1,

        [Description("Egész kalapáccsal van harang félreverés")]
        Egesz = 2,

        [Description("Negyed kalapáccsal van harang félreverés")]
        Negyed = 3,

        [Description("Felváltva a két kalapáccsal van harang félreverés")]
        Felvaltva = 4,

        /// <summary>
        /// B61Master and B61Slave are the two roles of the same B61 option.
        /// </summary>
        [Description("B61 harang félreverés master")]
        B61Master = 5,

        [Description("B61 harang félreverés slave")]
        B61Slave = 6
    }
}
