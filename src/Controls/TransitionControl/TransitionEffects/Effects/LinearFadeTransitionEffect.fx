// LinearFadeTransitionEffect: a straight edge sweeps across the picture in the direction Angle
// (radians); behind it the new content shows, ahead of it the old. The two blend in a band
// Thickness wide (in units of the sweep, 1 = the whole picture), darkened at its middle by Darker
// (0 = not at all, 1 = black).
// Registers: s0 input (new content), s1 oldSampler (old content), c0 progress,
//            c1 Angle, c2 Thickness, c3 Darker.

sampler2D input : register(s0);
sampler2D oldSampler : register(s1);
float progress : register(c0);
float angle : register(c1);
float thickness : register(c2);
float darker : register(c3);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float2 dir;
    sincos(angle, dir.y, dir.x);

    // Position along dir: 0 at the corner the edge reaches first, 1 at the one it reaches last.
    float first = min(dir.x, 0) + min(dir.y, 0);
    float along = (dot(uv, dir) - first) / (abs(dir.x) + abs(dir.y));

    float band = max(thickness, 0.001);
    float t = saturate((progress * (1 + band) - along) / band);

    float4 color = lerp(tex2D(oldSampler, uv), tex2D(input, uv), t);
    color.rgb *= 1 - darker * sin(t * 3.14159265);
    return color;
}
