#!/usr/bin/env python3
"""Builds the sample game folder's two pak files (plain zip archives) for the game stand-in.

    python3 make_sample.py            # writes folder/resource/maps.pak and interface.pak

Not the game's data: three tiny blank maps and seven blank unit icons, laid out the way
CampaignGenerator reads a game's paks (AddContentPak.cs). The output is byte-for-byte
reproducible (fixed entry dates and order), so rerunning it leaves the committed paks unchanged.
"""
import os
import struct
import zipfile

HERE = os.path.dirname(os.path.abspath(__file__))
RESOURCE = os.path.join(HERE, "folder", "resource")

MAPS = ["m1", "m2", "m3"]
ICON_TYPES = ["sample_tank", "sample_truck", "sample_howitzer", "sample_plane",
              "sample_rifleman", "sample_officer", "sample_civilian"]

# What Map.LoadMap parses: {camera L T R B} (bounds) and {pather L T R B} (edges), each inner line
# indented.
MAP_TEXT = "{map\r\n\t{camera -100 -100 100 100}\r\n\t{pather -100 -100 100 100}\r\n}\r\n"

FIXED_DATE = (2000, 1, 1, 0, 0, 0)


def blank_dds(size=32, argb=0xFF808080):
    """An uncompressed A8R8G8B8 DDS of one colour, no mipmaps (decodes with Pfim as Rgba32)."""
    DDSD_CAPS, DDSD_HEIGHT, DDSD_WIDTH, DDSD_PITCH, DDSD_PIXELFORMAT = 0x1, 0x2, 0x4, 0x8, 0x1000
    DDPF_ALPHAPIXELS, DDPF_RGB = 0x1, 0x40
    DDSCAPS_TEXTURE = 0x1000
    pixel_format = struct.pack("<8I", 32, DDPF_RGB | DDPF_ALPHAPIXELS, 0, 32,
                               0x00FF0000, 0x0000FF00, 0x000000FF, 0xFF000000)
    header = struct.pack("<7I", 124, DDSD_CAPS | DDSD_HEIGHT | DDSD_WIDTH | DDSD_PITCH | DDSD_PIXELFORMAT,
                         size, size, size * 4, 0, 0)
    header += b"\0" * (11 * 4) + pixel_format + struct.pack("<5I", DDSCAPS_TEXTURE, 0, 0, 0, 0)
    assert len(header) == 124
    pixels = struct.pack("<I", argb) * (size * size)  # little endian: bytes B, G, R, A
    return b"DDS " + header + pixels


def write_zip(path, entries):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with zipfile.ZipFile(path, "w", zipfile.ZIP_DEFLATED) as z:
        for name, data in entries:
            info = zipfile.ZipInfo(name, FIXED_DATE)
            info.compress_type = zipfile.ZIP_DEFLATED
            info.external_attr = 0o644 << 16
            z.writestr(info, data)


def main():
    map_entries = []
    for m in MAPS:
        base = "map/sample/%s/" % m
        map_entries += [(base + "map", MAP_TEXT.encode("ascii")),
                        (base + "map.net", b""),
                        (base + "map.ply", b""),
                        (base + "minimap.dds", blank_dds(32, 0xFFC0C0C0))]
        # One map brings its own ground file (optional in a game's pak).
        if m == "m2":
            map_entries.append((base + "map.grs", b""))
    write_zip(os.path.join(RESOURCE, "maps.pak"), map_entries)

    icon_entries = [("interface/scene/unit_icon/%s_01.dds" % t, blank_dds(32, 0xFF808080))
                    for t in ICON_TYPES]
    write_zip(os.path.join(RESOURCE, "interface.pak"), icon_entries)
    print("wrote", os.path.join(RESOURCE, "maps.pak"), "and", os.path.join(RESOURCE, "interface.pak"))


if __name__ == "__main__":
    main()
