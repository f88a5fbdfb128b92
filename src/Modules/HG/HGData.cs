/*
 * Holds the bell drive settings as change-notifying properties and converts them both ways: to and
 * from the device's 25-char frame, and to and from XML for saving. UpdateFromDataString and
 * CreateDataString use the same fixed positions, so a frame that is read and then written back
 * comes out identical as long as each setting fits its slot. Every setter raises PropertyChanged
 * only when the value actually changes. A frame load assigns the fields one after another, so
 * listeners see each change as it lands. SetMeasure and SetCommunication update single readings
 * outside the full frame. Version and the three trial bytes never enter the frame.
 */
using System.ComponentModel;
using CymeLio.Helpers;
using CymeLio.Model;

namespace CymeLio.Modules.HG
{
    /// <summary>
    /// Settings of the bell drive. The device frame holds one char per byte: the 18 settings in
    /// the order of the HG view's lists, MeresiFeszMax, then the three counters as two bytes each,
    /// high byte first; 25 chars in all.
    /// </summary>
    public class HGData : INotifyPropertyChanged, IData
    {
        /// <summary>
        /// Goes through the Version property, so PropertyChanged fires only if the text differs
        /// from the stored one.
        /// </summary>
        public void setVersion(string version)
        {
            Version = version;
        }

        public void RaiseChangesFromDispatcherThread()
        {
        }

        /// <summary>
        /// Not part of the device frame: it is set only through setVersion or the property, and
        /// CreateDataString never writes it. Serialize does keep it, since it is a public
        /// read/write property.
        /// </summary>
        private string version;
        public string Version
        {
            get { return version; }
            // Every property below follows this pattern: compare, store, then notify by name.
            // Assigning an equal value stays silent, so reloading an unchanged frame raises no
            // events.
            set { if (version != value) { version = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Version")); } }
        }

        /// <summary>
        /// Declared int but carried in one frame byte. UpdateFromDataString fills it with 0–255,
        /// and CreateDataString sends only its low eight bits.
        /// </summary>
        private int inditohuzasSzam;
        public int InditohuzasSzam
        {
            get { return inditohuzasSzam; }
            set { if (inditohuzasSzam != value) { inditohuzasSzam = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("InditohuzasSzam")); } }
        }

        private byte inditohuzasKezdet;
        public byte InditohuzasKezdet
        {
            get { return inditohuzasKezdet; }
            set { if (inditohuzasKezdet != value) { inditohuzasKezdet = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("InditohuzasKezdet")); } }
        }

        private byte inditohuzasVeg;
        public byte InditohuzasVeg
        {
            get { return inditohuzasVeg; }
            set { if (inditohuzasVeg != value) { inditohuzasVeg = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("InditohuzasVeg")); } }
        }

