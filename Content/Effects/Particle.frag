// Particle: the colour the vertex gave the point.
varying vec4 vColor;

void main()
{
    gl_FragColor = vColor;
}
