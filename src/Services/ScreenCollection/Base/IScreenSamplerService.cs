/*
 * Defines a screen color sampler. Callers register regions by uint id and start sampling, and they
 * receive each sampled color with its region id through onColorChanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Graphics;


namespace DalleRo.Services.ScreenCollection.Base;

public struct ScreenSampleData
{
    public uint id;
    public Color color;
}

public struct ScreenRegion
{
    /// <summary>
    /// 0~1 屏幕坐标比例
    /// </summary>
    public float X, Y, Width, Height;
}

public interface IScreenSamplerService
{
    event Action<ScreenSampleData> onColorChanged;
    
    /// <summary>
    /// 开始采样
    /// </summary>
    void Start();
    
    void Dispose();
    
    /// <summary>
    /// Read-only view of the regions, which are changed through SetRegion and RemoveRegion.
    /// </summary>
    IReadOnlyDictionary<uint, ScreenRegion> RegionMap { get; }
    
    /// <summary>
    /// 设置采样区域
    /// </summary>
    void SetRegion(uint id, ScreenRegion region);

    /// <summary>
    /// 移除采样区域
    /// </summary>
    bool RemoveRegion(uint id);
    
    /// <summary>
    /// 区域是否存在
    /// </summary>
    bool ExistRegion(uint id);
}
