#!/usr/bin/env python3
"""Writes Scale's placeholder content and Content.mgcb (run from anywhere: python3 make_content.py).

Art is blank: one plain colour per texture, sized to the frame layout the code plays. Sounds are
silent XACT files in the layout MonoGame's AudioEngine, WaveBank and SoundBank read. The particle
file is the big-endian .wiipart CLASS_PARTICULE.Ark_PartLoad reads.
"""
import os, struct, zlib

HERE = os.path.dirname(os.path.abspath(__file__))
TEXTURES = (
    """LOGO/LOGO_Fendevia LOGO/LOGO_Pasta QuadNoir QuadBlanc TITLE/TITLE_Bg TITLE/TITLE_Logo
TITLE/TITLE_Start TITLE/TITLE_Start_contour TITLE/TITLE_Menu_new_game TITLE/TITLE_Menu_continue
TITLE/TITLE_Menu_credits TITLE/TITLE_Menu_purchase TITLE/TITLE_Cursor TITLE/TITLE_TextBox
TITLE/TITLE_A_button TITLE/TITLE_B_button CONT/CONT_Bg CONT/CONT_Menu_grassland CONT/CONT_Menu_cave
CONT/CONT_Menu_tree CONT/CONT_Menu_sky CONT/CONT_Menu_space CONT/CONT_Menu_city CONT/CONT_Tresor
CONT/CONT_Clear CREDITS/CREDITS_Bg INTRO/INTRO_Bg1-1 INTRO/INTRO_Bg1-2 INTRO/INTRO_Bg2-1
INTRO/INTRO_Bg2-2 INTRO/INTRO_Bg3 INTRO/INTRO_LetsGo OUTRO/OUTRO_Bg1 OUTRO/OUTRO_Bg2
OUTRO/OUTRO_A_button END/END_Bg1 END/END_Bg2 GAME/Interface/GAME_It_Pause GAME/Interface/GAME_It_Saving
GAME/Interface/GAME_It_Energy GAME/Interface/GAME_It_Picto_zoom GAME/Interface/GAME_It_Jauge
GAME/Interface/GAME_It_Jauge_pattern GAME/Interface/GAME_It_Jauge_pattern_full
GAME/Interface/GAME_It_Jauge_glow GAME/Interface/GAME_It_Tresor GAME/Interface/GAME_It_Win_1
GAME/Interface/GAME_It_Win_2 GAME/Interface/GAME_It_Lose_1 GAME/Interface/GAME_It_Lose_2
GAME/Interface/GAME_It_TextBox GAME/Interface/GAME_It_Mask_Lumiere GAME/Scan/GAME_Sc_Curseur
GAME/Scan/GAME_Sc_Blur_zoom GAME/Scan/GAME_Sc_A_button GAME/Scan/GAME_Sc_Action_zoom
GAME/Backgrounds/GAME_BG_degrade GAME/Backgrounds/GAME_BG_house GAME/Backgrounds/GAME_BG_prairie
GAME/Backgrounds/GAME_BG_caves GAME/Backgrounds/GAME_BG_tree GAME/Backgrounds/GAME_BG_sky
GAME/Backgrounds/GAME_BG_space GAME/Backgrounds/GAME_BG_ville GAME/Backgrounds/GAME_BG_night_tree
GAME/Backgrounds/GAME_BG_night""".split()
    + ["GAME/Backgrounds/GAME_BG_intro_lvl_%d" % i for i in range(7)]
    + ["GAME/Tiles/GAME_Bk%d" % i for i in range(1, 9)]
    + ["GAME/Tiles/GAME_Bk_" + n for n in """enigma light destruk ice water cloud pic_bas pic_haut spring ladder
toxic1 toxic2 sign sign_deco sign_deco_B exit end exit_deco end_deco tree_wood tree_wood_down tree_leaves
tree_leaves_deco tree_cut_off tree_cut_on checkpoint checkpoint_deco treasure""".split()]
    + ["GAME/Cat/GAME_Cat_" + n for n in """idle walk run spin_walk spin_run crouch hit_crouch jump fall
ladder_idle ladder_climb meow hit drowned drowned_return dead win toxic scan""".split()]
    + ["GAME/Enemies/%s/GAME_%s_%s" % (e, e, a) for e, acts in [
        ("Acorn", "move die"), ("Alien", "move attack die"), ("Apple", "move die"), ("Bird", "move attack die"),
        ("Box", "move die"), ("Chestnut", "move die"), ("Cosmocat", "move die"), ("Duck", "move die"),
        ("Ducksoldier", "move die"), ("Flower", "move die"), ("Ghost", "move attack die"), ("Hedgehog", "move die"),
        ("Mouse", "move attack jump die"), ("MrHat", "move die"), ("Mushroom", "move die"), ("Pig", "move attack die"),
        ("Robot", "move attack jump die"), ("Rockhead", "move die"), ("Spacecow", "move attack die"),
        ("Trunk", "move die"), ("WeatherMachine", "move"), ("Bulldog", "move attack die"),
        ("Boss", "move attack jump die")] for a in acts.split()]
    + ["GAME/Enigma/GAME_Enigma_" + n for n in """Bg Switch Cut Rockhead Mushroom SnowMatic Light Treasure QTE
QTE_big Number_cursor Number_figures Number_arrows Left_button Right_button Up_button Down_button A_button
B_button X_button Y_button Action_switch Action_cut Action_answer Action_eradicate Action_turnon Action_open
Quit""".split()]
    + ["GAME/Enigma/GAME_Enigma_Lvl%d-%d" % (l, k) for l in range(1, 7) for k in range(1, 4)]
    + ["GAME/Zoom/GAME_Zoom_" + n for n in """Square_full Square_start Square_goal Square_stop_1 Square_stop_2
Square_arrows_1 Square_arrows_2 Square_help cursor Timer Escape cursor_arrows radar Goal_exclamation Goal_A
shade Mini_fond Mini_marqueur Mini_bordure""".split()]
)

