/*
 * Eases a fixed-length set of lamp colors toward target colors. Callers write targets through the
 * indexer, each UpdateStep call moves every current color a Step fraction of the way in HSL space,
 * and CurrentLampColorsList exposes the result. Both arrays start as transparent black.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Graphics;

namespace DalleRo.DeviceControllers.Lamp;

public class LampGradualChange
{
    readonly Color[] CurrentLampColors;
    readonly Color[] TargetLampColors;

    public IReadOnlyList<Color> CurrentLampColorsList => CurrentLampColors;
    public float Step
    {
        get => m_Step;
        // Clamped to 0..1: at 0 the colors never move, and at 1 they jump straight to the target.
        set => m_Step = Math.Clamp(value, 0, 1);
    }
    public Color this[int index]
    {
        get => TargetLampColors[index];
        set => TargetLampColors[index] = value;
    }

    public int Length => TargetLampColors.Length;

    float m_Step = 0.7f;

    public LampGradualChange(int lampCount)
    {
        CurrentLampColors = new Color[lampCount];
        TargetLampColors = new Color[lampCount];

        for (int i = 0; i < CurrentLampColors.Length; i++)
        {
            CurrentLampColors[i] = Color.FromRgba(0, 0, 0, 0);
            TargetLampColors[i] = Color.FromRgba(0, 0, 0, 0);
        }
    }
    /// <summary>
    /// 更新渐变步长
    /// </summary>
    public void UpdateStep()
    {
        for (int i = 0; i < CurrentLampColors.Length; i++)
        {
            CurrentLampColors[i] = LerpHsl(CurrentLampColors[i], TargetLampColors[i]);
        }
    }

    public Color LerpHsl(Color from, Color to)
    {
        from.ToHsl(out float fh, out float fs, out float fl);
        to.ToHsl(out float th, out float ts, out float tl);

        // 色相渐变
        if (Math.Abs(th - fh) > 0.5f)
        {
            if (th > fh)
            {
                fh += 1;
            }
            else
            {
                th += 1;
            }
        }
        float lerpH = (fh + (th - fh) * Step) % 1;
        float lerpS = fs + (ts - fs) * Step;
        float lerpL = fl + (tl - fl) * Step;
        // No alpha is passed, so the result uses FromHsla's default alpha rather than the alpha of
        // either input.
        return Color.FromHsla(lerpH, lerpS, lerpL);
    }
}
