#!/usr/bin/env python3
"""Packs the game's GLSL effects into MonoGame (DesktopGL) effect files, Content/<name>.xnb.

MonoGame's effect compiler cannot run here, so each effect is written as GLSL and packed into
the MGFX (version 10) layout that MonoGame 3.8.3's Effect reader takes. EFFECTS below names, for
each effect, its parameters, shaders and techniques.
"""
import os, struct, sys, zlib

HERE = os.path.dirname(os.path.abspath(__file__))

# parameter kinds: (class, type, rows, columns)
KINDS = {"float": (0, 3, 1, 1), "float2": (1, 3, 1, 2), "float4": (1, 3, 1, 4),
         "matrix": (2, 3, 4, 4), "texture": (3, 7, 0, 0)}
SIZES = {"float": 4, "float2": 8, "float4": 16, "matrix": 64}

# name: (parameters [(name, kind)],
#        shaders [(file, is_vertex, samplers [(slot, uniform, texture parameter)] (point, clamped),
#                  uniform parameters,
#                  attributes [(name, VertexElementUsage, index)])],
#        techniques [(name, vertex shader index, pixel shader index)]).
# A shader's uniform parameters are packed, a vec4 row each (a matrix four), into one constant
# buffer that its GLSL declares as `uniform vec4 <file stem>_uniforms[rows]`.
EFFECTS = {
    "Copy": ([("TextureSampler", "texture")],
             [("Copy.frag", False, [(0, "TextureSampler", "TextureSampler")], [], [])],
             [("CopyTexture", -1, 0)]),
    "ParticlePhysics": ([("TextureSampler", "texture"), ("posT", "texture"), ("velT", "texture"),
                         ("displacementMap", "texture"), ("elapsedTime", "float"), ("Attrito", "float")]
                        + [("S%dV%s" % (s, v), "float2") for s in (1, 2) for v in ("0", "1", "2", "0V2", "1V0", "2V1")],
                        [("Reset.frag", False, [], [], []),
                         ("CopyTexture.frag", False, [(0, "TextureSampler", "TextureSampler"), (1, "posT", "posT"),
                                                      (2, "velT", "velT")], [], []),
                         ("Physic.frag", False, [(0, "TextureSampler", "TextureSampler"), (1, "posT", "posT"),
                                                 (2, "velT", "velT"), (3, "displacementMap", "displacementMap")],
                          ["elapsedTime", "Attrito"] + ["S%dV%s" % (s, v) for s in (1, 2) for v in ("0", "1", "2", "0V2", "1V0", "2V1")],
                          [])],
                        [("Reset", -1, 0), ("CopyTexture", -1, 1), ("Physic", -1, 2)]),
    "Particle": ([("WVPMatrix", "matrix"), ("posMap", "texture"), ("livesMap", "texture")],
                 [("Particle.vert", True, [], ["WVPMatrix"], [("TEXCOORD0", 2, 0)]),
                  ("Particle.frag", False, [(0, "posMap", "posMap"), (1, "livesMap", "livesMap")], [], [])],
                 [("Particle", 0, 1)]),
}


def text(s):
    data = s.encode("utf-8")
    out, n = b"", len(data)
    while n >= 0x80:
        out += bytes([(n & 0x7F) | 0x80])
        n >>= 7
    return out + bytes([n]) + data


def pack(parameters, shaders, techniques):
    names = [p[0] for p in parameters]
    kinds = dict(parameters)
    body = b""
    buffers = [(i, shader) for i, shader in enumerate(shaders) if shader[3]]
    body += struct.pack("<i", len(buffers))
    for i, (file, is_vertex, samplers, uniforms, attributes) in buffers:
        offset, entries = 0, b""
        for name in uniforms:
            entries += struct.pack("<iH", names.index(name), offset)
            offset += (SIZES[kinds[name]] + 15) // 16 * 16
        body += text(file.split(".")[0] + "_uniforms") + struct.pack("<hi", offset, len(uniforms)) + entries
    body += struct.pack("<i", len(shaders))
    for i, (file, is_vertex, samplers, uniforms, attributes) in enumerate(shaders):
        glsl = open(os.path.join(HERE, file), "rb").read()
        body += struct.pack("<?i", is_vertex, len(glsl)) + glsl
        body += bytes([len(samplers)])
        for slot, uniform, parameter in samplers:
            # the state: point sampling, clamped (a slot is read whole, never blended with the next)
            state = bytes([1, 1, 1, 0, 0, 0, 0, 1]) + struct.pack("<iif", 4, 0, 0.0)
            body += bytes([0, slot, slot]) + struct.pack("<?", True) + state + text(uniform) + bytes([names.index(parameter)])
        cbs = [b for b, (j, shader) in enumerate(buffers) if j == i]
        body += bytes([len(cbs)] + cbs)
        body += bytes([len(attributes)])
        for location, (name, usage, index) in enumerate(attributes):
            body += text(name) + bytes([usage, index]) + struct.pack("<h", location)
    body += struct.pack("<i", len(parameters))
    for name, kind in parameters:
        cls, typ, rows, cols = KINDS[kind]
        body += bytes([cls, typ]) + text(name) + text("") + struct.pack("<i", 0)
        body += bytes([rows, cols]) + struct.pack("<ii", 0, 0)
        body += struct.pack("<%df" % (rows * cols), *([0.0] * (rows * cols)))
    body += struct.pack("<i", len(techniques))
    for name, vs, ps in techniques:
        body += text(name) + struct.pack("<ii", 0, 1)
        body += text("P0") + struct.pack("<iii???", 0, vs, ps, False, False, False)
    key = zlib.crc32(body)
    return b"MGFX" + bytes([10, 0]) + struct.pack("<I", key) + body + b"MGFX"


def xnb(mgfx):
    reader = "Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework, Version=3.8.3.0, Culture=neutral, PublicKeyToken=null"
    payload = bytes([1]) + text(reader) + struct.pack("<i", 0) + bytes([0, 1]) + struct.pack("<i", len(mgfx)) + mgfx
    return b"XNBd" + bytes([5, 0]) + struct.pack("<i", 10 + len(payload)) + payload


def main(out_dir):
    os.makedirs(out_dir, exist_ok=True)
    for name, effect in EFFECTS.items():
        with open(os.path.join(out_dir, name + ".xnb"), "wb") as f:
            f.write(xnb(pack(*effect)))


if __name__ == "__main__":
    main(sys.argv[1] if len(sys.argv) > 1 else os.path.dirname(HERE))
