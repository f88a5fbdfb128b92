using CymeLio.Helpers;
using Xunit;

namespace CymeLio.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void BinaryConversionKeepsToEightBits()
        {
            Assert.Equal("00000101", DeviceHelper.ToBinary(5));
            Assert.Equal("00000000", DeviceHelper.ToBinary(0));
            Assert.Equal("11111111", DeviceHelper.ToBinary(255));
            Assert.Equal("11111111", DeviceHelper.ToBinary(256));
            Assert.Equal("00000000", DeviceHelper.ToBinary(-1));
            Assert.Equal(5, DeviceHelper.FromBinary("00000101"));
            Assert.Equal(255, DeviceHelper.FromBinary("11111111"));
            Assert.Equal(1, DeviceHelper.FromBinary("100000001"));
            Assert.Equal(0, DeviceHelper.FromBinary(""));
        }

        [Fact]
        public void MissingPortFailsAndSearchFallsBackToOne()
        {
            DeviceManager device = new DeviceManager();
            Assert.False(device.selectAndTestPort(99));
            Assert.Equal(1, device.findAndSelectPort());
        }
    }
}
