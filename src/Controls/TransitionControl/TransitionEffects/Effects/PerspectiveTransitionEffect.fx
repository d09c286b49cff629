// PerspectiveTransitionEffect: draws the old and the new content as two planes seen in
// perspective. For each plane three rows map a screen point (x, y) back to its texture point:
// p = x * row1 + y * row2 + row3, texture = p.xy / p.w. The plane shows where the texture point
// lies in 0..1 and the plane is drawn (visible flag 1), tinted by its colour multiplier; the
// plane flagged in front is laid over the other one.
// Registers: s0 input (new content), s1 oldSampler (old content), c0 progress (unused here),
//            c1-c3 new plane rows, c4 new plane colour multiply, c5 new plane visible (1 or 0),
//            c6-c8 old plane rows, c9 old plane colour multiply, c10 old plane visible (1 or 0),
//            c11 IsNewInFrontOfOld (1 or 0).

sampler2D input : register(s0);
sampler2D oldSampler : register(s1);
float progress : register(c0);
float4 newRow1 : register(c1);
float4 newRow2 : register(c2);
float4 newRow3 : register(c3);
float4 newColorMultiply : register(c4);
float newVisible : register(c5);
float4 oldRow1 : register(c6);
float4 oldRow2 : register(c7);
float4 oldRow3 : register(c8);
float4 oldColorMultiply : register(c9);
float oldVisible : register(c10);
float isNewInFrontOfOld : register(c11);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 p = uv.x * newRow1 + uv.y * newRow2 + newRow3;
    float2 newCoord = p.xy / p.w;
    float2 newInside = step(0, newCoord) * step(newCoord, 1);
    float4 newColor = tex2D(input, newCoord) * newColorMultiply * (newInside.x * newInside.y * newVisible);

    p = uv.x * oldRow1 + uv.y * oldRow2 + oldRow3;
    float2 oldCoord = p.xy / p.w;
    float2 oldInside = step(0, oldCoord) * step(oldCoord, 1);
    float4 oldColor = tex2D(oldSampler, oldCoord) * oldColorMultiply * (oldInside.x * oldInside.y * oldVisible);

    // Premultiplied colours: the front plane over the back one.
    float4 front = lerp(oldColor, newColor, isNewInFrontOfOld);
    float4 back = lerp(newColor, oldColor, isNewInFrontOfOld);
    return front + back * (1 - front.a);
}