        private byte gyorsitohuzasSzam;
        public byte GyorsitohuzasSzam
        {
            get { return gyorsitohuzasSzam; }
            set { if (gyorsitohuzasSzam != value) { gyorsitohuzasSzam = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("GyorsitohuzasSzam")); } }
        }

        private byte gyorsitohuzasKezdet;
        public byte GyorsitohuzasKezdet
        {
            get { return gyorsitohuzasKezdet; }
            set { if (gyorsitohuzasKezdet != value) { gyorsitohuzasKezdet = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("GyorsitohuzasKezdet")); } }
        }

        private byte gyorsitohuzasVeg;
        public byte GyorsitohuzasVeg
        {
            get { return gyorsitohuzasVeg; }
            set { if (gyorsitohuzasVeg != value) { gyorsitohuzasVeg = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("GyorsitohuzasVeg")); } }
        }

        private byte uzemihuzasKezdet;
        public byte UzemihuzasKezdet
        {
            get { return uzemihuzasKezdet; }
            set { if (uzemihuzasKezdet != value) { uzemihuzasKezdet = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UzemihuzasKezdet")); } }
        }

        private byte uzemihuzasVeg;
        public byte UzemihuzasVeg
        {
            get { return uzemihuzasVeg; }
            set { if (uzemihuzasVeg != value) { uzemihuzasVeg = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UzemihuzasVeg")); } }
        }

        /// <summary>
        /// Filled from frame position 8 by a plain cast, so any byte value is accepted, even one
        /// for which ModeEnum names no member.
        /// </summary>
        private ModeEnum uzemmod;
        public ModeEnum Uzemmod
        {
            get { return uzemmod; }
            set { if (uzemmod != value) { uzemmod = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Uzemmod")); } }
        }

        private byte meresiErzekenyseg;
        public byte MeresiErzekenyseg
        {
            get { return meresiErzekenyseg; }
            set { if (meresiErzekenyseg != value) { meresiErzekenyseg = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("MeresiErzekenyseg")); } }
        }

        private byte lengetesiErzekenyseg;
        public byte LengetesiErzekenyseg
        {
            get { return lengetesiErzekenyseg; }
            set { if (lengetesiErzekenyseg != value) { lengetesiErzekenyseg = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("LengetesiErzekenyseg")); } }
        }

        private byte uzemiZavarelnyomas;
        public byte UzemiZavarelnyomas
        {
            get { return uzemiZavarelnyomas; }
            set { if (uzemiZavarelnyomas != value) { uzemiZavarelnyomas = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UzemiZavarelnyomas")); } }
        }

        /// <summary>
        /// Set both by a full frame load at position 12 and by SetMeasure; whichever arrives last
        /// wins.
        /// </summary>
        private byte lengesiFrekvencia;
        public byte LengesiFrekvencia
        {
            get { return lengesiFrekvencia; }
            set { if (lengesiFrekvencia != value) { lengesiFrekvencia = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("LengesiFrekvencia")); } }
        }

        private byte kulcs;
        public byte Kulcs
        {
            get { return kulcs; }
            set { if (kulcs != value) { kulcs = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Kulcs")); } }
        }

        private byte fekezeshuzasSzam;
        public byte FekezeshuzasSzam
        {
            get { return fekezeshuzasSzam; }
            set { if (fekezeshuzasSzam != value) { fekezeshuzasSzam = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FekezeshuzasSzam")); } }
        }

        private byte fekezeshuzasHossz;
        public byte FekezeshuzasHossz
        {
            get { return fekezeshuzasHossz; }
            set { if (fekezeshuzasHossz != value) { fekezeshuzasHossz = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FekezeshuzasHossz")); } }
        }

        private byte fekezesErzekenyseg;
        public byte FekezesErzekenyseg
        {
            get { return fekezesErzekenyseg; }
            set { if (fekezesErzekenyseg != value) { fekezesErzekenyseg = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FekezesErzekenyseg")); } }
        }

        private byte fekezesEltolas;
        public byte FekezesEltolas
        {
            get { return fekezesEltolas; }
            set { if (fekezesEltolas != value) { fekezesEltolas = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FekezesEltolas")); } }
        }

        /// <summary>
        /// Like LengesiFrekvencia, this is written by both a frame load (position 18) and
        /// SetMeasure, so the later call decides the value.
        /// </summary>
        private byte meresiFeszMax;
        public byte MeresiFeszMax
        {
            get { return meresiFeszMax; }
            set { if (meresiFeszMax != value) { meresiFeszMax = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("MeresiFeszMax")); } }
        }

        /// <summary>
        /// The three counters are ints built from two frame bytes each, high byte first, so their
        /// range is 0–65535.
        /// </summary>
        private int hibaszamlalo;
        public int Hibaszamlalo
        {
            get { return hibaszamlalo; }
            set { if (hibaszamlalo != value) { hibaszamlalo = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Hibaszamlalo")); } }
        }

        private int harangozasokSzama;
        public int HarangozasokSzama
        {
            get { return harangozasokSzama; }
            set { if (harangozasokSzama != value) { harangozasokSzama = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("HarangozasokSzama")); } }
        }

        private int leallasokSzama;
        public int LeallasokSzama
        {
            get { return leallasokSzama; }
            set { if (leallasokSzama != value) { leallasokSzama = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("LeallasokSzama")); } }
        }

        /// <summary>
        /// The three trial bytes are filled only by SetCommunication; neither frame method reads or
        /// writes them.
        /// </summary>
        private byte probauzemAdat1;
        public byte ProbauzemAdat1
        {
            get { return probauzemAdat1; }
            set { if (probauzemAdat1 != value) { probauzemAdat1 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ProbauzemAdat1")); } }
        }

        private byte probauzemAdat2;
        public byte ProbauzemAdat2
        {
            get { return probauzemAdat2; }
            set { if (probauzemAdat2 != value) { probauzemAdat2 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ProbauzemAdat2")); } }
        }

        private byte probauzemAdat3;
        public byte ProbauzemAdat3
        {
            get { return probauzemAdat3; }
            set { if (probauzemAdat3 != value) { probauzemAdat3 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ProbauzemAdat3")); } }
        }

        /// <summary>
        /// The measure reply: swing frequency, then the measured voltage maximum.
        /// </summary>
        public void SetMeasure(string s)
        {
            // s needs at least two chars; a shorter string throws IndexOutOfRangeException. Each
            // char is cast to byte, keeping its low eight bits: the chars 0xC8 and 0x8C give 200
            // and 140.
            LengesiFrekvencia = (byte)s[0];
            MeresiFeszMax = (byte)s[1];
        }

        /// <summary>
        /// Stores one trial reading as it arrived.
        /// </summary>
        public void SetCommunication(byte adat1, byte adat2, byte adat3)
        {
            // Each assignment notifies separately, so a listener may see adat1 stored before adat2
            // and adat3.
            ProbauzemAdat1 = adat1;
            ProbauzemAdat2 = adat2;
            ProbauzemAdat3 = adat3;
        }

        public bool UpdateFromDataString(string s)
        {
            // This check guards the fixed indexes below. Strings longer than 25 chars pass, and
            // their extra chars are ignored; a null string throws NullReferenceException here.
            if (s.Length < 25) throw new CymeLioException("Hibás adat");
            // Each (byte) cast keeps only the low eight bits of the char, so a char above 255 does
            // not fail but is read modulo 256.
            InditohuzasSzam = (byte)s[0];
            InditohuzasKezdet = (byte)s[1];
            InditohuzasVeg = (byte)s[2];
            GyorsitohuzasSzam = (byte)s[3];
            GyorsitohuzasKezdet = (byte)s[4];
            GyorsitohuzasVeg = (byte)s[5];
            UzemihuzasKezdet = (byte)s[6];
            UzemihuzasVeg = (byte)s[7];
            Uzemmod = (ModeEnum)(byte)s[8];
            MeresiErzekenyseg = (byte)s[9];
            LengetesiErzekenyseg = (byte)s[10];
            UzemiZavarelnyomas = (byte)s[11];
            LengesiFrekvencia = (byte)s[12];
            Kulcs = (byte)s[13];
            FekezeshuzasSzam = (byte)s[14];
            FekezeshuzasHossz = (byte)s[15];
            FekezesErzekenyseg = (byte)s[16];
            FekezesEltolas = (byte)s[17];
            MeresiFeszMax = (byte)s[18];
            // High byte first: the chars 1 and 44 give 1 * 256 + 44 = 300.
            Hibaszamlalo = (byte)s[19] * 0x100 + (byte)s[20];
            HarangozasokSzama = (byte)s[21] * 0x100 + (byte)s[22];
            LeallasokSzama = (byte)s[23] * 0x100 + (byte)s[24];
            // Returns true on every completed load; a failure shows only as the exception above.
            return true;
        }

        public string CreateDataString()
        {
            // Positions must match UpdateFromDataString one for one. Each counter is split with >>
            // 8 for the high byte and a plain cast for the low byte, so 300 becomes 1 and 44. Bits
            // above the sixteenth are dropped, so the counters round-trip only within 0–65535.
            byte[] data = { (byte)InditohuzasSzam, InditohuzasKezdet, InditohuzasVeg,
                GyorsitohuzasSzam, GyorsitohuzasKezdet, GyorsitohuzasVeg, UzemihuzasKezdet, UzemihuzasVeg,
                (byte)Uzemmod, MeresiErzekenyseg, LengetesiErzekenyseg, UzemiZavarelnyomas, LengesiFrekvencia,
                Kulcs, FekezeshuzasSzam, FekezeshuzasHossz, FekezesErzekenyseg, FekezesEltolas, MeresiFeszMax,
                (byte)(Hibaszamlalo >> 8), (byte)Hibaszamlalo, (byte)(HarangozasokSzama >> 8), (byte)HarangozasokSzama,
                (byte)(LeallasokSzama >> 8), (byte)LeallasokSzama };
            // Each byte becomes one char of value 0–255, the same one-char-per-byte form that
            // UpdateFromDataString reads back.
            string res = "";
            foreach (byte b in data)
                res += (char)b;
            return res;
        }

        public string Serialize()
        {
            // XmlSerializer writes the public read/write properties, so Version and the trial
            // bytes are saved here, unlike in the device frame.
            return EntityHelper.SerializeXml(this);
        }

        public static HGData DeSerialize(string s)
        {
            // The setters run as the new object is filled, but no handler is attached yet, so the
            // notifications reach nobody.
            return EntityHelper.DeserializeEntityXml<HGData>(s);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
