// WaveTransitionEffect: the picture ripples with a wave travelling along the direction Angle
// (radians) while old content cross-fades into new; the ripple is strongest at mid-transition
// (Amplitude, in texture units) and the cross-fade takes the middle Fade part of the progress.
// Registers: s0 input (new content), s1 oldSampler (old content), c0 progress,
//            c1 Amplitude, c2 Angle, c3 Fade.

sampler2D input : register(s0);
sampler2D oldSampler : register(s1);
float progress : register(c0);
float amplitude : register(c1);
float angle : register(c2);
float fade : register(c3);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float2 dir;
    sincos(angle, dir.y, dir.x);

    // Two wave lengths across the picture, moving along dir as progress grows.
    float along = dot(uv, dir);
    float strength = amplitude * sin(progress * 3.14159265);
    float2 coord = uv + float2(-dir.y, dir.x) * strength * sin((along - progress) * 12.5663706);

    float4 oldColor = tex2D(oldSampler, coord);
    float4 newColor = tex2D(input, coord);
    float mixAmount = saturate((progress - 0.5) / max(fade, 0.001) + 0.5);
    return lerp(oldColor, newColor, mixAmount);
}
