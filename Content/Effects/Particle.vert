// Particle: every slot of the maps is a point, placed by posMap through WVPMatrix and coloured by
// its kind (the base in livesMap.x: 0 smoke, 50 shot trails, 100 and 150 explosions), fading as
// its seconds run out. A dead slot is put outside the screen and draws nothing.
uniform vec4 Particle_uniforms[4];
uniform vec4 posFixup;
uniform sampler2D posMap;
uniform sampler2D livesMap;

attribute vec4 TEXCOORD0;

varying vec4 vColor;

// The vertices hold the corner of their slot; the slot's centre is half a slot further on the
// GG.SMB_W x GG.SMB_H maps.
const vec2 HalfSlot = vec2(0.5 / 328.0, 0.5 / 1024.0);

void main()
{
    vec2 uv = TEXCOORD0.xy + HalfSlot;
    vec2 life = texture2DLod(livesMap, uv, 0.0).xy;
    vec2 p = texture2DLod(posMap, uv, 0.0).xy;
    float left = life.y - life.x;
    if (left <= 0.0)
    {
        gl_Position = vec4(2.0, 2.0, 2.0, 1.0);
        vColor = vec4(0.0);
        return;
    }

    mat4 wvp = mat4(Particle_uniforms[0], Particle_uniforms[1], Particle_uniforms[2], Particle_uniforms[3]);
    gl_Position = vec4(p, 0.0, 1.0) * wvp;

    vec3 colour = vec3(0.8, 0.8, 0.85);
    if (life.x > 140.0)
        colour = vec3(0.5, 0.5, 1.0);
    else if (life.x > 90.0)
        colour = vec3(1.0, 0.55, 0.15);
    else if (life.x > 40.0)
        colour = vec3(1.0, 1.0, 0.6);
    vColor = vec4(colour, clamp(left / 2.0, 0.0, 1.0) * 0.7);

    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}
