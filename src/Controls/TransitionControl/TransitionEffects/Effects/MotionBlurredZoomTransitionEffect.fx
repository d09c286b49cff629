// MotionBlurredZoomTransitionEffect: the view flies into the picture. The old content grows from
// full size to three times its size while fading out; the new content grows from a third of its
// size to full size while fading in (transparent outside its bounds). Both are blurred along the
// lines from the centre, most at mid-transition (6 taps each).
// Registers: s0 input (new content), s1 oldSampler (old content), c0 progress.

sampler2D input : register(s0);
sampler2D oldSampler : register(s1);
float progress : register(c0);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float2 fromCentre = uv - 0.5;
    float oldZoom = 1 / (1 + 2 * progress);            // texture units per screen unit
    float2 oldBase = 0.5 + fromCentre * oldZoom;
    float2 newBase = 0.5 + fromCentre * (3 * oldZoom);

    // Each further tap lies this much nearer the centre; none at both ends.
    float blur = 0.03 * sin(progress * 3.14159265);
    float2 oldStep = -fromCentre * oldZoom * blur;
    float2 newStep = oldStep * 3;

    float4 oldColor = 0;
    float4 newColor = 0;
    for (int i = 0; i < 6; i++)
    {
        oldColor += tex2D(oldSampler, oldBase + oldStep * i);
        newColor += tex2D(input, newBase + newStep * i);
    }

    float2 inside = step(abs(newBase - 0.5), 0.5);
    newColor *= inside.x * inside.y;
    return lerp(oldColor, newColor, progress) / 6;
}
