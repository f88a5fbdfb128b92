/*
 * Holds one set of settings for a switching unit (on and off times, country side, time-keeping
 * mode and time zone), plus the unit's reported clock, and exposes them to data binding through
 * PropertyChanged. UpdateFromDataString decodes a received character string, in which each
 * character carries one byte, and assigns the values through the property setters, so every
 * decoded change notifies its listeners. CreateDataString packs the same settings back into bytes,
 * pads them and appends a two-byte sum. The order inside the decoder matters: the on and off modes
 * are set before the hour and minute bytes are read, because that decoding branches on them.
 * Serialize and DeSerialize move the settings to and from XML text through EntityHelper.
 */
using CymeLio.Helpers;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Serialization;

namespace CymeLio.Model
{
    /// <summary>
    /// Derived display properties such as NemValtakozoIdoszamitas and the four text properties have
    /// no backing field and are recomputed on each read, so every setter that feeds them must also
    /// raise their names. Handlers run synchronously on whichever thread calls the setter.
    /// </summary>
    public class AlkonyData : INotifyPropertyChanged, IData
    {
        private string version;

        public void RaiseChangesFromDispatcherThread()
        {
        }

        /// <summary>
        /// Goes through the Version property rather than the field, so listeners are notified of
        /// the change.
        /// </summary>
        public void setVersion(string version)
        {
            Version = version;
        }

        public String Version
        {
            get
            {
                return version;
            }
            set
            {
                // The event is raised only when the value actually differs; assigning the same
                // string again notifies nobody.
                if (version != value)
                {
                    version = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Version"));
                    }
                }
            }
        }

