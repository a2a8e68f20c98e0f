using System;
using System.Buffers.Binary;

namespace LowLevel
{
    /// <summary>
    /// Shared random source, and the byte swaps that turn the big-endian values of the console
    /// data files into the little-endian ones BinaryReader reads.
    /// </summary>
    static class CLASS_TOOLS
    {
        public static Random m_random;

        public static void Ark_ToolsRandomInit()
        {
            m_random = new Random();
        }

        public static short Ark_ToolsConvertEndianInt16(short _value)
        {
            return BinaryPrimitives.ReverseEndianness(_value);
        }

        public static ushort Ark_ToolsConvertEndianUInt16(ushort _value)
        {
            return BinaryPrimitives.ReverseEndianness(_value);
        }

        public static int Ark_ToolsConvertEndianInt32(int _value)
        {
            return BinaryPrimitives.ReverseEndianness(_value);
        }

        public static uint Ark_ToolsConvertEndianUInt32(uint _value)
        {
            return BinaryPrimitives.ReverseEndianness(_value);
        }

        public static float Ark_ToolsConvertEndianFloat32(float _value)
        {
            return BitConverter.Int32BitsToSingle(BinaryPrimitives.ReverseEndianness(BitConverter.SingleToInt32Bits(_value)));
        }
    }
}
