using System;
using System.Runtime.InteropServices;

namespace DalleRo.AudioTap;

// 1. AudioBufferList 的 C# 结构体定义
[StructLayout(LayoutKind.Sequential)]
public struct AudioBufferListHeader
{
    /// <summary>
    /// Must stay the first field so the layout matches the native list header that the AudioBuffer
    /// entries follow.
    /// </summary>
    public uint mNumberBuffers; // 缓冲区数量
}

// 2. AudioBuffer 的 C# 结构体定义
[StructLayout(LayoutKind.Sequential)]
public struct AudioBuffer
{
    /// <summary>
    /// Field order and sizes must match the native struct for marshalling; mData points to
    /// mDataByteSize bytes.
    /// </summary>
    public uint mNumberChannels; // 通道数
    public uint mDataByteSize;   // 数据大小（字节）
    public IntPtr mData;          // 数据指针
} 
