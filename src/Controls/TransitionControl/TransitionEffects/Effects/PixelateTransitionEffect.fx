// PixelateTransitionEffect: the old content breaks into blocks that grow until mid-transition,
// where the picture is MinimumPixels blocks across, then the new content shows in blocks that
// shrink back to full detail. With IsPixelLED (1) each block is drawn as a round light with dark
// gaps between, more so the coarser the blocks.
// Registers: s0 input (new content), s1 oldSampler (old content), c0 progress,
//            c1 IsPixelLED (1 or 0), c2 MinimumPixels.

sampler2D input : register(s0);
sampler2D oldSampler : register(s1);
float progress : register(c0);
float isPixelLED : register(c1);
float minimumPixels : register(c2);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    // 0 at both ends, 1 at mid-transition.
    float amount = 1 - abs(progress * 2 - 1);

    // Blocks across: MinimumPixels at the middle, 256 times as many at the ends.
    float blocks = max(minimumPixels, 1) * exp2((1 - amount) * 8);
    float2 cell = uv * blocks;
    float2 centre = (cell - frac(cell) + 0.5) / blocks;
    float2 coord = amount > 0 ? centre : uv;

    float4 color = lerp(tex2D(oldSampler, coord), tex2D(input, coord), step(0.5, progress));

    float led = step(length(frac(cell) - 0.5), 0.5);
    return color * lerp(1, led, isPixelLED * amount);
}
