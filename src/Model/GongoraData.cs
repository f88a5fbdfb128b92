/*
 * Holds the settings of a 64-pin device and converts them between a received character string and
 * an outgoing byte array. UpdateFromDataString parses the string into 64 MidiPinConfig objects,
 * filling each one's metadata from the static PinConfigExtensions table by the same index, then
 * reads eight scalar settings and checks a 16-bit sum. CreateData packs the same fields back into
 * a 268-byte array and computes a fresh sum. The scalar properties raise PropertyChanged, but the
 * pin list does not, so RaiseChangesFromDispatcherThread signals it separately. CreateData needs
 * PinConfigs to hold at least 64 entries first, for example from an earlier UpdateFromDataString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CymeLio.Helpers;

namespace CymeLio.Model
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that changes to the scalar settings reach any bound
    /// listener, and IData for the string, byte and XML conversions below.
    /// </summary>
    public class GongoraData : INotifyPropertyChanged, IData
    {
        /// <summary>
        /// Has 64 rows, 16 per panel, matched to pin slots by position, so row i describes the pin
        /// whose four bytes start at offset i*4 in the data string. Item1 is the panel number,
        /// Item2 the port name, Item3 the MIDI note and Item4 the display label. Notes run from 36
        /// to 99 with no repeats. Within a panel the RB pins rise and the RA pins fall, for example
        /// panel 0 has RA0=51 and RA7=44.
        /// </summary>
        public static List<Tuple<int, string, int, string>> PinConfigExtensions = new List<Tuple<int, string, int, string>>() {
				// panel0 gongorák
				new Tuple<int, string, int, string>(0,"RB0",36	,"Oct-2 C"),
				new Tuple<int, string, int, string>(0,"RB1",37	,"Oct-2 C#/Db"), 
				new Tuple<int, string, int, string>(0,"RB2",38	,"Oct-2 D"), 
				new Tuple<int, string, int, string>(0,"RB3",39	,"Oct-2 D#/Eb"), 
				new Tuple<int, string, int, string>(0,"RB4",40	,"Oct-2 E"), 
				new Tuple<int, string, int, string>(0,"RB5",41	,"Oct-2 F"), 
				new Tuple<int, string, int, string>(0,"RB6",42	,"Oct-2 F#/Gb"), 	
				new Tuple<int, string, int, string>(0,"RB7",43	,"Oct-2 G"), 
				new Tuple<int, string, int, string>(0,"RA0",51	,"Oct-1 D#/Eb"), 
				new Tuple<int, string, int, string>(0,"RA1",50	,"Oct-1 D"), 
				new Tuple<int, string, int, string>(0,"RA2",49	,"Oct-1 C#/Db"), 
				new Tuple<int, string, int, string>(0,"RA3",48	,"Oct-1 C"), 
				new Tuple<int, string, int, string>(0,"RA4",47	,"Oct-2 B"), 	
				new Tuple<int, string, int, string>(0,"RA5",46	,"Oct-2 A#/Bb"), 
				new Tuple<int, string, int, string>(0,"RA6",45  ,"Oct-2  A"), 
				new Tuple<int, string, int, string>(0,"RA7",44	,"Oct-2 G#/Ab"), 	
				// panel1 gongorák
				new Tuple<int, string, int, string>(1,"RB0",52	,"Oct-1 E"), 
				new Tuple<int, string, int, string>(1,"RB1",53	,"Oct-1 F"), 
				new Tuple<int, string, int, string>(1,"RB2",54	,"Oct-1 F#/Gb"), 
				new Tuple<int, string, int, string>(1,"RB3",55	,"Oct-1 G"), 
				new Tuple<int, string, int, string>(1,"RB4",56	,"Oct-1 G#/Ab"), 
				new Tuple<int, string, int, string>(1,"RB5",57	,"Oct-1  A"), 
				new Tuple<int, string, int, string>(1,"RB6",58	,"Oct-1 A#/Bb"), 
				new Tuple<int, string, int, string>(1,"RB7",59	,"Oct-1 B"), 
				new Tuple<int, string, int, string>(1,"RA0",67	,"Oct0 G"), 
				new Tuple<int, string, int, string>(1,"RA1",66	,"Oct0 F#/Gb"), 
				new Tuple<int, string, int, string>(1,"RA2",65	,"Oct0 Fv"), 
				new Tuple<int, string, int, string>(1,"RA3",64	,"Oct0 E"), 
				new Tuple<int, string, int, string>(1,"RA4",63	,"Oct0 D#/Eb"), 
				new Tuple<int, string, int, string>(1,"RA5",62	,"Oct0 D"), 
				new Tuple<int, string, int, string>(1,"RA6",61	,"Oct0 C#/Db"), 
				new Tuple<int, string, int, string>(1,"RA7",60	,"Oct0 C"), 
				// panel2 gongorák
				new Tuple<int, string, int, string>(2,"RB0",68	,"Oct0 G#/Ab"), 
				new Tuple<int, string, int, string>(2,"RB1",69	,"Oct0 A"), 
				new Tuple<int, string, int, string>(2,"RB2",70	,"Oct0 A#/Bb"), 
				new Tuple<int, string, int, string>(2,"RB3",71	,"Oct0 B"), 
				new Tuple<int, string, int, string>(2,"RB4",72	,"Oct1 C"), 
				new Tuple<int, string, int, string>(2,"RB5",73	,"Oct1 C#/Db"), 
				new Tuple<int, string, int, string>(2,"RB6",74	,"Oct1 D"), 
				new Tuple<int, string, int, string>(2,"RB7",75	,"Oct1 D#/Eb"), 
				new Tuple<int, string, int, string>(2,"RA0",83	,"Oct1 B"), 
				new Tuple<int, string, int, string>(2,"RA1",82	,"Oct1 A#/Bb"), 
				new Tuple<int, string, int, string>(2,"RA2",81	,"Oct1 A"), 
				new Tuple<int, string, int, string>(2,"RA3",80	,"Oct1 G#/Ab"), 
				new Tuple<int, string, int, string>(2,"RA4",79	,"Oct1 G"), 
				new Tuple<int, string, int, string>(2,"RA5",78	,"Oct1 F#/Gb"), 
				new Tuple<int, string, int, string>(2,"RA6",77	,"Oct1 F"), 
				new Tuple<int, string, int, string>(2,"RA7",76	,"Oct1 E"), 
				// panel3 gongorák
				new Tuple<int, string, int, string>(3,"RB0",84	,"Oct2 C"), 
				new Tuple<int, string, int, string>(3,"RB1",85	,"Oct2 C#/Db"), 
				new Tuple<int, string, int, string>(3,"RB2",86	,"Oct2 D"), 
				new Tuple<int, string, int, string>(3,"RB3",87	,"Oct2 D#/Eb"), 
				new Tuple<int, string, int, string>(3,"RB4",88	,"Oct2 E"), 
				new Tuple<int, string, int, string>(3,"RB5",89	,"Oct2 F"), 
				new Tuple<int, string, int, string>(3,"RB6",90	,"Oct2 F#/Gb"), 
				new Tuple<int, string, int, string>(3,"RB7",91	,"Oct2 G"), 
				new Tuple<int, string, int, string>(3,"RA0",99	,"Oct3 D#/Eb"), 
				new Tuple<int, string, int, string>(3,"RA1",98	,"Oct3 D"), 
				new Tuple<int, string, int, string>(3,"RA2",97	,"Oct3 C#/Db"), 
				new Tuple<int, string, int, string>(3,"RA3",96	,"Oct3 C"), 
				new Tuple<int, string, int, string>(3,"RA4",95	,"Oct2 B"), 
				new Tuple<int, string, int, string>(3,"RA5",94	,"Oct2 A#/Bb"), 
				new Tuple<int, string, int, string>(3,"RA6",93	,"Oct2 A"), 
				new Tuple<int, string, int, string>(3,"RA7",92	,"Oct2 G#/Ab") 
		};
        
        /// <summary>
        /// Static table of labelled byte pairs. Each label ends with a tab character.
        /// </summary>
        public static List<Tuple<string, byte, byte>> CycleExtensions=new List<Tuple<string, byte, byte>>() {
				new Tuple<string, byte, byte>("HALK (1Imp+50%Sz+50%Imp)\t",0x53,0x02),
				new Tuple<string, byte, byte>("HANGOS (1 impulzus)\t",    0x01,0x01),
				new Tuple<string, byte, byte>("1 impulzus\t",            	 0x01,0x01),
				new Tuple<string, byte, byte>("1 Imp + 1*(200%Sz+50%Imp)\t",0x63,0x04),
				new Tuple<string, byte, byte>("1 Imp + 2*(200%Sz+50%Imp)\t",0x65,0x06),
				new Tuple<string, byte, byte>("1 Imp + 3*(200%Sz+50%Imp)\t",0x67,0x09),
				new Tuple<string, byte, byte>("1 Imp + 4*(200%Sz+50%Imp)\t",0x69,0x0B),
				new Tuple<string, byte, byte>("1 Imp + 5*(200%Sz+50%Imp)\t",0x6B,0x0E),
				new Tuple<string, byte, byte>("1 Imp + 6*(200%Sz+50%Imp)\t",0x6D,0x10),
				new Tuple<string, byte, byte>("1 Imp + 7*(200%Sz+50%Imp)\t",0x6F,0x13),
				new Tuple<string, byte, byte>("1 Imp + 1*(200%Sz+100%Imp)\t",0x23,0x04),
				new Tuple<string, byte, byte>("1 Imp + 2*(200%Sz+100%Imp)\t",0x25,0x07),
				new Tuple<string, byte, byte>("1 Imp + 3*(200%Sz+100%Imp)\t",0x27,0x0A),
				new Tuple<string, byte, byte>("1 Imp + 4*(200%Sz+100%Imp)\t",0x29,0x0D),
				new Tuple<string, byte, byte>("1 Imp + 5*(200%Sz+100%Imp)\t",0x2B,0x10),
				new Tuple<string, byte, byte>("1 Imp + 6*(200%Sz+100%Imp)\t",0x2D,0x13),
				new Tuple<string, byte, byte>("1 Imp + 7*(200%Sz+100%Imp)\t",0x2F,0x16),
				new Tuple<string, byte, byte>("1 Imp + 1*(200%Sz+200%Imp)\t",0xA3,0x05),
				new Tuple<string, byte, byte>("1 Imp + 2*(200%Sz+200%Imp)\t",0xA5,0x09),
				new Tuple<string, byte, byte>("1 Imp + 3*(200%Sz+200%Imp)\t",0xA7,0x0D),
				new Tuple<string, byte, byte>("1 Imp + 4*(200%Sz+200%Imp)\t",0xA9,0x11),
				new Tuple<string, byte, byte>("1 Imp + 5*(200%Sz+200%Imp)\t",0xAB,0x15),
				new Tuple<string, byte, byte>("1 Imp + 6*(200%Sz+200%Imp)\t",0xAD,0x19),
				new Tuple<string, byte, byte>("1 Imp + 7*(200%Sz+200%Imp)\t",0xAF,0x1D),
				new Tuple<string, byte, byte>("1 Imp + 1*(100%Sz+50%Imp)\t",0x43,0x03),
				new Tuple<string, byte, byte>("1 Imp + 2*(100%Sz+50%Imp)\t",0x45,0x04),
				new Tuple<string, byte, byte>("1 Imp + 3*(100%Sz+50%Imp)\t",0x47,0x06),
				new Tuple<string, byte, byte>("1 Imp + 4*(100%Sz+50%Imp)\t",0x49,0x07),
				new Tuple<string, byte, byte>("1 Imp + 5*(100%Sz+50%Imp)\t",0x4B,0x09),
				new Tuple<string, byte, byte>("1 Imp + 6*(100%Sz+50%Imp)\t",0x4D,0x0A),
				new Tuple<string, byte, byte>("1 Imp + 7*(100%Sz+50%Imp)\t",0x4F,0x0C),
				new Tuple<string, byte, byte>("1 Imp + 1*(100%Sz+100%Imp)\t",0x03,0x03),
				new Tuple<string, byte, byte>("1 Imp + 2*(100%Sz+100%Imp)\t",0x05,0x05),
				new Tuple<string, byte, byte>("1 Imp + 3*(100%Sz+100%Imp)\t",0x07,0x07),
				new Tuple<string, byte, byte>("1 Imp + 4*(100%Sz+100%Imp)\t",0x09,0x09),
				new Tuple<string, byte, byte>("1 Imp + 5*(100%Sz+100%Imp)\t",0x0B,0x0B),
				new Tuple<string, byte, byte>("1 Imp + 6*(100%Sz+100%Imp)\t",0x0D,0x0D),
				new Tuple<string, byte, byte>("1 Imp + 7*(100%Sz+100%Imp)\t",0x0F,0x0F),
				new Tuple<string, byte, byte>("1 Imp + 1*(100%Sz+200%Imp)\t",0x83,0x04),
				new Tuple<string, byte, byte>("1 Imp + 2*(100%Sz+200%Imp)\t",0x85,0x07),
				new Tuple<string, byte, byte>("1 Imp + 3*(100%Sz+200%Imp)\t",0x87,0x0A),
				new Tuple<string, byte, byte>("1 Imp + 4*(100%Sz+200%Imp)\t",0x89,0x0D),
				new Tuple<string, byte, byte>("1 Imp + 5*(100%Sz+200%Imp)\t",0x8B,0x10),
				new Tuple<string, byte, byte>("1 Imp + 6*(100%Sz+200%Imp)\t",0x8D,0x13),
				new Tuple<string, byte, byte>("1 Imp + 7*(100%Sz+200%Imp)\t",0x8F,0x16),
				new Tuple<string, byte, byte>("1 Imp + 2*(50%Sz+50%Imp)\t",0x55,0x03),
				new Tuple<string, byte, byte>("1 Imp + 3*(50%Sz+50%Imp)\t",0x57,0x04),
				new Tuple<string, byte, byte>("1 Imp + 4*(50%Sz+50%Imp)\t",0x59,0x05),
				new Tuple<string, byte, byte>("1 Imp + 5*(50%Sz+50%Imp)\t",0x5B,0x06),
				new Tuple<string, byte, byte>("1 Imp + 6*(50%Sz+50%Imp)\t",0x5D,0x07),
				new Tuple<string, byte, byte>("1 Imp + 7*(50%Sz+50%Imp)\t",0x5F,0x08),
				new Tuple<string, byte, byte>("1 Imp + 1*(50%Sz+100%Imp)\t",0x13,0x03),
				new Tuple<string, byte, byte>("1 Imp + 2*(50%Sz+100%Imp)\t",0x15,0x04),
				new Tuple<string, byte, byte>("1 Imp + 3*(50%Sz+100%Imp)\t",0x17,0x06),
				new Tuple<string, byte, byte>("1 Imp + 4*(50%Sz+100%Imp)\t",0x19,0x07),
				new Tuple<string, byte, byte>("1 Imp + 5*(50%Sz+100%Imp)\t",0x1B,0x09),
				new Tuple<string, byte, byte>("1 Imp + 6*(50%Sz+100%Imp)\t",0x1D,0x0A),
				new Tuple<string, byte, byte>("1 Imp + 7*(50%Sz+100%Imp)\t",0x1F,0x0C),
				new Tuple<string, byte, byte>("1 Imp + 1*(50%Sz+200%Imp)\t",0x93,0x04),
				new Tuple<string, byte, byte>("1 Imp + 2*(50%Sz+200%Imp)\t",0x95,0x06),
				new Tuple<string, byte, byte>("1 Imp + 3*(50%Sz+200%Imp)\t",0x97,0x09),
				new Tuple<string, byte, byte>("1 Imp + 4*(50%Sz+200%Imp)\t",0x99,0x0B),
				new Tuple<string, byte, byte>("1 Imp + 5*(50%Sz+200%Imp)\t",0x9B,0x0E),
				new Tuple<string, byte, byte>("1 Imp + 6*(50%Sz+200%Imp)\t",0x9D,0x10),
				new Tuple<string, byte, byte>("1 Imp + 7*(50%Sz+200%Imp)\t",0x9F,0x13)
		};

        /// <summary>
        /// Raises PropertyChanged only when the value actually differs. The other setters raise it
        /// on every assignment, even when the value is unchanged.
        /// </summary>
        public string Version { get { return version; } set { if (value!=version) { version=value; if (PropertyChanged!=null) PropertyChanged(this,new PropertyChangedEventArgs("Version"));}}}
 
        public event PropertyChangedEventHandler PropertyChanged;
        private string version;

        /// <summary>
        /// Assigning this list raises no PropertyChanged, and UpdateFromDataString replaces the
        /// backing field directly. Listeners only learn of a new list through
        /// RaiseChangesFromDispatcherThread.
        /// </summary>
        public List<MidiPinConfig> PinConfigs { get { return pinConfigs; } set { pinConfigs = value; } }
        private List<MidiPinConfig> pinConfigs;
        private int turelmiIdo;
        public int TurelmiIdo { get { return turelmiIdo; } set { turelmiIdo = value;if (PropertyChanged!=null) PropertyChanged(this,new PropertyChangedEventArgs("TurelmiIdo"));}}
        private int egyszerreLeutheto;
        public int EgyszerreLeutheto { get { return egyszerreLeutheto; } set { egyszerreLeutheto = value;if (PropertyChanged!=null) PropertyChanged(this,new PropertyChangedEventArgs("EgyszerreLeutheto"));}}
        private int alsoHang;
        public int AlsoHang { get { return alsoHang; } set { alsoHang = value;if (PropertyChanged!=null) PropertyChanged(this,new PropertyChangedEventArgs("AlsoHang"));}}
        private int felsoHang;
        public int FelsoHang { get { return felsoHang; } set { felsoHang = value;if (PropertyChanged!=null) PropertyChanged(this,new PropertyChangedEventArgs("FelsoHang"));}}
        private bool pic0;
        public bool Pic0 { get { return pic0; } set { pic0 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Pic0")); } }
        private bool pic1;
        public bool Pic1 { get { return pic1; } set { pic1 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Pic1")); } }
        private bool pic2;
        public bool Pic2 { get { return pic2; } set { pic2 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Pic2")); } }
        private bool pic3;
        public bool Pic3 { get { return pic3; } set { pic3 = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Pic3")); } }



        /// <summary>
        /// TurelmiIdo starts at 1, while the other numeric settings start at 0 and the flags at
        /// false.
        /// </summary>
        public GongoraData() {
			TurelmiIdo=1;
		}
		
		/// <summary>
		/// Returns true only if the checksum matches. The properties and the pin list are
		/// overwritten before the check, so a false result still leaves the parsed values in place.
		/// </summary>
		public bool UpdateFromDataString(string s) {
			// Requires a leading 'r' and at least 270 characters: the marker plus 269 payload
			// characters, the last of which, at payload index 268, is read as the version.
			if (s.Length<269+1 || s[0]!='r') throw new CymeLio.Helpers.CymeLioException("Hibás adat");
			// Drops the 'r' so that every offset below counts from the first payload character.
			s=s.Substring(1);
			pinConfigs=new List<MidiPinConfig>();
			// Pin i takes the four characters at i*4 to i*4+3, for example pin 2 uses characters 8
			// to 11. Each char is cast to byte, which keeps only its low 8 bits.
			for (int i=0;i<64;i++) {
				MidiPinConfig pc=new MidiPinConfig() {
					HalkMs=(byte)s[i*4],
					HalkErtek=(byte)s[i*4+1],
					HangMs=(byte)s[i*4+2],
					HangErtek=(byte)s[i*4+3],
					PIC="PIC"+PinConfigExtensions[i].Item1.ToString(),
					Port=PinConfigExtensions[i].Item2,
					MIDIHang=PinConfigExtensions[i].Item3,
					Hang=PinConfigExtensions[i].Item4
				};
				pinConfigs.Add(pc);
			}
			
			
			// Characters 256 to 259 fill the four numeric settings, each ranging from 0 to 255.
			TurelmiIdo=(byte)s[256];
			EgyszerreLeutheto=(byte)s[257];
			AlsoHang=(byte)s[258];
			FelsoHang=(byte)s[259];
			// Only the exact value 0x01 sets a flag; any other byte value clears it.
			Pic0=((byte)s[260]==0x01);
			Pic1=((byte)s[261]==0x01);
			Pic2=((byte)s[262]==0x01);
			Pic3=((byte)s[263]==0x01);

			// validity check
			UInt16 csum=0;
			// Characters 264 and 265 are included in the sum but not otherwise read. UInt16
			// addition wraps silently, so the sum is taken modulo 0x10000, as CreateData does.
			for (int i=0;i<266;i++) csum+=(byte)s[i];
			// The stored checksum is big-endian: the high byte is at 266 and the low byte at 267,
			// so 0x12,0x34 gives 0x1234.
			int cs=(byte)s[266]*0x100+(byte)s[267];
			// Byte 268 is formatted in decimal with a "v" prefix, for example 7 becomes "v7".
			Version="v"+((byte)s[268]).ToString();
			return (csum==cs);
		}
		
		/// <summary>
		/// Raises the one change notification that neither the PinConfigs setter nor
		/// UpdateFromDataString raises. Call it after a parse so listeners reread the list.
		/// </summary>
		public void RaiseChangesFromDispatcherThread() {
			if (PropertyChanged!=null) PropertyChanged(this,new PropertyChangedEventArgs("PinConfigs"));
		}
		
		/// <summary>
		/// This class offers no string form for outgoing data; CreateData produces bytes instead.
		/// </summary>
		public string CreateDataString() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// The result has the same layout as the payload UpdateFromDataString reads, but it has no
		/// leading 'r' and no version byte at 268.
		/// </summary>
		public byte[] CreateData()
		{
			// Every byte starts at 0, including 266 and 267, so they add nothing when the loop
			// below sums the whole array.
			byte[] res = new byte[268];
			for (int i = 0; i < 64; i++)
			{
				res[i * 4] = PinConfigs[i].HalkMs;
				res[i * 4 + 1] = PinConfigs[i].HalkErtek;
				res[i * 4 + 2] = PinConfigs[i].HangMs;
				res[i * 4 + 3] = PinConfigs[i].HangErtek;
			}
			// Casting int to byte keeps the low 8 bits, so a value of 300 is sent as 44.
			res[256] = (byte)turelmiIdo;
			res[257] = (byte)EgyszerreLeutheto;
			res[258] = (byte)AlsoHang;
			res[259] = (byte)FelsoHang;
			res[260] = (byte)(Pic0 ? 1 : 0);
			res[261] = (byte)(Pic1 ? 1 : 0);
			res[262] = (byte)(Pic2 ? 1 : 0);
			res[263] = (byte)(Pic3 ? 1 : 0);
			// Bytes 264 and 265 are always 0xFF and count toward the checksum.
			res[264] = 0xFF;
			res[265] = 0xFF;
            // check sum
			int csum = 0;
			byte cc = 0;
			// Accumulates the sum as a carry count in cc and a low byte in csum. For a total of
			// 0x1234, cc ends at 0x12 and csum at 0x34.
			foreach (var c in res) {
				csum+=c;
				// Since each addend is at most 0xFF and csum stays below 0x100, one subtraction
				// per step keeps csum in range. The byte cc wraps after 255 carries, which matches
				// the UInt16 wrap in UpdateFromDataString.
				if (csum>=0x100) {csum-=0x100;cc++;}
			}
			// Stores the sum high byte first, the order that UpdateFromDataString expects.
			res[266]=cc;res[267]=(byte)csum;
			return res;
		}

		/// <summary>
		/// Routes through the Version setter, so listeners are notified when the value changes.
		/// </summary>
		public void setVersion(string version) {
			Version=version;
		}

		public string Serialize()
		{
			// Serializes the whole object, the pin list included, as XML via EntityHelper.
			// DeSerialize below reverses this.
			return EntityHelper.SerializeXml(this);
		}

		public static GongoraData DeSerialize(string s)
		{
			return EntityHelper.DeserializeEntityXml<GongoraData>(s);
		}
    }
}
