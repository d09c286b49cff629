// MappedLightTransitionEffect: the new content arrives in the order given by the progress map
// (dark parts of the map first, bright parts last; with no map, a diagonal sweep from the top
// left). The moving front, WaveLength wide in map brightness, blends the two contents and is lit
// with Color, Overburn times as strongly at its middle.
// Registers: s0 input (new content), s1 oldSampler (old content), s2 progressMap (ProgressMap),
//            c0 progress, c1 Color (float4), c2 Overburn, c3 WaveLength.

sampler2D input : register(s0);
sampler2D oldSampler : register(s1);
sampler2D progressMap : register(s2);
float progress : register(c0);
float4 color : register(c1);
float overburn : register(c2);
float waveLength : register(c3);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    // The map's brightness (its colours come premultiplied by alpha); a transparent or missing
    // map falls back to the diagonal.
    float4 mapColor = tex2D(progressMap, uv);
    float brightness = dot(mapColor.rgb, float3(0.299, 0.587, 0.114)) / max(mapColor.a, 0.001);
    float arrival = mapColor.a > 0 ? brightness : (uv.x + uv.y) * 0.5;

    float wave = max(waveLength, 0.001);
    float t = saturate((progress * (1 + wave) - arrival) / wave);

    float4 result = lerp(tex2D(oldSampler, uv), tex2D(input, uv), t);
    result.rgb += color.rgb * color.a * overburn * sin(t * 3.14159265) * result.a;
    return result;
}
