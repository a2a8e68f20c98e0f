/*
 * Builds a one-generator .wiipart file in big-endian order, loads it through CLASS_PARTICULE and
 * checks each field on m_partGenerator[0]. A second test runs the game, chains generator slot 1 to
 * slot 0 and waits until a clone of slot 0 turns active. Both tests change shared static particle
 * state, and the "Game" collection keeps them from running in parallel with the other tests in
 * that collection.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Reflection;
using LowLevel;
using Xunit;

namespace Scale.Tests
{
    /// <summary>
    /// Ark_PartLoad reads the big-endian .wiipart with a little-endian reader: every field must
    /// come out byte-swapped back to its value.
    /// </summary>
    [Collection("Game")]
    public class ParticleFileTests
    {
        [Fact]
        public void BigEndianFieldsReadBack()
        {
            // The file is a 32-byte header followed by one 356-byte generator record, and every
            // byte not written below stays zero.
            byte[] data = new byte[32 + 356];
            BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(8), 1);   // nbGen
            BinaryPrimitives.WriteInt32BigEndian(data.AsSpan(16), 0);  // nbRes
            // r is where the record starts, just after the header, so each offset below is
            // relative to the record.
            int r = 32;
            // The values are chosen so that a missed swap shows: 300 needs both bytes of the
            // short, -2 tests the sign, and 0x01020304 and 0xA1B2 have distinct bytes, so any
            // wrong byte order changes them.
            BinaryPrimitives.WriteSingleBigEndian(data.AsSpan(r + 16), 123.5f);   // CoordX
            BinaryPrimitives.WriteInt16BigEndian(data.AsSpan(r + 50), 300);       // Freq
            BinaryPrimitives.WriteInt16BigEndian(data.AsSpan(r + 56), -2);        // TimeActif
            BinaryPrimitives.WriteInt16BigEndian(data.AsSpan(r + 68), 13);        // Type: font, no sprite
            BinaryPrimitives.WriteInt16BigEndian(data.AsSpan(r + 70), 4);         // BoulNbMax
            BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(r + 88), 0x01020304); // Flg
            BinaryPrimitives.WriteUInt16BigEndian(data.AsSpan(r + 292), 0xA1B2);  // RndMaskOnce
            BinaryPrimitives.WriteInt16BigEndian(data.AsSpan(r + 322), -1);       // no chaining
            BinaryPrimitives.WriteInt16BigEndian(data.AsSpan(r + 324), -1);
            BinaryPrimitives.WriteInt16BigEndian(data.AsSpan(r + 326), -1);

            // The file goes under Content/TestParticules beside the test binaries, which matches
            // the "TestParticules/" folder passed to Ark_PartLoad.
            string folder = Path.Combine(AppContext.BaseDirectory, "Content", "TestParticules");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "Test.wiipart"), data);

            // Ark_PartInit is called before Ark_PartLoad, and the test depends on that order.
            CLASS_PARTICULE.Ark_PartInit(100, 1000);
            CLASS_PARTICULE.Ark_PartLoad("TestParticules/", "Test.wiipart", null, null);

            CLASS_GEN gen = CLASS_PARTICULE.m_partGenerator[0];
            Assert.Equal(123.5f, gen.m_genCoordX);
            Assert.Equal(300, gen.m_genFreq);
            Assert.Equal(-2, gen.m_genTimeActif);
            Assert.Equal(13, gen.m_genType);
            Assert.Equal(4, gen.m_genBoulNbMax);
            // m_genFlg is a FLG_GEN flags value, so it is cast to uint before comparing it with
            // the raw word that was written.
            Assert.Equal(0x01020304u, (uint)gen.m_genFlg);
            Assert.Equal(0xA1B2, gen.m_genRndMaskOnce);
        }

        [Fact]
        public void RepeatingSubEmitterInSlotZeroFires()
        {
            // m_partGeneratorClone is private and static, so it is read through reflection. The
            // final condition scans it for a clone whose m_genRef is slot 0.
            FieldInfo pool = typeof(CLASS_PARTICULE).GetField("m_partGeneratorClone", BindingFlags.NonPublic | BindingFlags.Static);
            // The steps run in order: wait one frame, set up and start slot 1, then wait for an
            // active clone of slot 0, with frameLimit 300 as the bound.
            GameDriver.Play(d => d.Until("first frame", () => true)
                .Do(() =>
                {
                    // Each particle of slot 1 starts a copy of slot 0 once, as chaining index 0 gives.
                    CLASS_GEN emitter = CLASS_PARTICULE.m_partGenerator[1];
                    // Chaining index 0 points at slot zero itself, which is the case this test
                    // covers.
                    emitter.m_genRecInterIdx = 0;
                    emitter.m_genRecInter = CLASS_PARTICULE.m_partGenerator[0];
                    emitter.m_genRecInterNb = 1;
                    emitter.m_genRecInterFreq = 1;
                    emitter.m_genRecInterMask = 1;
                    CLASS_PARTICULE.Ark_PartStartGenerator(1);
                })
                .Until("slot 0 started", () => Array.Exists((CLASS_GEN[])pool.GetValue(null), g => g.m_genRef == CLASS_PARTICULE.m_partGenerator[0] && (g.m_genFlg & FLG_GEN.ACTIVE) != 0)),
                frameLimit: 300);
        }
    }
}
