/*
 * Holds one pin: four raw bytes exchanged with the device, plus panel, port, MIDI note and label
 * metadata.
 */
namespace CymeLio.Model
{
    public class MidiPinConfig
    {
        public byte HalkMs { get; set; }
        public byte HalkErtek { get; set; }
        public byte HangMs { get; set; }
        public byte HangErtek { get; set; }
        public string PIC { get; set; }
        public string Port { get; set; }
        public int MIDIHang { get; set; }
        public string Hang { get; set; }
    }
}
