// ParticlePhysics, Physic: one step for every particle slot. The drawn texture holds the lives
// (x: the kind's base, y: base + seconds left; dead once y reaches x), posT the world positions
// and velT the velocities, in pixels a step. A living particle ages by elapsedTime, slows by
// Attrito and moves by its velocity; it bounces off the walls of displacementMap, never moving from
// the open into a wall, and is pushed out of the ships' triangles. Out: 0 lives, 1 positions, 2 velocities.
uniform sampler2D TextureSampler;
uniform sampler2D posT;
uniform sampler2D velT;
uniform sampler2D displacementMap;

// elapsedTime, Attrito, then ship 1 and ship 2: corners V0 V1 V2 and edge normals V0V2 V1V0 V2V1
uniform vec4 Physic_uniforms[14];

varying vec4 vFrontColor;
varying vec4 vTexCoord0;

// The displacement map covers the world (GG.WorldSizePixel) one texel a pixel: x is 0 in the
// open, 1 on a wall's edge with the wall's normal in yz, 2 inside a wall.
const vec2 World = vec2(2560.0, 1440.0);

vec4 wall(vec2 p)
{
    return texture2D(displacementMap, (floor(p) + 0.5) / World);
}

// Pushes p out of the triangle v0 v1 v2, whose edge normals n01, n12, n20 start at v0, v1, v2,
// through its nearest edge, and turns v away from that edge.
void ship(vec2 v0, vec2 v1, vec2 v2, vec2 n01, vec2 n12, vec2 n20, inout vec2 p, inout vec2 v)
{
    float d0 = dot(p - v0, n01);
    float d1 = dot(p - v1, n12);
    float d2 = dot(p - v2, n20);
    if (!((d0 > 0.0 && d1 > 0.0 && d2 > 0.0) || (d0 < 0.0 && d1 < 0.0 && d2 < 0.0)))
        return;
    float inside = sign(d0);
    vec2 n = n01;
    float d = abs(d0) / length(n01);
    if (abs(d1) / length(n12) < d) { n = n12; d = abs(d1) / length(n12); }
    if (abs(d2) / length(n20) < d) { n = n20; d = abs(d2) / length(n20); }
    n = -inside * normalize(n);
    p += n * (d + 1.0);
    if (dot(v, n) < 0.0)
        v = reflect(v, n);
}

void main()
{
    vec2 life = texture2D(TextureSampler, vTexCoord0.xy).xy;
    vec2 p = texture2D(posT, vTexCoord0.xy).xy;
    vec2 v = texture2D(velT, vTexCoord0.xy).xy;

    if (life.y > life.x)
    {
        life.y = max(life.y - Physic_uniforms[0].x, life.x);
        v *= Physic_uniforms[1].x;
        vec2 q = p + v;
        if (q.x < 0.0 || q.y < 0.0 || q.x >= World.x || q.y >= World.y ||
            (wall(q).x > 0.5 && wall(p).x < 0.5))
        {
            // From the open into a wall: off its edge if it hits one head on, else back the way
            // it came. It waits where it is for this step.
            vec4 w = wall(q);
            if (w.x > 0.5 && w.x < 1.5 && dot(v, w.yz) < 0.0)
                v = reflect(v, w.yz);
            else
                v = -v;
            q = p;
        }
        ship(Physic_uniforms[2].xy, Physic_uniforms[3].xy, Physic_uniforms[4].xy,
             Physic_uniforms[6].xy, Physic_uniforms[7].xy, Physic_uniforms[5].xy, q, v);
        ship(Physic_uniforms[8].xy, Physic_uniforms[9].xy, Physic_uniforms[10].xy,
             Physic_uniforms[12].xy, Physic_uniforms[13].xy, Physic_uniforms[11].xy, q, v);
        p = q;
    }

    gl_FragData[0] = vec4(life, 0.0, 0.0);
    gl_FragData[1] = vec4(p, 0.0, 0.0);
    gl_FragData[2] = vec4(v, 0.0, 0.0);
}
