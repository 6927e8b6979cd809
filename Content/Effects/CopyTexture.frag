// ParticlePhysics, CopyTexture: the drawn texture (lives) and posT, velT at the same place go to
// the three targets: 0 lives, 1 positions, 2 velocities.
uniform sampler2D TextureSampler;
uniform sampler2D posT;
uniform sampler2D velT;

varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
    gl_FragData[0] = texture2D(TextureSampler, vTexCoord0.xy);
    gl_FragData[1] = texture2D(posT, vTexCoord0.xy);
    gl_FragData[2] = texture2D(velT, vTexCoord0.xy);
}
