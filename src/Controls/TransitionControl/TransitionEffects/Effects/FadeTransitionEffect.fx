// FadeTransitionEffect: cross-fades from the old content to the new one as progress goes 0 -> 1.
// Registers: s0 input (new content), s1 oldSampler (old content), c0 progress.

sampler2D input : register(s0);
sampler2D oldSampler : register(s1);
float progress : register(c0);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    return lerp(tex2D(oldSampler, uv), tex2D(input, uv), progress);
}