        // Kongató beállítások
        // Időszámítás beállítás (téli-nyári / csak téli / csak nyári)
        private EnumIdoszamitas idoszamitas = EnumIdoszamitas.TeliNyari;
        public EnumIdoszamitas Idoszamitas
        {
            get
            {
                return idoszamitas;
            }
            set
            {
                if (idoszamitas != value)
                {
                    idoszamitas = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Idoszamitas"));
                        // NemValtakozoIdoszamitas is computed from idoszamitas, so bound views
                        // only refresh it when its name is raised here as well.
                        PropertyChanged(this, new PropertyChangedEventArgs("NemValtakozoIdoszamitas"));
                    }
                }
            }
        }

        public Visibility NemValtakozoIdoszamitas
        {
            get
            {
                // Collapsed only for TeliNyari; both other modes make the dependent element
                // visible.
                return idoszamitas == EnumIdoszamitas.TeliNyari ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        // Ország része (keleti / nyugati / középső)
        private EnumCountrySide orszagresz = EnumCountrySide.Nyugat;
        public EnumCountrySide Orszagresz
        {
            get
            {
                return orszagresz;
            }
            set
            {
                if (orszagresz != value)
                {
                    orszagresz = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Orszagresz"));
                    }
                }
            }
        }

        // Bekapcsolás időpontja (napnyugta / fix)
        private EnumBekapcsolasIdopontja bekapcsolas = EnumBekapcsolasIdopontja.Napnyugta;
        public Boolean BekapcsolasNemNapnyugta
        {
            get
            {
                // True for every value except Napnyugta, so any added enum member also counts as
                // "not Napnyugta".
                return !(bekapcsolas == EnumBekapcsolasIdopontja.Napnyugta);
            }
        }
        public EnumBekapcsolasIdopontja Bekapcsolas
        {
            get
            {
                return bekapcsolas;
            }
            set
            {
                if (bekapcsolas != value)
                {
                    bekapcsolas = value;
                    if (PropertyChanged != null)
                    {
                        // All four text properties read bekapcsolas, so each is raised here so
                        // that no bound label shows stale text.
                        PropertyChanged(this, new PropertyChangedEventArgs("Bekapcsolas"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasNemNapnyugta"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasTelen"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasTelen"));
                    }
                }
            }
        }

        // Kikapcsolás időpontja (napkelte / fix)
        private EnumKikapcsolasIdopontja kikapcsolas = EnumKikapcsolasIdopontja.Napkelte;
        public Boolean KikapcsolasNemNapkelte
        {
            get
            {
                return !(kikapcsolas == EnumKikapcsolasIdopontja.Napkelte);
            }
        }
        public EnumKikapcsolasIdopontja Kikapcsolas
        {
            get
            {
                return kikapcsolas;
            }
            set
            {
                if (kikapcsolas != value)
                {
                    kikapcsolas = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Kikapcsolas"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasNemNapkelte"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasTelen"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasTelen"));
                    }
                }
            }
        }

        // Be időpontja
        private int beOra = 19;
        /// <summary>
        /// With the defaults of 19:00 on and 06:00 off, CreateDataString would encode 76 and 24 if
        /// both modes were Fix.
        /// </summary>
        public int BeOra
        {
            get
            {
                return beOra;
            }
            set
            {
                if (beOra != value)
                {
                    beOra = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("BeOra"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasTelen"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasTelen"));
                    }
                }
            }
        }

        /// <summary>
        /// Only 0, 15, 30 and 45 survive a round trip, because the byte format stores quarter
        /// hours; CreateDataString divides by 15 and drops any remainder, so 20 is sent as one
        /// quarter and reads back as 15.
        /// </summary>
        private int bePerc = 0;
        public int BePerc
        {
            get
            {
                return bePerc;
            }
            set
            {
                if (bePerc != value)
                {
                    bePerc = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("BePerc"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasTelen"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasTelen"));
                    }
                }
            }
        }

        // Ki időpontja
        private int kiOra = 6;
        public int KiOra
        {
            get
            {
                return kiOra;
            }
            set
            {
                if (kiOra != value)
                {
                    kiOra = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("KiOra"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasTelen"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasTelen"));
                    }
                }
            }
        }

        private int kiPerc = 0;
        public int KiPerc
        {
            get
            {
                return kiPerc;
            }
            set
            {
                if (kiPerc != value)
                {
                    kiPerc = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("KiPerc"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("KikapcsolasTelen"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasNyaron"));
                        PropertyChanged(this, new PropertyChangedEventArgs("BekapcsolasTelen"));
                    }
                }
            }
        }

        // Időzóna
        private EnumIdozona idozona = EnumIdozona.UTC1;
        /// <summary>
        /// Sent as its underlying numeric value in a single byte, and on decoding accepted only if
        /// Enum.IsDefined finds that number among the members.
        /// </summary>
        public EnumIdozona Idozona
        {
            get
            {
                return idozona;
            }
            set
            {
                if (idozona != value)
                {
                    idozona = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Idozona"));
                    }
                }
            }
        }

        // Kongató egység ideje
        private DateTime? localActualTime;
        /// <summary>
        /// Nullable, so it can stay empty until a time has been received; comparison with a null
        /// value works through lifted operators.
        /// </summary>
        public DateTime? LocalActualTime
        {
            get
            {
                return localActualTime;
            }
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
        /// Read-only and rebuilt from localActualTime on each get; it uses the current culture's
        /// short date and time formats and is empty while no time is set.
        /// </summary>
        public string TimeFormatted
        {
            get
            {
                if (localActualTime.HasValue)
                    return String.Format("Kongató egység ideje: {0} {1}", localActualTime.Value.ToShortDateString(), localActualTime.Value.ToShortTimeString());
                else
                    return "";
            }
        }

        // Textek
        public string BekapcsolasTelen
        {
            get
            {
                if (bekapcsolas == EnumBekapcsolasIdopontja.Napnyugta)
                    return "Napnyugta";
                else if (bekapcsolas == EnumBekapcsolasIdopontja.Fix)
                    return string.Format("{0}:{1}", BeOra.ToString("00"), BePerc.ToString("00"));
                else
                    return "HIBA";
            }
        }
        /// <summary>
        /// For the Fix mode the hour and minute are zero-padded, so BeOra 7 and BePerc 5 give
        /// "07:05"; any enum value other than the two checked yields "HIBA".
        /// </summary>
        public string BekapcsolasNyaron
        {
            get
            {
                if (bekapcsolas == EnumBekapcsolasIdopontja.Napnyugta)
                    return "Napnyugta";
                else if (bekapcsolas == EnumBekapcsolasIdopontja.Fix)
                    return string.Format("{0}:{1}", BeOra.ToString("00"), BePerc.ToString("00"));
                else
                    return "HIBA";
            }
        }
        public string KikapcsolasTelen
        {
            get
            {
                if (kikapcsolas == EnumKikapcsolasIdopontja.Napkelte)
                    return "Napkelte";
                else if (kikapcsolas == EnumKikapcsolasIdopontja.Fix)
                    return string.Format("{0}:{1}", KiOra.ToString("00"), KiPerc.ToString("00"));
                else
                    return "HIBA";
            }
        }
        /// <summary>
        /// Returns the same text as KikapcsolasTelen; both are raised together by every setter they
        /// depend on.
        /// </summary>
        public string KikapcsolasNyaron
        {
            get
            {
                if (kikapcsolas == EnumKikapcsolasIdopontja.Napkelte)
                    return "Napkelte";
                else if (kikapcsolas == EnumKikapcsolasIdopontja.Fix)
                    return string.Format("{0}:{1}", KiOra.ToString("00"), KiPerc.ToString("00"));
                else
                    return "HIBA";
            }
        }
        // Serial port commands & answers

        public void SetDateTime(string s)
        {
            // Reads fixed positions as raw byte values: index 8 is the year counted from 2015 (0
            // gives 2015), 9 the month, 10 the day, 4 the hour, 3 the minute and 2 the second. The
            // string needs at least 11 characters, and out-of-range values make the DateTime
            // constructor throw.
            LocalActualTime = new DateTime((Byte)s[8] + 2015, (Byte)s[9], (Byte)s[10], (Byte)s[4], (Byte)s[3], (Byte)s[2]);
        }

        /// <summary>
        /// Gets updated data from serial port and parses for variables.
        /// </summary>
        public bool UpdateFromDataString(string s)
        {
            // Index 0 is not read; the flags sit at index 1, the time-keeping mode at 2, the
            // packed on and off times at 3 and 4, and the time zone at 5, so at least six
            // characters are required.
            Byte data = (Byte)s[1];
            Byte szamitas = (Byte)s[2];
            Byte beOrPerc = (Byte)s[3];
            Byte kiOrPerc = (Byte)s[4];

            // Kikapcsolás fix időpont - 1100 0000
            if (data >= 192)
            {
                // Decoding works by subtracting thresholds from the top down. For example, 242 is
                // at least 192, which sets off to Fix and leaves 50; 50 is at least 48, which sets
                // on to Fix and leaves 2; 2 then selects Nyugat.
                Kikapcsolas = EnumKikapcsolasIdopontja.Fix;
                data -= 192;
            }
            else
                Kikapcsolas = EnumKikapcsolasIdopontja.Napkelte;

            // Bekapcsolás fix időpont - 0011 0000
            if (data >= 48)
            {
                // Any remainder other than 1 or 2, including 0, falls through to Kozep below.
                Bekapcsolas = EnumBekapcsolasIdopontja.Fix;
                data -= 48;
            }
            else
                Bekapcsolas = EnumBekapcsolasIdopontja.Napnyugta;

            // Országrész időpont - 0000 0011
            if (data == 2)
                Orszagresz = EnumCountrySide.Nyugat;
            else if (data == 1)
                Orszagresz = EnumCountrySide.Kelet;
            else
                Orszagresz = EnumCountrySide.Kozep;

            // Időszámítás - 1100 0000
            Idoszamitas = EnumIdoszamitas.TeliNyari;
            // TeliNyari is assigned first and then overridden, so every byte value except 64 and
            // 128 means TeliNyari.
            if (szamitas == 64)
                Idoszamitas = EnumIdoszamitas.CsakNyari;
            else if (szamitas == 128)
                Idoszamitas = EnumIdoszamitas.CsakTeli;

            // Bekapcsolás órapercek --------------
            if (Bekapcsolas == EnumBekapcsolasIdopontja.Fix)
            {
                // Perc
                BePerc = (beOrPerc % 4) * 15;

                // Óra
                beOrPerc -= (Byte)(BePerc / 15);
                // The byte counts quarter hours, hour times 4 plus minute/15. For example, 77 % 4
                // = 1 gives 15 minutes, and (77 - 1) / 4 = 19 gives the hour, so 19:15.
                BeOra = beOrPerc / 4;
            }
            else
            {
                // In Napnyugta mode the stored hour and minute are reset, so a previously entered
                // fixed time is not kept; CreateDataString sends 0 for this byte in that mode
                // anyway.
                BeOra = 00;
                BePerc = 00;
            }

            // Kikapcsolás órapercek --------------
            if (Kikapcsolas == EnumKikapcsolasIdopontja.Fix)
            {
                // Perc
                KiPerc = (kiOrPerc % 4) * 15;

                // Óra
                kiOrPerc -= (Byte)(KiPerc / 15);
                // Same quarter-hour decoding as for switching on; 24 gives 06:00.
                KiOra = kiOrPerc / 4;
            }
            else
            {
                KiOra = 0;
                KiPerc = 0;
            }

            // Checked last, so when the zone byte is rejected every other property has already
            // been changed and notified before the exception leaves the method.
            if (Enum.IsDefined(typeof(EnumIdozona), (int)s[5]))
                Idozona = (EnumIdozona)s[5];
            else
                throw new CymeLio.Helpers.CymeLioException("Hiba adatfeldolgozás közben");

            // Every path that does not throw returns true.
            return true;
        }

        public string CreateDataString()
        {
            // Letrehozas
            Byte o1 = 0;
            Byte o2 = 0;
            Byte o3 = 0;
            Byte o4 = 0;

            // Orszagresz
            if (Orszagresz == EnumCountrySide.Kelet)     o1 += 1;
            // The flag byte uses the same layout the decoder expects, so Nyugat with both modes
            // Fix gives 2 + 48 + 192 = 242.
            if (Orszagresz == EnumCountrySide.Nyugat)    o1 += 2;
            if (Orszagresz == EnumCountrySide.Kozep)     o1 += 0;
            if (Bekapcsolas == EnumBekapcsolasIdopontja.Fix)        o1 += 48;
            if (Kikapcsolas == EnumKikapcsolasIdopontja.Fix)      o1 += 192;

            // o3
            if (Bekapcsolas == EnumBekapcsolasIdopontja.Fix)
            {
                o3 += (Byte)(BePerc / 15);
                // This is the inverse of the decoder, hour times 4 plus quarter index; 19:15 gives
                // 76 + 1 = 77.
                o3 += (Byte)(BeOra * 4);
            }

            // o4
            if (Kikapcsolas == EnumKikapcsolasIdopontja.Fix)
            {
                o4 += (Byte)(KiPerc / 15);
                o4 += (Byte)(KiOra * 4);
            }

            // o2
            o2 = 0;
            // Each mode other than CsakNyari and CsakTeli, including TeliNyari, leaves 0, the
            // value the decoder reads as TeliNyari.
            if (Idoszamitas == EnumIdoszamitas.CsakNyari)       o2 = 64;
            else if (Idoszamitas == EnumIdoszamitas.CsakTeli)   o2 = 128; // 80

            // The flags start at index 0 here, while UpdateFromDataString reads them from index 1,
            // so the two layouts are offset by one character.
            string ret = "" + (Char)o1 + (Char)o2 + (Char)o3 + (Char)o4 + (Char)(Byte)Idozona;

            // The 5 data characters plus 27 zero characters give a 32-character block before the
            // checksum.
            for (int i = 0; i < 27; i++)
            {
                ret += (Char)0x00;
            }

            // Checksum
            int sum = 0;
            // Adds the byte value of all 32 characters. Each time the running sum reaches 256 it
            // wraps and carry counts the wrap, so carry ends as total / 256 and sum as total %
            // 256. A single subtraction per step suffices because each added byte is at most 255,
            // and at most 32 × 255 = 8160 keeps carry far below its byte limit.
            byte carry = 0;
            foreach (char c in ret)
            {
                sum += (byte)c;
                if (sum >= 256)
                {
                    sum -= 256;
                    carry++;
                }
            }

            // The result is 34 characters: the 32-character block, then the high part and the low
            // part of the total. Bytes totalling 343 end in carry 1 and sum 87.
            return ret + (Char)carry + (Char)sum;
        }

        // Ser/Deserialize
        public string Serialize()
        {
            // The text produced here is the form that DeSerialize expects.
            return EntityHelper.SerializeXml(this); // Xml serialize this AlkonyData
        }

        public static AlkonyData DeSerialize(string s)
        {
            // Returns a separate instance, so views bound to an existing AlkonyData see none of
            // its values unless that object is replaced or its properties are copied.
            return EntityHelper.DeserializeEntityXml<AlkonyData>(s); // Ret new entity
        }

        // INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
