/*
 * Loads particle generator templates and their sprites from a binary file, then runs copies of
 * those templates from a fixed-size pool. Ark_PartInit must be called first: it sizes the template
 * table and the pool, and allocates the sprite table that Ark_PartLoad fills.
 * Ark_PartStartGenerator copies a template into the first free pool slot and returns that slot.
 * Ark_PartStartRecursif starts a chained generator, or updates one in place, using values taken
 * from a source generator and one of its particles. Each frame, Ark_PartProcessGenerator runs the
 * pool and lowers its in-use count. Ark_PartProcessBoulette and Ark_PartDisplay work on the loaded
 * templates instead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Microsoft.Xna.Framework.Storage;



namespace LowLevel
{

    /// <summary>
    /// All state is static, so there is a single particle system at a time, and each Ark_PartInit
    /// call replaces the tables made by the previous one.
    /// </summary>
    static class CLASS_PARTICULE
    {
        /// <summary>
        /// Generator slots the enigma screen starts, named in PARTICULES.
        /// </summary>
        public enum PART_TYPE
        {
            /// <summary>
            /// Each member takes its value from a PARTICULES constant, so casting a member to int
            /// gives the number that is passed as _idx to Ark_PartStartGenerator(int).
            /// </summary>
            PART_ENIGMA = Scale.PARTICULES.EFFECT_BG_MODE_ENIGMA,
            PART_SCISSORS_L = Scale.PARTICULES.EFFECT_TREE_CUT_LEFT,
            PART_SCISSORS_R = Scale.PARTICULES.EFFECT_TREE_CUT_RIGHT
        }

        //------------------------------------------------//
        // 			      TABLEAU DE GENERATEUR	          //
        //------------------------------------------------//
        public static CLASS_GEN[] m_partGenerator; //generateur permanent
        /// <summary>
        /// This pool is filled with CLASS_GEN objects once in Ark_PartInit. Starting a generator
        /// reuses one of these objects and never allocates a new one, so the reference a caller
        /// gets back can later be handed to another start.
        /// </summary>
        static CLASS_GEN[] m_partGeneratorClone; //generateur temporaire
        static int m_partGeneratorSize;
        static int m_partGeneratorCloneSize;
        /// <summary>
        /// This is the count of loaded templates. Ark_PartStartGenerator(int),
        /// Ark_PartProcessBoulette and Ark_PartDisplay only go up to this count.
        /// </summary>
        public static int m_partGeneratorNb = 0;
        /// <summary>
        /// Pool slots from this index upward are never searched or processed. The value grows when
        /// a start appends past it, and Ark_PartProcessGenerator lowers it to one past the highest
        /// active slot.
        /// </summary>
        public static int m_partGeneratorHeapNb = 0;
        /// <summary>
        /// Each template's m_genSprHandler refers to this table counting from 1, so handler 1 means
        /// entry 0.
        /// </summary>
        static CLASS_SPR[] m_partSprRessource;
        static int m_partSprRessourceNb;
        //------------------------------------------------//




        //------------------------------------------------//
        // 			           PARTICULE INIT             //
        //------------------------------------------------//
        public static void Ark_PartInit(int _tableGenSize, int _tableGenCloneSize)
        {
            // génération de la table de générateur
            m_partGeneratorSize = _tableGenSize;
            // The table entries stay null until Ark_PartLoad puts a template in them, so the table
            // must be at least as large as the file's generator count.
            m_partGenerator = new CLASS_GEN[m_partGeneratorSize];
            m_partGeneratorNb = 0;
            m_partGeneratorHeapNb = 0;

            // génération de la table cloneuse
            m_partGeneratorCloneSize = _tableGenCloneSize;
            // Every pool slot gets an object now, because the start and process code reads the
            // flags of any slot below m_partGeneratorHeapNb without checking for null.
            m_partGeneratorClone = new CLASS_GEN[m_partGeneratorCloneSize];
            for (var i = 0; i < m_partGeneratorCloneSize; i++)
                m_partGeneratorClone[i] = new CLASS_GEN(null, -1);

            // table de ressource graphique
            m_partSprRessource = new CLASS_SPR[100];
            // Ark_PartLoad writes resource i into index i, so a file may list at most 100
            // resources.
            m_partSprRessourceNb = 0;

        }
        //------------------------------------------------//



        //------------------------------------------------//
        //           PARTICSYS LOAD PARTICLES		      //
        //------------------------------------------------//

        public static void Ark_PartLoad(string _path, string _fichier, ContentManager _content, SpriteBatch _spriteBatch)

        {

            // local

            String PATH;
            String wii_spr = null;

            // init font class
            CLASS_FNT X = new CLASS_FNT(null, _content, _spriteBatch);

            // _path is joined to the file name by plain concatenation and is also put in front of
            // each sprite name, so it needs its trailing separator.
            PATH = System.IO.Path.Combine(StorageContainer.TitleLocation, "Content/" + _path + _fichier);

            using (FileStream file = new FileStream(PATH, FileMode.Open, FileAccess.Read))
            using (BinaryReader reader = new BinaryReader(file, System.Text.Encoding.ASCII))
            {
                // The header is eight 32-bit words. Only the third (generator count) and the fifth
                // (resource count) are kept, and both pass through Ark_ToolsConvertEndianInt32.
                // The other words are read only to move the stream forward.
                reader.ReadInt32();
                reader.ReadInt32();
                int nbGen = CLASS_TOOLS.Ark_ToolsConvertEndianInt32(reader.ReadInt32());
                reader.ReadInt32();
                int nbRes = CLASS_TOOLS.Ark_ToolsConvertEndianInt32(reader.ReadInt32());
                reader.ReadInt32();
                reader.ReadInt32();
                reader.ReadInt32();

                for (int i = 0; i < nbRes; i++)
                {
                    // Each resource name is a fixed 64-character field. Because the reader uses
                    // ASCII, this field is exactly 64 bytes.
                    wii_spr = new string(reader.ReadChars(64));

                    // This counts the characters from the first null to the end, and Remove cuts
                    // them off. For example, with length 64 and the first null at 8, index is 56
                    // and Remove(8, 56) keeps the first 8 characters. The field must therefore
                    // contain at least one null, because IndexOf would otherwise return -1 and
                    // Remove would throw.
                    int index = wii_spr.Length - wii_spr.IndexOf('\0');
                    wii_spr = wii_spr.Remove(wii_spr.IndexOf('\0'), index);

                    if (wii_spr.EndsWith(".wiispr"))
                    {
                        // This removes the seven characters of ".wiispr", so "fire.wiispr" becomes
                        // "fire" before it is joined to _path for the content manager.
                        wii_spr = wii_spr.Remove(wii_spr.Length - 7, 7);
                    }

                    m_partSprRessource[i] = new CLASS_SPR(_path + wii_spr, _content, _spriteBatch);
                }
                // The count is set only after every sprite has loaded. If a load throws part way
                // through, the count keeps its earlier value.
                m_partSprRessourceNb = nbRes;

                // GENERATEURS

                for (int i = 0; i < nbGen; i++)
                {

                    // declare generateur
                    CLASS_GEN gen = new CLASS_GEN(null, -1);

                    // Each generator record is read field by field, in a fixed order and with a
                    // fixed size per field. The discarded reads skip words that are not used.
                    // Adding, removing or resizing any read moves every later field and all
                    // following records out of place.
                    reader.ReadInt32();
                    // This handle counts from 1 and is used below as m_partSprRessource[handler -
                    // 1], so it must be between 1 and the resource count for any generator whose
                    // type is not 13.
                    gen.m_genSprHandler = CLASS_TOOLS.Ark_ToolsConvertEndianInt32(reader.ReadInt32());
                    reader.ReadInt32();
                    reader.ReadInt32();
                    gen.m_genCoordX = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genCoordY = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genCoordZ = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genAngStart = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genAngStop = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genAngInc = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genAngCur = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genAngEcart = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    // The 16-bit reads consume two bytes each. Here they come in pairs, so the
                    // 32-bit fields that follow start on four-byte boundaries.
                    gen.m_genBoulItNb = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genFreq = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genFreqCur = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genTimeActif = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genTimePause = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genTimeCur = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genIterStart = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genBoulCount = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genType = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genBoulNbMax = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    reader.ReadInt16();
                    reader.ReadInt16();
                    gen.m_genZFar = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genZNear = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genZInc = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    // The mask 0x7FFFFFF keeps the low 27 bits of the stored flag word and clears
                    // the top five before the cast to FLG_GEN.
                    gen.m_genFlg = (FLG_GEN)(CLASS_TOOLS.Ark_ToolsConvertEndianUInt32(reader.ReadUInt32()) & 0x7FFFFFF);
                    reader.ReadInt32();
                    reader.ReadInt32();
                    gen.m_genGlobalFlag = CLASS_TOOLS.Ark_ToolsConvertEndianUInt32(reader.ReadUInt32());
                    gen.m_genGlobSpeed = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genGlobVariFreqV = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genGlobVariFreqH = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genGlobVariAmpV = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genGlobVariAmpH = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genGlobVariAmpProg = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScrLimitLeft = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScrLimitRight = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScrLimitUp = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScrLimitDown = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genGravVectX = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genGravVectY = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genGravAngle = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genGravForce = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    reader.ReadUInt32();
                    reader.ReadInt16();
                    gen.m_genBoulLife = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genBoulRotate = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genRotAxe = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genVectAxe = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genSpeedMin = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genSpeedMax = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genSpeedInc = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScaleXMin = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScaleYMin = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScaleXMax = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScaleYMax = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScaleIn = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genScaleOut = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genAlphaMin = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genAlphaMax = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genFadeIn = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genFadeOut = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genFrmStart = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genFrmStop = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genFrmLoop = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genFrmCur = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genAnmSpeed = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genAnmSpeedCur = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genCycFreq = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genCycNb = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genCycMask = CLASS_TOOLS.Ark_ToolsConvertEndianUInt16(reader.ReadUInt16());
                    reader.ReadInt16();
                    reader.ReadInt32();
                    gen.m_genRndFreq = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genRndBoulLife = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genRndCoordX = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genRndCoordY = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genRndAlpha = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genRndScale = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genRndAngle = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genRndSpeed = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genRndRotate = CLASS_TOOLS.Ark_ToolsConvertEndianFloat32(reader.ReadSingle());
                    gen.m_genRndFrame = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genRndCountPart = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genRndMaskOnce = CLASS_TOOLS.Ark_ToolsConvertEndianUInt16(reader.ReadUInt16());
                    gen.m_genRecInterFreq = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genRecInterNb = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genRecInterNbCur = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    // These three words are skipped to keep the stream in line with the record
                    // layout.
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    gen.m_genRecMaskBoulOrGen = CLASS_TOOLS.Ark_ToolsConvertEndianUInt32(reader.ReadUInt32());
                    gen.m_genRecStartMask = CLASS_TOOLS.Ark_ToolsConvertEndianUInt16(reader.ReadUInt16());
                    gen.m_genRecEndMask = CLASS_TOOLS.Ark_ToolsConvertEndianUInt16(reader.ReadUInt16());
                    gen.m_genRecInterMask = CLASS_TOOLS.Ark_ToolsConvertEndianUInt16(reader.ReadUInt16());
                    gen.m_genRecStartIdx = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genRecEndIdx = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    gen.m_genRecInterIdx = CLASS_TOOLS.Ark_ToolsConvertEndianInt16(reader.ReadInt16());
                    // These seven skipped words close the record, so the next iteration starts
                    // exactly at the following generator.
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();


                    // gestion des boulettes
                    if (gen.m_genType != 13)
                        gen.Ark_GenInitBoul(m_partSprRessource[gen.m_genSprHandler - 1]);


                    // A generator of type 13 skips Ark_GenInitBoul, and Ark_PartStartGenerator
                    // will not start it if m_genBoul is null. The whole table is filled before the
                    // chaining pass that follows, because every Ark_GenInitRecursif call receives
                    // the entire array.
                    m_partGenerator[i] = gen;

                }

                // génération finit
                m_partGeneratorNb = nbGen;

                // init des générateurs chainés
                for (int idxGen = 0; idxGen < nbGen; idxGen++)
                    m_partGenerator[idxGen].Ark_GenInitRecursif(m_partGenerator);

            }

        }
        //------------------------------------------------//




        //------------------------------------------------//
        //           PARTICSYS START PARTICLE		      //
        //------------------------------------------------//

        public static CLASS_GEN Ark_PartStartGenerator(int _idx)
        {

            // test si idx valide
            if ((_idx < 0) || (_idx >= m_partGeneratorNb))
                return null;

            // creation 
            return Ark_PartStartGenerator(m_partGenerator[_idx]);

        }

        /// <summary>
        /// The method does a first-fit search through the pool below m_partGeneratorHeapNb. If no
        /// slot is free, it appends one at the end. It returns the pool object itself, and returns
        /// null if the template has no particle array or the pool is full.
        /// </summary>
        public static CLASS_GEN Ark_PartStartGenerator(CLASS_GEN _genRef)

        {
            int freeSlot;
            int nbPart = 0;

            // A template with no particle array cannot be started, so the caller gets null and no
            // pool slot is used.
            if (_genRef.m_genBoul == null)
                return null;

            // chercher 1ere place libre
            freeSlot = -1;
            // A slot counts as free only if it is neither ACTIVE nor TOKILL, so a slot still
            // marked for killing is not reused yet.
            for (nbPart = 0; nbPart < m_partGeneratorHeapNb; nbPart++)
                if (((m_partGeneratorClone[nbPart].m_genFlg & FLG_GEN.ACTIVE) == 0) && ((m_partGeneratorClone[nbPart].m_genFlg & FLG_GEN.TOKILL) == 0))
                {
                    freeSlot = nbPart;
                    break;
                }

            // In this case the slot is appended at the end. Example: with a pool of size 4 and
            // m_partGeneratorHeapNb at 4, freeSlot becomes 4 and the count becomes 5, which is
            // over the size, so the count is set back to 4 and null is returned.
            if (freeSlot == -1)

            {
                // si pas de place libre, on se place sur le 1er libre du fin de tableau
                freeSlot = m_partGeneratorHeapNb;
                m_partGeneratorHeapNb++;

                //gestion si tableau plein
                if (m_partGeneratorHeapNb > m_partGeneratorCloneSize)
                {
                    //tableau plein
                    m_partGeneratorHeapNb = m_partGeneratorCloneSize; // avec un index corrigé
                    return null;
                }
            }

            // The template is copied into the reused slot first, and its flags are set afterwards.
            // This makes the clone ACTIVE with SEQSENS whatever the template's own flags were.
            m_partGeneratorClone[freeSlot].Ark_GenClone(_genRef);
            m_partGeneratorClone[freeSlot].m_genFlg |= FLG_GEN.ACTIVE;
            m_partGeneratorClone[freeSlot].m_genFlg |= FLG_GEN.SEQSENS;
            // GENREF is removed by subtraction only after checking that it is set. Subtracting a
            // bit that is not set would change other bits of the flag value.
            if ((m_partGeneratorClone[freeSlot].m_genFlg & FLG_GEN.GENREF) != 0)
                m_partGeneratorClone[freeSlot].m_genFlg -= FLG_GEN.GENREF;

            // The clone always starts at the template's start angle, with m_genTimeCur at -1,
            // whatever state the slot last had.
            m_partGeneratorClone[freeSlot].m_genAngCur = m_partGeneratorClone[freeSlot].m_genAngStart;
            m_partGeneratorClone[freeSlot].m_genTimeCur = -1;

            // The caller holds this reference but not the slot index. Once the generator stops
            // being ACTIVE, the same object can be given to another start.
            return m_partGeneratorClone[freeSlot]; // on retourne la ref obj, on ne connait pas l'idx ds le buffer

        }



        //------------------------------------------------//




        //------------------------------------------------//
        //           PARTICSYS START RECURSIVE          //
        //------------------------------------------------//
        public static CLASS_GEN Ark_PartStartRecursif(CLASS_GEN _generateurSrc, CLASS_GEN _generateurDst, CLASS_BOUL _boulette, ushort _mask, float _angle)
        // ushort _mask :   mask qui précise sur quels caractéristiques on doit cloner

        {
            // Each bit of _mask picks one step, with the values copied from _generateurSrc unless
            // noted. Bit 1 starts a pool copy of _generateurDst. Bit 2 places the result at the
            // particle's graphic position. Bit 4 adds _angle to the start angle of _generateurDst.
            // Bit 8 copies scale, bit 16 alpha, bit 32 flags, bit 64 speed and bit 128 the current
            // frame.
            CLASS_GEN newGen;
            newGen = _generateurDst;

            // The call is refused when _generateurDst is the source's own m_genRef. If both are
            // null, this also returns null.
            if (_generateurSrc.m_genRef == _generateurDst) // le meme genrer ne doit pas etre utiliser
                return null;

            // The render target is set on _generateurDst before any copy is made by the bit 1
            // start.
            if (_generateurDst != null)
                _generateurDst.m_genGphTarget = _generateurSrc.m_genGphTarget;

            // si pointeur vers un generateur
            if (_generateurDst != null)
            {
                //instanciation d'un nouveau générateur mais sans les boulette
                if ((_mask & 1) != 0)
                {
                    // When bit 1 is set, a pool copy is changed and the _generateurDst template is
                    // left alone, except for the target set above. When bit 1 is clear, every step
                    // below changes _generateurDst itself.
                    newGen = Ark_PartStartGenerator(_generateurDst);
                    if (newGen == null)
                        return null;
                }

                // car généré sur une boulette
                if ((_mask & 2) != 0)
                {

                    // _boulette is read only when bit 2 is set, so it may be null for masks that
                    // do not include bit 2.
                    newGen.m_genCoordX = _boulette.m_boulGph.m_gphX;
                    newGen.m_genCoordY = _boulette.m_boulGph.m_gphY;

                }

                // clone angles
                if ((_mask & 4) != 0)
                {
                    // The angle is relative to the destination's start angle. Example: _angle 90
                    // with m_genAngStart 45 gives a current angle of 135. Without bit 4 the
                    // current angle is simply reset to the start angle.
                    newGen.m_genAngCur = _angle + _generateurDst.m_genAngStart;
                }
                else
                {
                    newGen.m_genAngCur = _generateurDst.m_genAngStart;
                }

                // clone vitesse                
                if ((_mask & 64) != 0)
                {
                    newGen.m_genSpeedMin = _generateurSrc.m_genSpeedMin;
                    newGen.m_genSpeedMax = _generateurSrc.m_genSpeedMax;
                    newGen.m_genSpeedInc = _generateurSrc.m_genSpeedInc;
                }

                // clone scale
                if ((_mask & 8) != 0)
                {
                    newGen.m_genScaleXMin = _generateurSrc.m_genScaleXMin;
                    newGen.m_genScaleXMax = _generateurSrc.m_genScaleXMax;
                    newGen.m_genScaleYMin = _generateurSrc.m_genScaleYMin;
                    newGen.m_genScaleYMax = _generateurSrc.m_genScaleYMax;
                    newGen.m_genScaleIn = _generateurSrc.m_genScaleIn;
                    newGen.m_genScaleOut = _generateurSrc.m_genScaleOut;

                }

                // clone alpha
                if ((_mask & 16) != 0)
                {
                    newGen.m_genAlphaMin = _generateurSrc.m_genAlphaMin;
                    newGen.m_genAlphaMax = _generateurSrc.m_genAlphaMax;
                    newGen.m_genFadeIn = _generateurSrc.m_genFadeIn;
                    newGen.m_genFadeOut = _generateurSrc.m_genFadeOut;

                }

                // clone flags
                if ((_mask & 32) != 0)
                {
                    // This replaces every flag, including the ACTIVE and SEQSENS bits that
                    // Ark_PartStartGenerator set on a bit 1 copy, so the result has exactly the
                    // source's flags.
                    newGen.m_genFlg = _generateurSrc.m_genFlg;
                }

                // clone IMAGE NUMBER
                if ((_mask & 128) != 0)
                {
                    // Only the current frame is copied. The start, stop and loop frame limits stay
                    // those of the destination.
                    newGen.m_genFrmCur = _generateurSrc.m_genFrmCur;
                }

                // creation de boulette
                if ((_mask & 1) == 0)
                    newGen.Ark_GenCreateBoul(newGen.m_genBoulItNb);

            }

            // The result is either the pool copy (bit 1), _generateurDst itself, or null. When bit
            // 1 is clear, the destination first gets m_genBoulItNb new particles created in place.
            return newGen;
        }
        //------------------------------------------------//








        //------------------------------------------------//
        //           PARTICSYS KILL ALL BOULETTES	      //
        //------------------------------------------------//

        public static void Ark_PartKillAllGenerator()

        {
            // Every pool slot up to the in-use count is killed, and the count goes back to zero,
            // so the next start searches and appends from slot 0 again.
            for (int gen = 0; gen < m_partGeneratorHeapNb; gen++)
                m_partGeneratorClone[gen].Ark_GenKill();

            m_partGeneratorHeapNb = 0;
        }
        //------------------------------------------------//



        //------------------------------------------------//
        //           Kill all boulette from generators

        public static void Ark_PartKillAllBoulette()

        {
            // This loop kills only the templates' own particles and leaves running pool copies
            // alone.
            for (int gen = 0; gen < m_partGeneratorNb; gen++)
                m_partGenerator[gen].Ark_GenKillBoulette();


        }
        //------------------------------------------------//






        //------------------------------------------------//
        //           PARTICSYS PROCESS PARTICLE		      //
        //------------------------------------------------//

        public static void Ark_PartProcessGenerator()
        {
            // This tracks one past the highest ACTIVE slot. Example: if only slots 1 and 3 out of
            // 0 to 4 stay active, the count becomes 4. Slot 4 falls outside the range, while slots
            // 0 and 2 stay inside as free slots for the first-fit search.
            int maxGenActif = 0;

            for (int gen = 0; gen < m_partGeneratorHeapNb; gen++)

            {
                m_partGeneratorClone[gen].Ark_GenProcessGenerator();
                // The particle count is set to zero after each copy is processed, so every frame
                // starts counting from zero.
                m_partGeneratorClone[gen].m_genBoulCount = 0;

                if ((m_partGeneratorClone[gen].m_genFlg & FLG_GEN.ACTIVE) != 0)
                    maxGenActif = gen + 1;
            }

            // Slots above the new count are no longer processed or searched, and
            // Ark_PartStartGenerator can append into them again.
            m_partGeneratorHeapNb = maxGenActif; // on ajuste la taille du buffer d'entrée
        }
        //------------------------------------------------//


        //------------------------------------------------//
        //           PARTICSYS PROCESS PARTICLE		      //
        //------------------------------------------------//

        public static void Ark_PartProcessBoulette()
        {
            for (int gen = 0; gen < m_partGeneratorNb; gen++)
            {
                // Templates with a maximum of zero particles are skipped entirely. The others have
                // their count reset before processing.
                if (m_partGenerator[gen].m_genBoulNbMax > 0)
                {
                    m_partGenerator[gen].m_genBoulCount = 0;
                    m_partGenerator[gen].Ark_GenProcessBoulette();
                }
            }
        }
        //------------------------------------------------//




        //------------------------------------------------//
        // 			           TEST                       //
        //------------------------------------------------//

        public static void Ark_PartDisplay()
        {
            // Only the templates are drawn here. The pool copies are not drawn by this loop.
            for (int idx = 0; idx < m_partGeneratorNb; idx++)
                m_partGenerator[idx].Ark_GenDisplay();
        }
        //------------------------------------------------//


    }



}
