/*
 * Writes a tiny uncompressed XNB file by hand, with one type reader named
 * Scale.ZoomMapContentReader and a 3-by-2 map payload. It then loads the file through a
 * ContentManager and checks the size, start position and grid cells it reads back. NoGraphics
 * supplies the graphics service that the ContentManager asks for, without a real device.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Scale.Tests
{
    /// <summary>
    /// ZoomMapContentReader, reached through ContentManager.Load as GAME_ZoomMap loads a map.
    /// </summary>
    public class ZoomMapReaderTests
    {
        /// <summary>
        /// Answers only requests for IGraphicsDeviceService, returning itself with a null device,
        /// so loading can go ahead without graphics hardware.
        /// </summary>
        private class NoGraphics : IServiceProvider, IGraphicsDeviceService
        {
            public GraphicsDevice GraphicsDevice { get { return null; } }
#pragma warning disable CS0067
            public event EventHandler<EventArgs> DeviceCreated, DeviceDisposing, DeviceReset, DeviceResetting;
#pragma warning restore CS0067
            public object GetService(Type serviceType) { return serviceType == typeof(IGraphicsDeviceService) ? this : null; }
        }

        /// <summary>
        /// Writes an XNB 7-bit encoded integer: seven bits per byte, low bits first, with the high
        /// bit set while more bytes follow. For example, 1 becomes 0x01 and 200 becomes 0xC8 0x01.
        /// </summary>
        private static void Write7Bit(BinaryWriter w, int value)
        {
            while (value >= 0x80) { w.Write((byte)(value | 0x80)); value >>= 7; }
            w.Write((byte)value);
        }

        [Fact]
        public void ReadsCellsRowByRow()
        {
            MemoryStream payload = new MemoryStream();
            BinaryWriter p = new BinaryWriter(payload);
            // Width 3 and height 2 are written as shorts and start X 40 and start Y 24 as ints,
            // all little-endian, followed by one byte per cell, row by row.
            p.Write((short)3); p.Write((short)2); p.Write(40); p.Write(24);
            // Row 0: START, FULL+STOP, LEFT. Row 1: FULL, DOWN, FULL+GOAL.
            p.Write(new byte[] { 0x01, 0x83, 0x04, 0x80, 0x07, 0x82 });

            MemoryStream xnb = new MemoryStream();
            BinaryWriter w = new BinaryWriter(xnb, Encoding.UTF8);
            w.Write(Encoding.ASCII.GetBytes("XNBd")); w.Write((byte)5); w.Write((byte)0);
            // The size field is written as 0 for now and patched at the end, once the total length
            // is known.
            long sizeAt = xnb.Position; w.Write(0);
            // Declares one type reader: its name as a length-prefixed string, then version 0.
            Write7Bit(w, 1); w.Write("Scale.ZoomMapContentReader, Scale"); w.Write(0);
            // No shared resources follow. The root object's reader index is 1-based, so 1 means
            // the first reader and 0 would mean null.
            Write7Bit(w, 0); Write7Bit(w, 1);
            w.Write(payload.ToArray());
            // Seeks back to the placeholder and writes the total file length, header included.
            xnb.Position = sizeAt; w.Write((int)xnb.Length);

            string folder = Path.Combine(AppContext.BaseDirectory, "Content", "TestMaps");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "Map.xnb"), xnb.ToArray());

            // "TestMaps/Map" resolves under the Content root to the Map.xnb file written above.
            ZoomMap map = new ContentManager(new NoGraphics(), "Content").Load<ZoomMap>("TestMaps/Map");
            Assert.Equal(3, map.m_zmLargeur);
            Assert.Equal(2, map.m_zmHauteur);
            Assert.Equal(40, map.m_zmPosStartX);
            Assert.Equal(24, map.m_zmPosStartY);
            // The grids are indexed [row, column], so [1, 2] is the sixth cell byte, 0x82.
            Assert.Equal(MAP_CASE_CONTENT.START, map.m_zmGrilleContent[0, 0]);
            Assert.Equal(MAP_CASE_TYPE.FULL, map.m_zmGrilleType[0, 1]);
            Assert.Equal(MAP_CASE_CONTENT.STOP, map.m_zmGrilleContent[0, 1]);
            Assert.Equal(MAP_CASE_CONTENT.LEFT, map.m_zmGrilleContent[0, 2]);
            // That cell is LEFT without FULL in the payload, so its type reads as EMPTY.
            Assert.Equal(MAP_CASE_TYPE.EMPTY, map.m_zmGrilleType[0, 2]);
            Assert.Equal(MAP_CASE_CONTENT.DOWN, map.m_zmGrilleContent[1, 1]);
            Assert.Equal(MAP_CASE_CONTENT.GOAL, map.m_zmGrilleContent[1, 2]);
        }
    }
}