CUES = """MUS_CREDITS MUS_GAME_Cave MUS_GAME_City MUS_GAME_Enigme_NoTimer MUS_GAME_Enigme_Timer MUS_GAME_Intro
MUS_GAME_Lose MUS_GAME_Sky MUS_GAME_Space MUS_GAME_Tree MUS_GAME_Tuto_Prairie MUS_GAME_Win MUS_TITLE SFX_GAME_Back
SFX_GAME_Cat_hit SFX_GAME_Cat_hit_plus SFX_GAME_Cat_jump SFX_GAME_Cat_jump_spring SFX_GAME_Cat_ladder
SFX_GAME_Cat_maou SFX_GAME_Cat_plouf SFX_GAME_Cat_run SFX_GAME_Checkpoint SFX_GAME_Enemy_hit_bulldog
SFX_GAME_Enemy_hit_pig SFX_GAME_Enemy_hit_spacecow SFX_GAME_Enemy_kill SFX_GAME_Enemy_kill_bird
SFX_GAME_Enemy_kill_bulldog SFX_GAME_Enemy_kill_duck SFX_GAME_Enemy_kill_flower SFX_GAME_Enemy_kill_ghost
SFX_GAME_Enemy_kill_mouse SFX_GAME_Enemy_kill_pig SFX_GAME_Enemy_kill_robot SFX_GAME_Enemy_kill_rockhead
SFX_GAME_Enemy_kill_spacecow SFX_GAME_Energy SFX_GAME_Enigma_tictic SFX_GAME_Enigma_tree_cut
SFX_GAME_Enigma_tree_fall SFX_GAME_Enigma_win SFX_GAME_Enigma_win_energy SFX_GAME_Enigma_wrong
SFX_GAME_Jauge_full SFX_GAME_Pause SFX_GAME_Scan_loupe SFX_GAME_Scan_move SFX_GAME_Sign SFX_GAME_Tile_break
SFX_GAME_Zoom SFX_GAME_Zoom2 SFX_GAME_Zoom_good_pixel SFX_GAME_Zoom_move SFX_GAME_Zoom_stop SFX_GAME_Zoom_timer
SFX_IT_Back SFX_IT_Pouic SFX_IT_Validate SFX_LOGO_fendevia""".split()

