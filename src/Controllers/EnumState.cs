/*
 * Connection, read-back, download and trial-run states, each with a Description text for display.
 * Values run from 0x01 to 0x12, so a default EnumState of 0 matches no named member.
 */
using System.ComponentModel;

namespace CymeLio.Controllers
{
    public enum EnumState
    {
        [Description("Csatlakozva")]
        Connected = 0x01,
        [Description("Nincs kapcsolat")]
        Disconnected = 0x02,
        [Description("Kapcsolodas")]
        Connecting = 0x03,

        [Description("Visszolvasás")]
        Read = 0x04,
        [Description("Visszolvasás sikertelen")]
        ReadError = 0x05,

        [Description("Letöltés")]
        Write = 0x06,
        [Description("Letöltés sikertelen")]
        WriteError = 0x07,


        /// <summary>
        /// 0x08 is not assigned, so this value follows WriteError with a gap, and casting 8 to
        /// EnumState gives an unnamed value.
        /// </summary>
        [Description("Próbaüzem adat erkezett")]
        TrialDataReceived = 0x9,

      
        /// <summary>
        /// From here the values run without gaps up to TrialOk at 0x12.
        /// </summary>
        [Description("Húzás be")]
        On = 0x0a,
        [Description("Húzás ki")]
        Off = 0x0b,

        [Description("Lengetés figyelés be")]
        ObserveOn = 0x0c,
        [Description("Lengetés figyelés ki")]
        ObserveOff = 0x0d,

        [Description("Frekvencia mérés figyelés")]
        Measure = 0x0e,


        [Description("Próbaüzem")]
        Trial = 0x0f,
        [Description("Próbaüzem - jó lengés")]
        TrialGood = 0x10,
        [Description("Próbaüzem - hibás lengés")]
        TrialWrong = 0x11,

        [Description("Próbaüzem - elfogadható lengés")]
        TrialOk=0x12
    }
}
