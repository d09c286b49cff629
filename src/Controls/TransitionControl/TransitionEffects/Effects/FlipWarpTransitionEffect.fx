// FlipWarpTransitionEffect: the picture flips about its vertical centre line like a card. The old
// content narrows to nothing while its nearer edge grows taller (a cheap perspective warp), then
// the new content widens back from the centre line with the warp easing off; outside the flipped
// card is transparent.
// Registers: s0 input (new content), s1 oldSampler (old content), c0 progress.

sampler2D input : register(s0);
sampler2D oldSampler : register(s1);
float progress : register(c0);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float c = cos(progress * 3.14159265);         // 1 -> -1: the card's turn
    float width = max(abs(c), 0.0001);            // visible width of the card
    float x = (uv.x - 0.5) / width;               // -0.5..0.5 on the card
    float warp = 0.4 * sin(progress * 3.14159265) * sign(c);
    float y = (uv.y - 0.5) / (1 + warp * x);      // the nearer edge is taller

    float2 coord = float2(x, y) + 0.5;
    float4 oldColor = tex2D(oldSampler, coord);
    float4 newColor = tex2D(input, coord);
    float4 color = lerp(oldColor, newColor, step(0.5, progress));
    return color * step(abs(x), 0.5) * step(abs(y), 0.5);
}