PARTICLE_TEXTURE = "PART_Blank"
FULL = (1280, 720)


def size_of(name):
    """(width, height) that keeps the code's frame arithmetic whole for this texture."""
    base = name.split("/")[-1]
    full_screen = ("LOGO_", "TITLE_Start", "TITLE_Bg", "CONT_Bg", "CREDITS_Bg", "INTRO_Bg", "OUTRO_Bg",
                   "END_Bg", "GAME_BG_intro_lvl_", "GAME_It_Pause", "GAME_Sc_Blur_zoom", "GAME_Enigma_Bg",
                   "GAME_Zoom_shade", "GAME_Zoom_Mini_bordure")
    if base in ("INTRO_Bg2-1", "INTRO_Bg2-2"):
        return (4 * 1280, 720)
    if base == "GAME_Enigma_Cut":
        return (2 * 1280, 720)
    if base.startswith(full_screen):
        return FULL
    table = {
        "GAME_BG_degrade": (16, 720), "GAME_BG_house": (3656, 1400), "QuadNoir": (16, 16), "QuadBlanc": (16, 16),
        "TITLE_Logo": (512, 160), "TITLE_TextBox": (750, 344), "GAME_It_TextBox": (750, 344),
        "INTRO_LetsGo": (512, 128), "GAME_It_Jauge": (3 * 360, 88), "GAME_It_Jauge_glow": (5 * 205, 25),
        "GAME_It_Jauge_pattern": (184, 96), "GAME_It_Jauge_pattern_full": (184, 96), "GAME_It_Energy": (192, 64),
        "GAME_It_Tresor": (128, 64), "GAME_It_Win_1": (858, 200), "GAME_It_Win_2": (566, 102),
        "GAME_It_Lose_1": (796, 200), "GAME_It_Lose_2": (566, 102), "GAME_It_Mask_Lumiere": (512, 512),
        "GAME_Sc_Action_zoom": (200, 120), "GAME_Enigma_Number_figures": (640, 64),
        "GAME_Enigma_Number_arrows": (128, 64), "GAME_Enigma_Action_switch": (129, 46),
        "GAME_Enigma_Action_cut": (122, 72), "GAME_Enigma_Quit": (129, 46), "GAME_Zoom_Escape": (256, 128),
        "GAME_Zoom_Square_arrows_1": (4 * 56, 56), "GAME_Zoom_Square_arrows_2": (4 * 56, 56),
        "GAME_Zoom_cursor_arrows": (4 * 96, 96), "GAME_Zoom_radar": (8 * 64, 64),
        "GAME_Cat_dead": (600, 600), "GAME_Cat_win": (600, 600),
        "GAME_Bk_ice": (4 * 88, 88), "GAME_Bk_water": (4 * 88, 88), "GAME_Bk_spring": (3 * 88, 88),
        "GAME_Bk_checkpoint_deco": (5 * 200, 200), "GAME_Bk_sign_deco": (120, 120),
        "GAME_Bk_sign_deco_B": (120, 120), "GAME_Bk_exit_deco": (200, 200), "GAME_Bk_end_deco": (200, 200),
        "GAME_Bk_tree_leaves_deco": (120, 120),
    }
    if base in table:
        return table[base]
    if base.startswith("GAME_Enigma_Action_"):
        return (200, 120)
    if base.startswith("CONT_Menu_"):
        return (3 * 256, 128)
    if base.startswith("TITLE_Menu_"):
        return (96, 48)
    if base.startswith("GAME_BG_"):
        return (4096, 1440)
    if base.startswith("GAME_Bk"):
        return (88, 88)
    if base.startswith("GAME_Cat_"):
        return (2 * 300, 300)
    if "/Enemies/" in name:
        return (2 * 200, 200)
    if base in ("GAME_Enigma_Switch", "GAME_Enigma_SnowMatic"):
        return (400, 200)
    if base in ("GAME_Enigma_Light", "GAME_Enigma_Treasure") or base.startswith("GAME_Enigma_Lvl"):
        return (600, 200)
    if base == "GAME_Enigma_Mushroom":
        return (800, 200)
    if base.startswith("GAME_Enigma_"):
        return (200, 200) if base in ("GAME_Enigma_Rockhead", "GAME_Enigma_QTE_big") else (64, 64)
    if base.startswith("GAME_Zoom_"):
        return (56, 56)
    return (64, 64)


