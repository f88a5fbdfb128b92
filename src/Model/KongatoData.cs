/*
 * Holds the settings of one device as bindable properties and converts them to and from the
 * fixed-layout character strings exchanged with it. Each setter stores a new value only when it
 * differs, then raises PropertyChanged for that property and for every computed property that
 * reads it, so flags and Visibility values derived from it refresh together. UpdateFromDataString
 * unpacks a received string field by field, splitting its flag bytes into bits through
 * DeviceHelper. CreateDataString packs the current values back in a fixed order, followed by a
 * sum. SetDateTime fills the device time that TimeFormatted displays, and Serialize and
 * DeSerialize hand the object to EntityHelper for XML.
 */
using System;
using System.ComponentModel;
using System.Windows;
using CymeLio.Helpers;

namespace CymeLio.Model
{
    public class KongatoData : INotifyPropertyChanged, IData
    {
        #region new interface
        /// <summary>
        /// Goes through the Version property, so listeners are notified only when the text actually
        /// differs.
        /// </summary>
        public void setVersion(string version)
        {
            Version = version;
        }

        /// <summary>
        /// Left empty: this class raises PropertyChanged directly from its setters, on whichever
        /// thread performs the assignment.
        /// </summary>
        public void RaiseChangesFromDispatcherThread()
        {
        }
        #endregion
        #region Alapállapot
        private string version;
        private byte ejszakaElsoOraja;
        private byte nappalElsoOraja;
        /// <summary>
        /// Except for harangUtolengesiIdo, the int fields below travel in the data string as
        /// value/50, one character each, so any remainder below 50 is lost on sending.
        /// </summary>
        private int eltolasiIdo;
        private int kalapacsMeghuzasiIdo;
        private int duplazasiIdoKoz;
        private int negyedKongatasiSzunet;
        private int egeszKongatasiSzunet;
        private int harangUtolengesiIdo;

        public string Version
        {
            get { return version; }
            set { if (version != value) { version = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Version"));} }
        }

        public byte EjszakaElsoOraja { 
            get { return ejszakaElsoOraja; } 
            set { if (ejszakaElsoOraja != value) { ejszakaElsoOraja = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("EjszakaElsoOraja")); } } }

        /// <summary>
        /// Visible for any time zone other than UTC1, which is the default set in the field below.
        /// The Idozona setter raises this name as well.
        /// </summary>
        public Visibility NemMagyarIdozonaVisibility
        {
            get { return Idozona != EnumIdozona.UTC1 ? Visibility.Visible : Visibility.Collapsed; }
        }

        private EnumIdozona idozona = EnumIdozona.UTC1;
        public EnumIdozona Idozona
        {
            get { return idozona; }
            set
            {
                if (idozona != value)
                {
                    idozona = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Idozona"));
                        PropertyChanged(this, new PropertyChangedEventArgs("NemMagyarIdozonaVisibility"));
                    }
                }
            }
        }

        /// <summary>
        /// Initialised here rather than in the constructor. It is sent as HarangFelreverKI/50, so
        /// 2500 goes out as a character with code 50.
        /// </summary>
        private int harangFelreverKI = 2500;
        public int HarangFelreverKI
        {
            get { return harangFelreverKI; }
            set { if (harangFelreverKI != value) { harangFelreverKI = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("HarangFelreverKI")); } }
        }
        

        /// <summary>
        /// HarangFelreveresNincs and HarangFelreveresVan are always opposite. Both are read from
        /// the stored mode, and the HarangFelreveres setter raises both names.
        /// </summary>
        public bool HarangFelreveresNincs
        {
            get { return harangFelreveres == EnumHarangFelreveres.Nincs; }
        }

        public bool HarangFelreveresVan
        {
            get { return harangFelreveres != EnumHarangFelreveres.Nincs; }
        }

