/*
 * Defines the exception type whose message the controllers show as their comment on device errors.
 * It also converts between a number and an eight-character string of '0' and '1' digits, most
 * significant bit first.
 */
using System;
using System.IO.Ports;

namespace CymeLio.Helpers
{
    public class CymeLioException : Exception
    {
        public CymeLioException(string message)
            : base(message)
        {
        }
    }

    public static class DeviceHelper
    {
        /// <summary>
        /// Tests weights from 128 down to 1 and subtracts each one that fits; for example, 5 gives
        /// "00000101", while 300 fills every place and gives "11111111".
        /// </summary>
        public static string ToBinary(long Decimal)
        {
            string BinaryResult = "";
            long i = 256;   // 8 bits
            while (i > 1)
            {
                i /= 2;

                if (Decimal >= i)
                {
                    BinaryResult += "1";
                    Decimal = Decimal - i;
                }
                else
                    BinaryResult += "0";
            }

            return BinaryResult;
        }

        /// <summary>
        /// Reads from the rightmost character with weights 1, 2, 4 and so on, and any character
        /// other than '1' counts as zero; for example, "101" gives 5, and an empty string gives 0.
        /// </summary>
        public static byte FromBinary(string bin)
        {
            int potenc = 1;
            int osszeg = 0;
            for (var i = bin.Length - 1; i >= 0; i--)
            {
                if (bin[i] == '1')
                    osszeg = osszeg + potenc;

                potenc = potenc * 2;
            }

            return (byte)osszeg;
        }
    }
}
