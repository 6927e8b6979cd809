// CopyTexture: the drawn texture, as it is.
uniform sampler2D TextureSampler;

varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
    gl_FragColor = texture2D(TextureSampler, vTexCoord0.xy);
}
