// ParticlePhysics, Reset: every slot empty (dead), at rest at the origin.
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
    gl_FragData[0] = vec4(0.0);
    gl_FragData[1] = vec4(0.0);
    gl_FragData[2] = vec4(0.0);
}