        private EnumHarangFelreveres harangFelreveres = EnumHarangFelreveres.Nincs;
        public EnumHarangFelreveres HarangFelreveres
        {
            get { return harangFelreveres; }
            set { 
                if (harangFelreveres != value) { harangFelreveres = value; if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("HarangFelreveres"));
                    PropertyChanged(this, new PropertyChangedEventArgs("HarangFelreveresNincs"));
                    PropertyChanged(this, new PropertyChangedEventArgs("HarangFelreveresVan"));
                } };}
        }
        

        public byte NappalElsoOraja { 
            get { return nappalElsoOraja; } 
            set { if (nappalElsoOraja != value) { nappalElsoOraja = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("NappalElsoOraja")); } } }

        public int EltolasiIdo
        {
            get { return eltolasiIdo; }
            set { if (eltolasiIdo != value) { eltolasiIdo = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("EltolasiIdo")); PropertyChanged(this, new PropertyChangedEventArgs("KesleltetesiIdokozWarningVisibility")); } } }
        }

        /// <summary>
        /// Visible as soon as EltolasiIdo is positive. The EltolasiIdo setter raises this name, so
        /// the warning follows both edits and received data.
        /// </summary>
        public Visibility KesleltetesiIdokozWarningVisibility
        {
            get { return eltolasiIdo > 0 ? Visibility.Visible : Visibility.Collapsed; }
        }

        public int KalapacsMeghuzasiIdo
        {
            get { return kalapacsMeghuzasiIdo; }
            set { if (kalapacsMeghuzasiIdo != value) { kalapacsMeghuzasiIdo = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("KalapacsMeghuzasiIdo")); } }
        }

        /// <summary>
        /// Follows the same rule for DuplazasiIdoKoz: shown only while it is above zero, and
        /// refreshed from the DuplazasiIdoKoz setter.
        /// </summary>
        public Visibility DuplazasiIdokozWarningVisibility
        {
            get { return duplazasiIdoKoz > 0 ? Visibility.Visible : Visibility.Collapsed; }
        }

        public int DuplazasiIdoKoz
        {
            get { return duplazasiIdoKoz; }
            set { if (duplazasiIdoKoz != value) { duplazasiIdoKoz = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("DuplazasiIdoKoz")); PropertyChanged(this, new PropertyChangedEventArgs("DuplazasiIdokozWarningVisibility")); } } }
        }

        public int NegyedKongatasiSzunet
        {
            get { return negyedKongatasiSzunet; }
            set { if (negyedKongatasiSzunet != value) { negyedKongatasiSzunet = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("NegyedKongatasiSzunet")); } }
        }

        public int EgeszKongatasiSzunet
        {
            get { return egeszKongatasiSzunet; }
            set { if (egeszKongatasiSzunet != value) { egeszKongatasiSzunet = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("EgeszKongatasiSzunet")); } }
        }

        public int HarangUtolengesiIdo
        {
            get { return harangUtolengesiIdo; }
            set { if (harangUtolengesiIdo != value) { harangUtolengesiIdo = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("HarangUtolengesiIdo")); } }
        }

        private bool modSzoftveres;
        /// <summary>
        /// Setting this also refreshes ModJumperes, which is its negation, and
        /// ModJumperesVisibility, which is Visible while this flag is true.
        /// </summary>
        public bool ModSzoftveres
        {
            get { return modSzoftveres; }
            set
            {
                if (modSzoftveres != value)
                {
                    modSzoftveres = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("ModSzoftveres"));
                        PropertyChanged(this, new PropertyChangedEventArgs("ModJumperes"));
                        PropertyChanged(this, new PropertyChangedEventArgs("ModJumperesVisibility"));
                    }
                }
            }
        }

        public Visibility ModJumperesVisibility
        {
            get { return modSzoftveres ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool ModJumperes
        {
            get { return !modSzoftveres; }
        }

        private bool modM10;
        /// <summary>
        /// ModM10 drives three derived values. ModOnallo and IdoszamitasEnabled are its negation,
        /// and EjszakaBeallitasEnabled also needs EjszakaiTiltas, so this setter raises all three
        /// names.
        /// </summary>
        public bool ModM10
        {
            get { return modM10; }
            set { if (modM10 != value) { modM10 = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("ModM10")); PropertyChanged(this, new PropertyChangedEventArgs("ModOnallo")); PropertyChanged(this, new PropertyChangedEventArgs("IdoszamitasEnabled")); PropertyChanged(this, new PropertyChangedEventArgs("EjszakaBeallitasEnabled")); } } }
        }

        public bool ModOnallo
        {
            get { return !ModM10; }
        }

        private bool negyedUtesEltolas;
        /// <summary>
        /// Both shift flags feed KongatasEltolasEngedelyezve, so each of their setters raises that
        /// name as well.
        /// </summary>
        public bool NegyedUtesEltolas
        {
            get { return negyedUtesEltolas; }
            set { if (negyedUtesEltolas != value) { negyedUtesEltolas = value; 
              if (PropertyChanged != null) 
              {
                  PropertyChanged(this, new PropertyChangedEventArgs("NegyedUtesEltolas"));
                  PropertyChanged(this, new PropertyChangedEventArgs("KongatasEltolasEngedelyezve"));
              }
            } }
        }

        private bool egeszUtesEltolas;
        public bool EgeszUtesEltolas
        {
            get { return egeszUtesEltolas; }
            set
            {
                if (egeszUtesEltolas != value)
                {
                    egeszUtesEltolas = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("EgeszUtesEltolas"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KongatasEltolasEngedelyezve"));
                    }
                }
            }
        }

        private bool negyedUtesDuplazas;
        /// <summary>
        /// The two doubling flags feed VanDuplazas in the same way, and each of their setters
        /// raises it.
        /// </summary>
        public bool NegyedUtesDupalazas
        {
            get { return negyedUtesDuplazas; }
            set { if (negyedUtesDuplazas != value) 
            { negyedUtesDuplazas = value; 
              if (PropertyChanged != null) 
              { 
                  PropertyChanged(this, new PropertyChangedEventArgs("NegyedUtesDupalazas")); 
                  PropertyChanged(this, new PropertyChangedEventArgs("VanDuplazas")); 
              } 
            } }
        }

        private bool egeszUtesDuplazas;
        public bool EgeszUtesDupalazas
        {
            get { return egeszUtesDuplazas; }
            set
            {
                if (egeszUtesDuplazas != value)
                {
                    egeszUtesDuplazas = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("EgeszUtesDupalazas"));
                        PropertyChanged(this, new PropertyChangedEventArgs("VanDuplazas"));
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of EjszakaiTiltas, refreshed by that property's setter.
        /// </summary>
        public bool EjszakaNincsTiltas
        {
            get { return !ejszakaiTiltas; }
        }

        private bool ejszakaiTiltas;
        public bool EjszakaiTiltas
        {
            get { return ejszakaiTiltas; }
            set { if (ejszakaiTiltas != value) { ejszakaiTiltas = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("EjszakaiTiltas")); PropertyChanged(this, new PropertyChangedEventArgs("EjszakaNincsTiltas")); PropertyChanged(this, new PropertyChangedEventArgs("EjszakaBeallitasEnabled")); } } }
        }

        public bool IdoszamitasEnabled
        {
            get { return !modM10; }
        }

        /// <summary>
        /// True only outside M10 mode while EjszakaiTiltas is set. With the defaults, ModM10 false
        /// and EjszakaiTiltas true from the constructor, it starts out true.
        /// </summary>
        public bool EjszakaBeallitasEnabled
        {
            get { return !modM10 && EjszakaiTiltas; }
        }
        #endregion

        #region Speciális beállítások

        /// <summary>
        /// The eight FelreveresH flags share one byte of the data string. That byte carries either
        /// H1–H4 or H5–H8, never both at once.
        /// </summary>
        private bool felreveresH8;
        public bool FelreveresH8
        {
            get { return felreveresH8; }
            set { if (felreveresH8 != value) { felreveresH8 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FelreveresH8")); } }
        }

        private bool felreveresH7;
        public bool FelreveresH7
        {
            get { return felreveresH7; }
            set { if (felreveresH7 != value) { felreveresH7 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FelreveresH7")); } }
        }

        private bool felreveresH6;
        public bool FelreveresH6
        {
            get { return felreveresH6; }
            set { if (felreveresH6 != value) { felreveresH6 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FelreveresH6")); } }
        }

        private bool felreveresH5;
        public bool FelreveresH5
        {
            get { return felreveresH5; }
            set { if (felreveresH5 != value) { felreveresH5 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FelreveresH5")); } }
        }

        private bool felreveresH4;
        public bool FelreveresH4
        {
            get { return felreveresH4; }
            set { if (felreveresH4 != value) { felreveresH4 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FelreveresH4")); } }
        }

        private bool felreveresH3;
        public bool FelreveresH3
        {
            get { return felreveresH3; }
            set { if (felreveresH3 != value) { felreveresH3 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FelreveresH3")); } }
        }

        private bool felreveresH2;
        public bool FelreveresH2
        {
            get { return felreveresH2; }
            set { if (felreveresH2 != value) { felreveresH2 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FelreveresH2")); } }
        }

        private bool felreveresH1;
        public bool FelreveresH1
        {
            get { return felreveresH1; }
            set { if (felreveresH1 != value) { felreveresH1 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FelreveresH1")); } }
        }

        /// <summary>
        /// Defaults to TeliNyari, the case encoded with both of its bits clear in the second flag
        /// byte.
        /// </summary>
        private EnumIdoszamitas idoszamitas = EnumIdoszamitas.TeliNyari;
        public EnumIdoszamitas Idoszamitas
        {
            get { return idoszamitas; }
            set { if (idoszamitas != value) { idoszamitas = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Idoszamitas")); PropertyChanged(this, new PropertyChangedEventArgs("NemValtakozoIdoszamitas")); } } }
        }

        /// <summary>
        /// Collapsed only for TeliNyari, and raised by the Idoszamitas setter whenever that value
        /// changes.
        /// </summary>
        public Visibility NemValtakozoIdoszamitas
        {
            get { return idoszamitas == EnumIdoszamitas.TeliNyari ? Visibility.Collapsed : Visibility.Visible; }
        }
        #endregion
        
        /// <summary>
        /// Null until a time arrives through SetDateTime or the LocalActualTime setter. While it is
        /// null, TimeFormatted is an empty string.
        /// </summary>
        private DateTime? localActualTime = null;
        public string TimeFormatted
        {
            // Both parts use the current culture's short date and short time patterns.
            get { return localActualTime.HasValue ? String.Format("Kongató egység ideje: {0} {1}", localActualTime.Value.ToShortDateString(), localActualTime.Value.ToShortTimeString()) : ""; }
        }

        /// <summary>
        /// The defaults go through the setters, but no handler can be attached yet, so no
        /// notifications fire here. HarangFelreverKI, Idozona, HarangFelreveres and Idoszamitas get
        /// their defaults from field initialisers instead.
        /// </summary>
        public KongatoData()
        {
            EjszakaElsoOraja = 22;
            NappalElsoOraja = 6;
            EltolasiIdo = 000;
            KalapacsMeghuzasiIdo = 350;
            DuplazasiIdoKoz = 000;
            NegyedKongatasiSzunet = 2500;
            EgeszKongatasiSzunet = 2500;
            HarangUtolengesiIdo = 20;
            EjszakaiTiltas = true;
        }

        public bool KongatasEltolasEngedelyezve
        {
            get { return egeszUtesEltolas || NegyedUtesEltolas; }
        }

        public bool VanDuplazas
        {
            get { return NegyedUtesDupalazas || egeszUtesDuplazas; }
        }

        /// <summary>
        /// Uses the lifted != on DateTime?, so a change from null to a value, or between two
        /// different times, raises both LocalActualTime and TimeFormatted.
        /// </summary>
        public DateTime? LocalActualTime
        {
            get { return localActualTime; }
            set
            {
                if (localActualTime != value)
                {
                    localActualTime = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("LocalActualTime"));
                        PropertyChanged(this, new PropertyChangedEventArgs("TimeFormatted"));
                    }
                }
            }
        }

        /// <summary>
        /// Reads single characters at fixed positions: the year is index 8 added to 2015, the month
        /// index 9, the day 10, the hour 4, the minute 3 and the second 2. For example, codes 5, 3
        /// and 14 at indexes 8–10 give 14 March 2020. A string shorter than 11 characters throws
        /// IndexOutOfRangeException, and a field out of range, such as month 0, makes the DateTime
        /// constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public void SetDateTime(string s)
        {
            LocalActualTime = new DateTime((byte)s[8] + 2015, (byte)s[9], (byte)s[10], (byte)s[4], (byte)s[3], (byte)s[2]);
        }

        /// <summary>
        /// Overwrites the settings from a received string, which needs at least 14 characters
        /// because index 13 is read last. Index 0 is not read: the fields start at index 1, one
        /// position later than CreateDataString writes them. Values are taken without range checks,
        /// and the method returns true on every path that does not throw.
        /// </summary>
        public bool UpdateFromDataString(string s)
        {
            var bitsByte1 = DeviceHelper.ToBinary((byte)s[1]);
            var bitsByte2 = DeviceHelper.ToBinary((byte)s[2]);

            // Positions 2–7 of the first flag byte match the order in which CreateDataString
            // appends them. Index 7 is '0' in M10 mode, indexes 6 and 5 are the shift flags, 4 and
            // 3 are the doubling flags, and 2 is EjszakaiTiltas.
            ModM10 = bitsByte1[7] == '0';
            NegyedUtesEltolas = bitsByte1[6] == '1';
            EgeszUtesEltolas = bitsByte1[5] == '1';
            NegyedUtesDupalazas = bitsByte1[4] == '1';
            EgeszUtesDupalazas = bitsByte1[3] == '1';
            EjszakaiTiltas = bitsByte1[2] == '1';
            // Indexes 0 and 1 together select the HarangFelreveres mode. For any pair of '0'/'1'
            // characters exactly one of these four conditions matches, so the mode is always
            // reassigned.
            if (bitsByte1[1] == '0' && bitsByte1[0] == '0') HarangFelreveres = EnumHarangFelreveres.Nincs;
            if (bitsByte1[1] == '0' && bitsByte1[0] == '1') HarangFelreveres = EnumHarangFelreveres.Negyed;
            if (bitsByte1[1] == '1' && bitsByte1[0] == '0') HarangFelreveres = EnumHarangFelreveres.Egesz;
            if (bitsByte1[1] == '1' && bitsByte1[0] == '1') HarangFelreveres = EnumHarangFelreveres.Felvaltva;
            // Only indexes 7, 1 and 0 of the second flag byte are read. Index 1 is checked before
            // index 0, so when both are set the result is CsakNyari.
            ModSzoftveres = bitsByte2[7] == '1';
            if (bitsByte2[1] == '1') Idoszamitas = EnumIdoszamitas.CsakNyari;
            else
                if (bitsByte2[0] == '1') Idoszamitas = EnumIdoszamitas.CsakTeli;
                else Idoszamitas = EnumIdoszamitas.TeliNyari;
            // The hours are raw character codes: code 22 sets EjszakaElsoOraja to 22. The byte
            // cast keeps only the low eight bits.
            EjszakaElsoOraja = (byte)s[3];
            NappalElsoOraja = (byte)s[4];
            // These five timing values arrive in units of 50. For example, code 7 at index 6 makes
            // KalapacsMeghuzasiIdo 350, the constructor default.
            EltolasiIdo = (s[5] * 50);
            KalapacsMeghuzasiIdo = (s[6] * 50);
            DuplazasiIdoKoz = (s[7] * 50);
            NegyedKongatasiSzunet = (s[8] * 50);
            EgeszKongatasiSzunet = (s[9] * 50);
            // HarangUtolengesiIdo is the only timing field copied without scaling.
            HarangUtolengesiIdo = (s[10]);
            // The character code is cast straight to EnumIdozona, so a code with no matching
            // member is stored as it is.
            Idozona = (EnumIdozona)s[11];
            var felreveresH1_H8 = DeviceHelper.ToBinary((byte)s[12]);
            // Index 1 of this byte picks the group: '0' loads H1–H4 from indexes 7 down to 4, and
            // '1' loads H5–H8 from the same positions. The flags of the group not sent keep their
            // previous values.
            if (felreveresH1_H8[1] == '0')
            {
                FelreveresH1 = felreveresH1_H8[7] == '1';
                FelreveresH2 = felreveresH1_H8[6] == '1';
                FelreveresH3 = felreveresH1_H8[5] == '1';
                FelreveresH4 = felreveresH1_H8[4] == '1';
            }
            else
            {
                FelreveresH5 = felreveresH1_H8[7] == '1';
                FelreveresH6 = felreveresH1_H8[6] == '1';
                FelreveresH7 = felreveresH1_H8[5] == '1';
                FelreveresH8 = felreveresH1_H8[4] == '1';
            }
            // Scaled by 50 like the timing fields, so code 50 restores the default of 2500.
            HarangFelreverKI = s[13] * 50;
            return true;
        }

        /// <summary>
        /// Builds the outgoing string: the field characters in a fixed order, zero padding, then a
        /// two-character sum of everything before it.
        /// </summary>
        public string CreateDataString()
        {
            string bitsByte1 = "";
            string bitsByte2 = "";
            
            // The first flag byte is built as text from its first character to its last, and
            // DeviceHelper.FromBinary turns that text into a number. Its first two characters
            // encode the HarangFelreveres mode. B61Master and B61Slave share '00' with Nincs;
            // B61Slave is told apart only by its own bit in the second byte.
            if (HarangFelreveres == EnumHarangFelreveres.Nincs || HarangFelreveres == EnumHarangFelreveres.B61Master || HarangFelreveres == EnumHarangFelreveres.B61Slave) bitsByte1 += "00";
            if (HarangFelreveres == EnumHarangFelreveres.Egesz) bitsByte1 += "01";
            if (HarangFelreveres == EnumHarangFelreveres.Negyed) bitsByte1 += "10";
            if (HarangFelreveres == EnumHarangFelreveres.Felvaltva) bitsByte1 += "11";
            bitsByte1 += EjszakaiTiltas ? "1" : "0";
            bitsByte1 += EgeszUtesDupalazas ? "1" : "0";
            bitsByte1 += NegyedUtesDupalazas ? "1" : "0";
            bitsByte1 += EgeszUtesEltolas ? "1" : "0";
            bitsByte1 += NegyedUtesEltolas ? "1" : "0";
            // M10 mode is sent as '0' in the last position, which UpdateFromDataString reads back
            // at index 7.
            bitsByte1 += ModM10 ? "0" : "1";

            // The second flag byte holds CsakTeli, CsakNyari, four fixed '0' characters, the
            // B61Slave bit and ModSzoftveres. TeliNyari leaves both leading characters '0'.
            bitsByte2 += Idoszamitas == EnumIdoszamitas.CsakTeli ? "1" : "0";
            bitsByte2 += Idoszamitas == EnumIdoszamitas.CsakNyari ? "1" : "0";
            bitsByte2 += "0000";
            bitsByte2 += HarangFelreveres == EnumHarangFelreveres.B61Slave ? "1" : "0";
            bitsByte2 += ModSzoftveres ? "1" : "0";

            // Each value becomes one char, so the order of these appends, starting at index 0, is
            // the layout of the string.
            string res = ((char)DeviceHelper.FromBinary(bitsByte1)) + "";
            res += ((char)DeviceHelper.FromBinary(bitsByte2)) + "";
            res += ((char)EjszakaElsoOraja) + "";
            res += ((char)NappalElsoOraja) + "";
            // Integer division drops remainders: an EltolasiIdo of 120 is sent as 2 and read back
            // as 100.
            res += ((char)(EltolasiIdo/50)) + "";
            res += ((char)(KalapacsMeghuzasiIdo/50)) + "";
            res += ((char)(DuplazasiIdoKoz / 50)) + "";
            res += ((char)(NegyedKongatasiSzunet / 50)) + "";
            res += ((char)(EgeszKongatasiSzunet / 50)) + "";
            // Sent unscaled, matching UpdateFromDataString.
            res += ((char)HarangUtolengesiIdo) + "";
            // The enum's numeric value is narrowed to byte first, so only its low eight bits are
            // sent.
            res += ((char)((byte)Idozona)) + "";

            // The group byte starts with '1011' for H1–H4, or is replaced by '1111' for H5–H8. Its
            // second character, '0' or '1', is what UpdateFromDataString checks to pick the group.
            string felreveres = "1011";
            // H1–H4 are sent whenever any of them is set; only when all four are clear does the
            // byte carry H5–H8 instead. Each flag is sent as '1' only while HarangFelreveresVan is
            // true, so in mode Nincs all four bits are '0'.
            if (FelreveresH1 || FelreveresH2 || FelreveresH3 || FelreveresH4)
            {
                felreveres += (HarangFelreveresVan && FelreveresH4) ? "1" : "0";
                felreveres += (HarangFelreveresVan && FelreveresH3) ? "1" : "0";
                felreveres += (HarangFelreveresVan && FelreveresH2) ? "1" : "0";
                felreveres += (HarangFelreveresVan && FelreveresH1) ? "1" : "0";
            }
            else
            {
                felreveres = "1111";
                felreveres += (HarangFelreveresVan && FelreveresH8) ? "1" : "0";
                felreveres += (HarangFelreveresVan && FelreveresH7) ? "1" : "0";
                felreveres += (HarangFelreveresVan && FelreveresH6) ? "1" : "0";
                felreveres += (HarangFelreveresVan && FelreveresH5) ? "1" : "0";
            }
            res += ((char)DeviceHelper.FromBinary(felreveres)) + "";
            // One character holding HarangFelreverKI/50, so the default of 2500 is sent as 50.
            res += ((char)(HarangFelreverKI/50)) + "";
            // Pads the payload to a fixed length of 32 characters before the checksum.
            for (int i = 0; i < 19; i++)
                res += "\0";
            // Sums the low byte of every character so far, padding included. count keeps the
            // running total modulo 256 and size counts how often it wrapped. One subtraction is
            // enough, because count stays below 256 and each step adds at most 255. For example,
            // characters summing to 600 leave size 2 and count 88.
            int count = 0;
            byte size = 0;
            foreach (var c in res)
            {
                count += (byte)c;
                if (count >= 256)
                {
                    count -= 256;
                    size += 1;
                }
            }
            // High byte first, then low byte; the total length is 34.
            res += ((char)size) + "";
            res += ((char)(count)) + "";
            return res;
        }

        /// <summary>
        /// Hands this object to EntityHelper.SerializeXml and returns its text.
        /// </summary>
        public string Serialize()
        {
            return EntityHelper.SerializeXml(this);
        }

        /// <summary>
        /// Static counterpart that asks EntityHelper for a new KongatoData built from the given XML
        /// text.
        /// </summary>
        public static KongatoData DeSerialize(string s)
        {
            return EntityHelper.DeserializeEntityXml<KongatoData>(s);
        }

        /// <summary>
        /// Raised synchronously from the setters above. Each setter checks for null first, so the
        /// object works with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
