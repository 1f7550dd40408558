#!/usr/bin/env python3
"""Writes the game's placeholder content into src/Content/ (the output is committed):
- every texture the game loads, as a fully transparent .png of the size the code places it at,
  except box, a 1x1 opaque white pixel that the code stretches and tints as a fill;
- the silent XACT banks audio.xgs, Wave Bank.xwb and Sound Bank.xsb, in the layout MonoGame's
  XACT readers read, with the cues and lengths the game's flow needs;
- video.xnb, the pause video's placeholder (640x360, 10 s) for the VideoReader in stubs/Video.cs.
Fonts are not made here: Content.mgcb builds them from the .spritefont files.
"""
import os, struct, zlib

CONTENT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "src", "Content")


def write(name, data):
    path = os.path.join(CONTENT, name)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


def png(width, height, pixel=b"\0\0\0\0"):
    def chunk(kind, body):
        return struct.pack(">I", len(body)) + kind + body + struct.pack(">I", zlib.crc32(kind + body))
    rows = (b"\0" + pixel * width) * height
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 6, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows, 9)) + chunk(b"IEND", b""))


TEXTURES = {
    (1280, 720): ["upsell", "advisory", "lose", "background", "motel", "girls", "title", "MIROVIA/mirovia_back"]
                 + ["MIROVIA/cover (%d)" % a for a in range(56)],
    (80, 200): ["people/%d" % a for a in range(1, 31)] + ["people/special%d" % a for a in range(1, 6)],
    (300, 200): ["bills/%d" % a for a in range(1, 63)] + ["bills/t%d" % a for a in range(1, 5)],
    (200, 400): ["range"], (120, 300): ["man"], (800, 300): ["ask"], (400, 200): ["stats_back", "MIROVIA/mirovia_logo"],
    (600, 80): ["success", "failed", "out_of_time", "out_of_energy", "video_title"],
    (300, 60): ["a"], (300, 24): ["energybarbottom", "energybartop"], (80, 24): ["num_back"],
    (1024, 60): ["MIROVIA/mirovia_bar"], (600, 40): ["MIROVIA/mirovia_controls"],
    (256, 256): ["MIROVIA/mirovia_coin"], (24, 24): ["MIROVIA/mirovia_arrow"],
    (40, 40): ["control_a", "control_b", "control_x", "control_y", "back", "menu_pointer", "volume0", "volume1"],
}

# Audio: 16-bit mono PCM at 8000 Hz. Tracks of the wave bank, in seconds.
RATE = 8000
TRACKS = [0.2, 1, 2, 8]
CATEGORIES = ["Global", "Default", "Music"]
# Cue: (category, track, loop count). 255 loops for ever; the narration's 8 s wave plays 255 times,
# 2040 s, longer than the nineteen days of 6000 updates at 60 a second (1900 s).
CUES = {
    "title": (2, 1, 255), "game": (2, 1, 255), "Homeless Game": (1, 3, 254), "ask": (1, 1, 0),
    "dalsaza": (1, 2, 0), "advisory": (1, 2, 0), "click": (1, 0, 0), "nav": (1, 0, 0), "coin": (1, 0, 0),
}
VOLUME_0DB = 0xB4


def xgs():
    names = b"".join(n.encode() + b"\0" for n in CATEGORIES)
    head = 4 + 2 + 2 + 2 + 4 + 4 + 1 + 2 * 7 + 4 * 11
    cats_offset = head
    names_offset = cats_offset + 10 * len(CATEGORIES)
    out = b"XGSF" + struct.pack("<HHHIIB", 0, 42, 0, 0, 0, 0)
    out += struct.pack("<HHHHHHH", len(CATEGORIES), 0, 0, 0, 0, 0, 0)
    out += struct.pack("<11I", cats_offset, names_offset, 0, 0, 0, 0, names_offset, names_offset, 0, 0, 0)
    for _ in CATEGORIES:
        out += struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0, VOLUME_0DB, 0)
    return out + names


def xwb():
    waves = [b"\0" * (int(RATE * s) * 2) for s in TRACKS]
    header, bank = 4 + 4 + 4 + 5 * 8, 4 + 4 + 64 + 4 + 4 + 4 + 4 + 4
    meta_offset = header + bank
    data_offset = meta_offset + 24 * len(waves)
    data_length = sum(len(w) for w in waves)
    out = b"WBND" + struct.pack("<II", 46, 44)
    out += struct.pack("<10I", header, bank, meta_offset, 24 * len(waves), 0, 0, 0, 0, data_offset, data_length)
    out += struct.pack("<II", 0, len(waves)) + b"Wave Bank".ljust(64, b"\0") + struct.pack("<IIIII", 24, 64, 4, 0, 0)
    wave_format = 0 | 1 << 2 | RATE << 5 | 2 << 23 | 1 << 31
    position = 0
    for w in waves:
        out += struct.pack("<IIIIII", 0, wave_format, position, len(w), 0, 0)
        position += len(w)
    return out + b"".join(waves)


def xsb():
    names = list(CUES)
    name_table = b"".join(n.encode() + b"\0" for n in names)
    head = 4 + 2 + 2 + 2 + 4 + 4 + 1 + 2 * 4 + 1 + 2 * 3 + 4 * 10
    bank_names = head
    cue_names = bank_names + 64
    simple_cues = cue_names + len(name_table)
    sounds = simple_cues + 5 * len(names)
    sound_size, event_size = 10 + 9, 1 + 6 + 10
    events = sounds + sound_size * len(names)
    out = b"SDBK" + struct.pack("<HHHIIB", 0, 43, 0, 0, 0, 0)
    out += struct.pack("<HHHHBHHH", len(names), 0, 0, len(names), 1, len(names), len(name_table), 0)
    out += struct.pack("<10I", simple_cues, 0, cue_names, 0, 0, 0, bank_names, 0, 0, sounds)
    out += b"Wave Bank".ljust(64, b"\0") + name_table
    for i in range(len(names)):
        out += struct.pack("<BI", 0, sounds + sound_size * i)
    for i, name in enumerate(names):
        # A complex sound of one clip, whose one event plays a wave (event id 1, at time 0).
        out += struct.pack("<BHBhBHB", 1, CUES[name][0], VOLUME_0DB, 0, 0, 0, 1)
        out += struct.pack("<BIHH", VOLUME_0DB, events + event_size * i, 0, 0)
    for name in names:
        _, track, loops = CUES[name]
        out += struct.pack("<BIH", 1, 1, 0) + struct.pack("<BBHBBHH", 0, 0, track, 0, loops, 0, 0)
    return out


def xnb(reader, body):
    name = reader.encode()
    payload = bytes([1, len(name)]) + name + struct.pack("<i", 0) + bytes([0, 1]) + body
    return b"XNBd" + bytes([5, 0]) + struct.pack("<i", 10 + len(payload)) + payload


if __name__ == "__main__":
    for (width, height), assets in TEXTURES.items():
        for asset in assets:
            write(asset + ".png", png(width, height))
    write("box.png", png(1, 1, b"\xff\xff\xff\xff"))
    write("audio.xgs", xgs())
    write("Wave Bank.xwb", xwb())
    write("Sound Bank.xsb", xsb())
    write("video.xnb", xnb("Microsoft.Xna.Framework.Media.VideoReader, Homeless", struct.pack("<iii", 640, 360, 10000)))