# Overlays drawn over a whole screen stay see-through, so what lies under them still shows.
OVERLAYS = ("TITLE_Start", "TITLE_Start_contour", "GAME_It_Pause", "GAME_Sc_Blur_zoom", "GAME_Zoom_shade",
            "GAME_Zoom_Mini_bordure", "INTRO_Bg1-2", "INTRO_Bg2-2", "GAME_It_Mask_Lumiere")


def colour_of(name):
    base = name.split("/")[-1]
    if base == "QuadNoir":
        return (0, 0, 0, 255)
    if base == "QuadBlanc":
        return (255, 255, 255, 255)
    if base in OVERLAYS:
        return (255, 255, 255, 40)
    for key, rgba in (("/Tiles/", (150, 100, 60, 255)), ("/Cat/", (240, 150, 40, 255)),
                      ("/Enemies/", (200, 40, 40, 255)), ("/Backgrounds/", (40, 60, 110, 255)),
                      ("/Zoom/", (90, 200, 120, 255)), ("/Enigma/", (120, 90, 200, 255)),
                      ("Particules/", (255, 255, 200, 255))):
        if key in name:
            return rgba
    if "_Bg" in base or base.startswith("LOGO_"):
        # Each screen's picture gets its own dark colour, so one screen is told from another.
        h = zlib.crc32(base.encode())
        return (40 + h % 90, 40 + (h >> 8) % 90, 40 + (h >> 16) % 90, 255)
    return (200, 200, 210, 255)


def png(width, height, rgba):
    row = b"\0" + bytes(rgba) * width
    raw = zlib.compress(row * height, 9)

    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data) & 0xFFFFFFFF)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 6, 0, 0, 0))
            + chunk(b"IDAT", raw) + chunk(b"IEND", b""))


def write(rel, data):
    path = os.path.join(HERE, rel)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


# ---------------------------------------------------------------- sounds (XACT)
CATEGORIES = ["Global", "Default", "Music", "MusicEnigma"]
BANK = b"PIXEL_WaveBank"
VOLUME_0DB = 180


def category_of(cue):
    if cue.startswith("MUS_GAME_Enigme_"):
        return 3
    return 2 if cue.startswith("MUS_") else 1


def xgs():
    head_size = 77
    cats = b"".join(struct.pack("<BHHBHBB", 255, 0, 0, 0, 0xFFFF, VOLUME_0DB, 2 if i else 0)
                    for i in range(len(CATEGORIES)))
    names = b"".join(n.encode() + b"\0" for n in CATEGORIES)
    cats_at, names_at = head_size, head_size + len(cats)
    end = names_at + len(names)
    head = (b"XGSF" + struct.pack("<HHHIIB", 45, 42, 0, 0, 0, 1)
            + struct.pack("<HHHHHHH", len(CATEGORIES), 0, 0, 0, 0, 0, 0)
            + struct.pack("<II", cats_at, end) + struct.pack("<IIII", 0, 0, 0, 0)
            + struct.pack("<IIIII", names_at, end, 0, 0, 0))
    assert len(head) == head_size
    return head + cats + names


def xwb():
    silence = b"\0" * 4410                       # 0.1 s of 16-bit mono at 22050 Hz
    fmt = 0 | (1 << 2) | (22050 << 5) | (2 << 23) | (1 << 31)
    seg0_at, seg1_at = 52, 52 + 84
    data_at = seg1_at + 24
    head = b"WBND" + struct.pack("<ii", 46, 44)
    segs = [(seg0_at, 84), (seg1_at, 24), (0, 0), (0, 0), (data_at, len(silence))]
    head += b"".join(struct.pack("<ii", o, l) for o, l in segs)
    seg0 = struct.pack("<ii", 0, 1) + BANK.ljust(64, b"\0") + struct.pack("<iii", 24, 64, 4)
    seg1 = struct.pack("<iiiiii", 0, fmt - (1 << 32), 0, len(silence), 0, 0)
    return head + seg0 + seg1 + silence


