/*
 * Round-trips each module's device frame through its data class. A sample object is built and
 * turned into a frame, which is prefixed where needed with the reply's leading command char and
 * parsed by a fresh object whose properties are then compared. The tests also cover rejection: an
 * undefined time zone byte, a corrupted Gongora checksum, truncated frames and a wrong prefix.
 * ClockReply is shared by the Alkony and Kongato clock tests, and SampleGongora and SampleHG are
 * internal so other tests can reuse them.
 */
using System;
using System.Collections.Generic;
using CymeLio.Helpers;
using CymeLio.Model;
using CymeLio.Modules.HG;
using Xunit;

namespace CymeLio.Tests
{
    public class FrameTests
    {
        // A clock reply: 30 s, 45 min, 13 h at 2-4, then 2026-12-14 at 8-10.
        private const string ClockReply = "xx\x1e\x2d\x0d\0\0\0\x0b\x0c\x0e";

        private static string Chars(byte[] bytes)
        {
            // Casts each byte to the char of the same value, giving the one-char-per-byte form the
            // parsers read.
            return new string(Array.ConvertAll(bytes, b => (char)b));
        }

        [Fact]
        public void AlkonyFrameReadsBackFixedTimesRegionDstAndTimeZone()
        {
            AlkonyData sent = new AlkonyData
            {
                Bekapcsolas = EnumBekapcsolasIdopontja.Fix, BeOra = 19, BePerc = 15,
                Kikapcsolas = EnumKikapcsolasIdopontja.Fix, KiOra = 6, KiPerc = 45,
                Orszagresz = EnumCountrySide.Kelet, Idoszamitas = EnumIdoszamitas.CsakTeli, Idozona = EnumIdozona.UTC2
            };
            string frame = sent.CreateDataString();
            // 34 chars is the full Alkony frame; the parser is then given it behind an 'a', as in
            // a device reply.
            Assert.Equal(34, frame.Length);

            AlkonyData read = new AlkonyData();
            Assert.True(read.UpdateFromDataString("a" + frame));
            Assert.Equal(EnumBekapcsolasIdopontja.Fix, read.Bekapcsolas);
            Assert.Equal(EnumKikapcsolasIdopontja.Fix, read.Kikapcsolas);
            // Fixed on and off times come back as zero-padded hour:minute text, so 6 and 45 read
            // as "06:45".
            Assert.Equal("19:15", read.BekapcsolasTelen);
            Assert.Equal("06:45", read.KikapcsolasNyaron);
            Assert.Equal(EnumCountrySide.Kelet, read.Orszagresz);
            Assert.Equal(EnumIdoszamitas.CsakTeli, read.Idoszamitas);
            Assert.Equal(EnumIdozona.UTC2, read.Idozona);

            // Sunset and sunrise clear the fixed times.
            AlkonyData napnyugta = new AlkonyData { Orszagresz = EnumCountrySide.Kozep, Idoszamitas = EnumIdoszamitas.CsakNyari };
            // The same read object is reused, so these asserts also show that a new frame
            // overwrites the earlier fixed hour instead of keeping it.
            Assert.True(read.UpdateFromDataString("a" + napnyugta.CreateDataString()));
            Assert.Equal(EnumBekapcsolasIdopontja.Napnyugta, read.Bekapcsolas);
            Assert.Equal(EnumKikapcsolasIdopontja.Napkelte, read.Kikapcsolas);
            Assert.Equal(0, read.BeOra);
            Assert.Equal(EnumCountrySide.Kozep, read.Orszagresz);
            Assert.Equal(EnumIdoszamitas.CsakNyari, read.Idoszamitas);
        }

        [Fact]
        public void AlkonyUndefinedTimeZoneThrowsAndClockIsRead()
        {
            char[] reply = ("a" + new AlkonyData().CreateDataString()).ToCharArray();
            // Index 5 of the prefixed reply is the byte the test treats as the time zone; 7 is a
            // value the parser rejects by throwing.
            reply[5] = (char)7;
            Assert.Throws<CymeLioException>(() => new AlkonyData().UpdateFromDataString(new string(reply)));

            AlkonyData data = new AlkonyData();
            data.SetDateTime(ClockReply);
            // The expected value is the local time assembled from the reply's second, minute, hour
            // and date fields.
            Assert.Equal(new DateTime(2026, 12, 14, 13, 45, 30), data.LocalActualTime);
        }

        private static KongatoData KongatoRoundTrip(KongatoData sent)
        {
            KongatoData read = new KongatoData();
            // Kongato replies are prefixed with 'k'. The helper asserts that the parse succeeds,
            // so each caller only checks properties.
            Assert.True(read.UpdateFromDataString("k" + sent.CreateDataString()));
            return read;
        }

