/*
 * Checks three things: DeviceHelper's eight-bit binary text conversion in both directions, the
 * member list EnumerationExtension builds for a nullable enum, and DeviceManager's port handling
 * when the requested port is absent.
 */
using CymeLio.Helpers;
using CymeLio.Model;
using CymeLio.Model.Helpers;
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
            // Out-of-range inputs are clamped rather than wrapped: 256 gives all ones and -1 gives
            // all zeros.
            Assert.Equal("11111111", DeviceHelper.ToBinary(256));
            Assert.Equal("00000000", DeviceHelper.ToBinary(-1));
            Assert.Equal(5, DeviceHelper.FromBinary("00000101"));
            Assert.Equal(255, DeviceHelper.FromBinary("11111111"));
            // Nine digits are accepted, but only eight bits survive: the expected 1 is 257 reduced
            // to its low eight bits.
            Assert.Equal(1, DeviceHelper.FromBinary("100000001"));
            Assert.Equal(0, DeviceHelper.FromBinary(""));
        }

        [Fact]
        public void NullableEnumListsItsMembers()
        {
            // ProvideValue is called with a null service provider; the test expects the UTC1
            // member in second place.
            EnumerationExtension.EnumerationMember[] members = (EnumerationExtension.EnumerationMember[])new EnumerationExtension(typeof(EnumIdozona?)).ProvideValue(null);
            Assert.Equal(3, members.Length);
            Assert.Equal(EnumIdozona.UTC1, members[1].Value);
            Assert.Equal("Közép-európai idő, Budapest, UTC+1", members[1].Description);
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