def xsb():
    head_size = 74
    names = b"".join(c.encode() + b"\0" for c in CUES)
    banks_at = head_size
    cues_at = banks_at + 64
    sounds_at = cues_at + 5 * len(CUES)
    names_at = sounds_at + 12 * len(CUES)
    cues = b"".join(struct.pack("<BI", 0, sounds_at + 12 * i) for i in range(len(CUES)))
    sounds = b"".join(struct.pack("<BHBhBHHB", 0, category_of(c), VOLUME_0DB, 0, 0, 12, 0, 0) for c in CUES)
    head = (b"SDBK" + struct.pack("<HHHIIB", 46, 43, 0, 0, 0, 1)
            + struct.pack("<HHHHBHHH", len(CUES), 0, 0, len(CUES), 1, len(CUES), len(names), 0)
            + struct.pack("<IIIIIIIIII", cues_at, 0, names_at, 0, 0, 0, banks_at, 0, 0, 0))
    assert len(head) == head_size
    return head + BANK.ljust(64, b"\0") + cues + sounds + names


# ---------------------------------------------------------------- particles (.wiipart)
GEN_COUNT = 33            # slots 1..32 are started by the code; slot 0 is never used


def generator():
    r = bytearray(356)

    def put(fmt, off, *v):
        struct.pack_into(">" + fmt, r, off, *v)
    put("i", 4, 1)                                    # SprHandler: resource 1
    put("fff", 28, 0.0, 360.0, 37.0)                  # AngStart, AngStop, AngInc
    put("h", 48, 1); put("h", 50, 4)                  # BoulItNb, Freq
    put("h", 56, 40); put("h", 58, -1)                # TimeActif, TimePause: ends by itself
    put("h", 68, 0); put("h", 70, 20)                 # Type, BoulNbMax
    put("fff", 76, 500.0, 500.0, 0.0)                 # ZFar, ZNear, ZInc
    put("f", 104, 1.0)                                # GlobSpeed
    put("ffff", 124, -10000.0, 10000.0, -10000.0, 10000.0)
    put("h", 162, 30)                                 # BoulLife
    put("fff", 176, 2.0, 4.0, 0.0)                    # SpeedMin, SpeedMax, SpeedInc
    put("ffffff", 188, 0.25, 0.25, 0.25, 0.25, 0.0, 0.0)
    put("ffff", 212, 255.0, 255.0, 0.0, 0.0)          # AlphaMin, AlphaMax, FadeIn, FadeOut
    put("hhhh", 228, 0, 0, 0, 0)                      # FrmStart, FrmStop, FrmLoop, FrmCur
    put("ff", 236, 1.0, 0.0)                          # AnmSpeed, AnmSpeedCur
    put("hhh", 322, -1, -1, -1)                       # no chained generators
    return bytes(r)


def wiipart():
    head = struct.pack(">iiiiiiii", 0, 0, GEN_COUNT, 0, 1, 0, 0, 0)
    res = (PARTICLE_TEXTURE + ".wiispr").encode().ljust(64, b"\0")
    return head + res + generator() * GEN_COUNT


# ---------------------------------------------------------------- zoom maps (.xnb)
FULL_CELL = 0x80
START, GOAL, STOP = 1, 2, 3
# GAME_Lvl_{level}_Map_{enigma}[-k]: a corridor from START to GOAL, walls of STOP above and below.
ZOOM_MAPS = ["0_Map_0", "1_Map_4-0", "2_Map_4", "2_Map_5-0", "3_Map_4", "3_Map_5-0", "4_Map_4", "5_Map_4",
             "6_Map_4"] + ["%d_Map_%d" % (level, treasure) for level in range(1, 7) for treasure in (1, 2, 3)]


def zoom_map():
    width, height = 7, 3
    cells = bytearray([FULL_CELL | STOP] * width + [FULL_CELL] * width + [FULL_CELL | STOP] * width)
    cells[width] |= START
    cells[2 * width - 1] |= GOAL
    return struct.pack("<hhii", width, height, 8, 8) + bytes(cells)