        [Fact]
        public void KongatoFrameReadsBackFlagsTimingsAndOneBellGroup()
        {
            KongatoData sent = new KongatoData
            {
                ModM10 = true, NegyedUtesEltolas = true, EgeszUtesDupalazas = true, EjszakaiTiltas = false,
                ModSzoftveres = true, Idoszamitas = EnumIdoszamitas.CsakNyari, Idozona = EnumIdozona.UTC2,
                EjszakaElsoOraja = 20, NappalElsoOraja = 5, EltolasiIdo = 300, KalapacsMeghuzasiIdo = 400,
                DuplazasiIdoKoz = 150, NegyedKongatasiSzunet = 3000, EgeszKongatasiSzunet = 3500,
                HarangUtolengesiIdo = 90, HarangFelreveres = EnumHarangFelreveres.Felvaltva, HarangFelreverKI = 1000,
                FelreveresH2 = true, FelreveresH6 = true
            };

            KongatoData read = KongatoRoundTrip(sent);
            Assert.True(read.ModM10);
            Assert.True(read.NegyedUtesEltolas);
            // EgeszUtesEltolas and NegyedUtesDupalazas were left false in the sample, so these
            // asserts show that each flag is stored on its own.
            Assert.False(read.EgeszUtesEltolas);
            Assert.False(read.NegyedUtesDupalazas);
            Assert.True(read.EgeszUtesDupalazas);
            Assert.False(read.EjszakaiTiltas);
            Assert.True(read.ModSzoftveres);
            Assert.Equal(EnumIdoszamitas.CsakNyari, read.Idoszamitas);
            Assert.Equal(EnumIdozona.UTC2, read.Idozona);
            Assert.Equal(20, read.EjszakaElsoOraja);
            Assert.Equal(5, read.NappalElsoOraja);
            Assert.Equal(300, read.EltolasiIdo);
            Assert.Equal(400, read.KalapacsMeghuzasiIdo);
            Assert.Equal(150, read.DuplazasiIdoKoz);
            Assert.Equal(3000, read.NegyedKongatasiSzunet);
            Assert.Equal(3500, read.EgeszKongatasiSzunet);
            Assert.Equal(90, read.HarangUtolengesiIdo);
            Assert.Equal(1000, read.HarangFelreverKI);
            // H1-H4 go first; H5-H8 are sent only when H1-H4 are all off.
            Assert.True(read.FelreveresH2);
            Assert.False(read.FelreveresH1 || read.FelreveresH3 || read.FelreveresH4 || read.FelreveresH6);
            // Clearing H2 leaves H1–H4 all off, so the next frame carries H6 instead.
            sent.FelreveresH2 = false;
            read = KongatoRoundTrip(sent);
            Assert.True(read.FelreveresH6);
            Assert.False(read.FelreveresH5 || read.FelreveresH7 || read.FelreveresH8);

            // Loading night silence from the device also announces its inverse.
            List<string> raised = new List<string>();
            read = new KongatoData();
            read.PropertyChanged += (o, e) => raised.Add(e.PropertyName);
            read.UpdateFromDataString("k" + sent.CreateDataString());
            Assert.Contains("EjszakaNincsTiltas", raised);

            // Every HarangFelreveres mode must survive the frame, not only the Felvaltva used
            // above.
            foreach (EnumHarangFelreveres mod in new[] { EnumHarangFelreveres.Nincs, EnumHarangFelreveres.Egesz, EnumHarangFelreveres.Negyed, EnumHarangFelreveres.Felvaltva })
            {
                sent.HarangFelreveres = mod;
                Assert.Equal(mod, KongatoRoundTrip(sent).HarangFelreveres);
            }
        }

        [Fact]
        public void KongatoClockIsRead()
        {
            KongatoData data = new KongatoData();
            data.SetDateTime(ClockReply);
            // Kongato reads the same clock reply layout as Alkony and must give the same time.
            Assert.Equal(new DateTime(2026, 12, 14, 13, 45, 30), data.LocalActualTime);
        }

        internal static GongoraData SampleGongora()
        {
            // Only Pic1 and Pic3 are set, so the read must show Pic0 and Pic2 off.
            GongoraData data = new GongoraData { TurelmiIdo = 25, EgyszerreLeutheto = 4, AlsoHang = 40, FelsoHang = 90, Pic1 = true, Pic3 = true };
            data.PinConfigs = new List<MidiPinConfig>();
            // 64 pin configs with distinct timings: pin i gets HalkMs i + 1 and HangMs 200 - i, so
            // pin 9 reads back as 10 and 191.
            for (int i = 0; i < 64; i++)
                data.PinConfigs.Add(new MidiPinConfig { HalkMs = (byte)(i + 1), HalkErtek = 0x53, HangMs = (byte)(200 - i), HangErtek = 0x01 });
            return data;
        }

