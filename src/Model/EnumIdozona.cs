using System.ComponentModel;

namespace CymeLio.Model
{
    /// <summary>
    /// Each value equals the hour offset from UTC named in its Description: UTC is 0, UTC1 is 1,
    /// UTC2 is 2.
    /// </summary>
    public enum EnumIdozona
    {
        [Description("Greenwich Mean Time GMT, London, UTC")]
        UTC = 0,
        [Description("Közép-európai idő, Budapest, UTC+1")]
        UTC1 = 1,
        [Description("Kelet-európai idő, Bukarest, UTC+2")]
        UTC2 = 2
    }
}