def xnb(payload, reader):
    def seven_bit(n):
        out = b""
        while n >= 0x80:
            out += bytes([(n & 0x7F) | 0x80])
            n >>= 7
        return out + bytes([n])
    body = seven_bit(1) + seven_bit(len(reader)) + reader.encode() + struct.pack("<i", 0) + seven_bit(0) \
        + seven_bit(1) + payload
    return b"XNBd" + bytes([5, 0]) + struct.pack("<I", 10 + len(body)) + body


# ---------------------------------------------------------------- fonts
FONTS = {"GAME/Font/GAME_TextBox": 20, "GAME/Font/GAME_Timer": 32, "tmp/hop": 12}


def spritefont(size):
    return """<?xml version="1.0" encoding="utf-8"?>
<XnaContent xmlns:Graphics="Microsoft.Xna.Framework.Content.Pipeline.Graphics">
  <Asset Type="Graphics:FontDescription">
    <FontName>/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf</FontName>
    <Size>%d</Size>
    <Spacing>0</Spacing>
    <UseKerning>true</UseKerning>
    <Style>Regular</Style>
    <DefaultCharacter>?</DefaultCharacter>
    <CharacterRegions>
      <CharacterRegion><Start>&#32;</Start><End>&#126;</End></CharacterRegion>
      <CharacterRegion><Start>&#160;</Start><End>&#255;</End></CharacterRegion>
    </CharacterRegions>
  </Asset>
</XnaContent>
""" % size


def main():
    mgcb = ["#----------------------------- Global Properties ----------------------------#", "",
            "/outputDir:bin/$(Platform)", "/intermediateDir:obj/$(Platform)", "/platform:DesktopGL",
            "/config:", "/profile:Reach", "/compress:False", "",
            "#-------------------------------- References --------------------------------#", "",
            "#---------------------------------- Content ---------------------------------#", ""]
    textures = TEXTURES + ["Particules/" + PARTICLE_TEXTURE]
    for name in textures:
        w, h = size_of(name)
        write(name + ".png", png(w, h, colour_of(name)))
        mgcb += ["#begin %s.png" % name, "/importer:TextureImporter", "/processor:TextureProcessor",
                 "/processorParam:ColorKeyEnabled=False", "/processorParam:GenerateMipmaps=False",
                 "/processorParam:PremultiplyAlpha=False", "/processorParam:ResizeToPowerOfTwo=False",
                 "/processorParam:MakeSquare=False", "/processorParam:TextureFormat=Color",
                 "/build:%s.png" % name, ""]
    for name, size in FONTS.items():
        write(name + ".spritefont", spritefont(size).encode())
        mgcb += ["#begin %s.spritefont" % name, "/importer:FontDescriptionImporter",
                 "/processor:FontDescriptionProcessor", "/processorParam:PremultiplyAlpha=False",
                 "/processorParam:TextureFormat=Compressed", "/build:%s.spritefont" % name, ""]
    write("Sounds/PIXEL_Sounds.xgs", xgs())
    write("Sounds/PIXEL_WaveBank.xwb", xwb())
    write("Sounds/PIXEL_SoundBank.xsb", xsb())
    write("Particules/Particules.wiipart", wiipart())
    for name in ZOOM_MAPS:
        write("GAME/Levels/GAME_Lvl_%s.xnb" % name, xnb(zoom_map(), "Scale.ZoomMapContentReader, Scale"))
    copies = ["Sounds/PIXEL_Sounds.xgs", "Sounds/PIXEL_WaveBank.xwb", "Sounds/PIXEL_SoundBank.xsb",
              "Particules/Particules.wiipart"]
    levels = os.path.join(HERE, "GAME", "Levels")
    if os.path.isdir(levels):
        copies += sorted("GAME/Levels/" + f for f in os.listdir(levels))
    for c in copies:
        mgcb += ["#begin " + c, "/copy:" + c, ""]
    write("Content.mgcb", "\n".join(mgcb).encode())


if __name__ == "__main__":
    main()