        [Fact]
        public void GongoraFrameReadsBackAndChecksItsChecksum()
        {
            // The reply is 'r', then the encoded configuration, then one version char; the parser
            // turns char 7 into the Version "v7".
            string reply = "r" + Chars(SampleGongora().CreateData()) + (char)7;
            GongoraData read = new GongoraData();
            Assert.True(read.UpdateFromDataString(reply));
            Assert.Equal("v7", read.Version);
            Assert.Equal(64, read.PinConfigs.Count);
            Assert.Equal(10, read.PinConfigs[9].HalkMs);
            Assert.Equal(0x53, read.PinConfigs[9].HalkErtek);
            Assert.Equal(191, read.PinConfigs[9].HangMs);
            Assert.Equal(0x01, read.PinConfigs[9].HangErtek);
            // The sample sets neither PIC nor MIDIHang, so these values come from how GongoraData
            // derives them for pin 9.
            Assert.Equal("PIC0", read.PinConfigs[9].PIC);
            Assert.Equal(50, read.PinConfigs[9].MIDIHang);
            Assert.Equal(25, read.TurelmiIdo);
            Assert.Equal(4, read.EgyszerreLeutheto);
            Assert.Equal(40, read.AlsoHang);
            Assert.Equal(90, read.FelsoHang);
            Assert.False(read.Pic0 || read.Pic2);
            Assert.True(read.Pic1 && read.Pic3);

            char[] changed = reply.ToCharArray();
            // Raising one char inside the body makes the checksum disagree; the parser then
            // returns false rather than throwing.
            changed[11]++;
            Assert.False(read.UpdateFromDataString(new string(changed)));

            // A reply cut to 268 chars is too short and throws, and so does a reply with any
            // prefix other than 'r'.
            Assert.Throws<CymeLioException>(() => read.UpdateFromDataString(reply.Substring(0, 268)));
            Assert.Throws<CymeLioException>(() => read.UpdateFromDataString("x" + reply.Substring(1)));
        }

        internal static HGData SampleHG()
        {
            // Several values sit near the byte limit. HarangozasokSzama is 65535, the largest
            // value two bytes can carry.
            return new HGData
            {
                InditohuzasSzam = 3, InditohuzasKezdet = 185, InditohuzasVeg = 40, GyorsitohuzasSzam = 7,
                GyorsitohuzasKezdet = 12, GyorsitohuzasVeg = 60, UzemihuzasKezdet = 5, UzemihuzasVeg = 70,
                Uzemmod = ModeEnum.ACMotorSzenzor, MeresiErzekenyseg = 150, LengetesiErzekenyseg = 30,
                UzemiZavarelnyomas = 220, LengesiFrekvencia = 198, Kulcs = 171, FekezeshuzasSzam = 2,
                FekezeshuzasHossz = 80, FekezesErzekenyseg = 20, FekezesEltolas = 240, MeresiFeszMax = 160,
                Hibaszamlalo = 300, HarangozasokSzama = 65535, LeallasokSzama = 2
            };
        }

        [Fact]
        public void HGFrameReadsBackSettingsAndCounters()
        {
            HGData sent = SampleHG();
            string frame = sent.CreateDataString();
            Assert.Equal(25, frame.Length);

            HGData read = new HGData();
            Assert.True(read.UpdateFromDataString(frame));
            // Writing the parsed object again must give the identical 25 chars, which checks every
            // position, not only the ones asserted below.
            Assert.Equal(frame, read.CreateDataString());
            Assert.Equal(3, read.InditohuzasSzam);
            Assert.Equal(185, read.InditohuzasKezdet);
            Assert.Equal(ModeEnum.ACMotorSzenzor, read.Uzemmod);
            Assert.Equal(171, read.Kulcs);
            Assert.Equal(240, read.FekezesEltolas);
            Assert.Equal(160, read.MeresiFeszMax);
            // 300 travels as high byte 1 and low byte 44.
            Assert.Equal(300, read.Hibaszamlalo);
            Assert.Equal(65535, read.HarangozasokSzama);
            Assert.Equal(2, read.LeallasokSzama);

            // A frame one char short of 25 must throw.
            Assert.Throws<CymeLioException>(() => read.UpdateFromDataString(frame.Substring(0, 24)));

            // SetMeasure overwrites the two readings the frame load just set: 198 and 160 become
            // 200 and 140.
            read.SetMeasure("\xc8\x8c");
            Assert.Equal(200, read.LengesiFrekvencia);
            Assert.Equal(140, read.MeresiFeszMax);
        }
    }
}
