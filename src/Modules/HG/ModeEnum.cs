/*
 * Operating modes for the HG module. The Description texts are numbered 1 to 10 in declaration
 * order, but the enum values are not contiguous (0, 1, 61, 83, 99, 129, 209, 211, 220, 221). Code
 * that stores or sends a mode must use the enum value, not the position in a list.
 */
using System.ComponentModel;

namespace CymeLio.Modules.HG
{
    public enum ModeEnum
    {
        [Description("1.HG3/4/7/10 DC tekercs, belső feszültség érzékelés")] 
        DCTekercsBelsőFeszültség = 0,
       
        
        [Description("2.HG3-4 DC tekercs, külső stabil érzékelő")] 
        DCTekercsKülsőFeszültség = 1,
      
        
        /// <summary>
        /// The values jump here: the third entry in display order has value 61, not 2, so
        /// converting an index to ModeEnum gives an unnamed value.
        /// </summary>
        [Description("3.HG5-lin AC motor, külső stabil érzékelő")] 
        ACMotorSzenzor = 61,
      
        
        [Description("4.HG5-lin AC motor, külső csúszó optó érzékelő")] 
        ACMotorCsúszóOpto = 83,

        [Description("5.HG5-lin AC lin. motor, külső csúszó optó érzékelő")]
        ACLineárisMotorCsúszóOpto = 99,

        [Description("6.HG-12V DC tekercs stabil érzékelő")]
        DCTekercsSzenzor = 129,

        [Description("7.HG-12V DC tekercs, külső stabil érzékelő")] 
        DCMotorSzenzor = 209,

        [Description("8.HG-12V DC motor csúszó optó érzékelő")] 
        DCMotorCsúszóOptom = 211,

        /// <summary>
        /// 220 and 221 are adjacent values even though the modes before them are spaced widely
        /// apart.
        /// </summary>
        [Description("9.HG8-AC Aszinkron motor")] 
        Aszinkron = 220,

        [Description("10.HG9-AC Lineáris motor")] 
        Linearis = 221,
    }
}
