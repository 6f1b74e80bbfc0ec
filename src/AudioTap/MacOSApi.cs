using System;
using System.Buffers;
using System.Runtime.InteropServices;

namespace DalleRo.AudioTap;

public static class MacOSApi
{
    /// <summary>
    /// 提取 float32 interleaved PCM
    /// </summary>
    public static unsafe bool TryExtractFloat32Interleaved(
        CoreMedia.CMSampleBuffer sb,
        out float[] interleaved,
        out int frames,
        out int channels)
    {
        // Outputs are set first, so every false return leaves an empty array, zero frames and zero
        // channels.
        interleaved = Array.Empty<float>();
        frames = 0;
        channels = 0;

        nint sbHandle = sb.Handle;
        if (sbHandle == IntPtr.Zero)
            return false;

        // 1) 第一次调用：拿 bufferListSizeNeeded
        nuint sizeNeeded;
        nint blockBuffer;
        // The first call passes no buffer list and only learns the byte size needed, which depends
        // on the number of buffers.
        CMSampleBufferGetAudioBufferListWithRetainedBlockBuffer(
            sbHandle,
            out sizeNeeded,
            IntPtr.Zero,
            0,
            IntPtr.Zero,
            IntPtr.Zero,
            0,
            out blockBuffer);

        if (sizeNeeded == 0)
            return false;

        // 2) 分配 AudioBufferList 内存
        var bufferListPtr = Marshal.AllocHGlobal((int)sizeNeeded);
        try
        {
            var status = CMSampleBufferGetAudioBufferListWithRetainedBlockBuffer(
                sbHandle,
                out sizeNeeded,
                bufferListPtr,
                sizeNeeded,
                IntPtr.Zero,
                IntPtr.Zero,
                0,
                out blockBuffer);

            if (status != 0)
                return false;

            // 3) 读取 AudioBufferList header
            var header = Marshal.PtrToStructure<AudioBufferListHeader>(bufferListPtr);
            int numberBuffers = (int)header.mNumberBuffers;
            if (numberBuffers <= 0)
                return false;

            // The AudioBuffer entries follow the header directly in memory.
            var firstBufferPtr = bufferListPtr + Marshal.SizeOf<AudioBufferListHeader>();

            var audioBuffers = new AudioBuffer[numberBuffers];
            for (int i = 0; i < numberBuffers; i++)
            {
                audioBuffers[i] = Marshal.PtrToStructure<AudioBuffer>(
                    firstBufferPtr + i * Marshal.SizeOf<AudioBuffer>());
            }

            // 4) 计算总通道数（支持 mNumberBuffers > 1）
            channels = 0;
            for (int i = 0; i < numberBuffers; i++)
                channels += (int)audioBuffers[i].mNumberChannels;

            if (channels <= 0)
                return false;

            // 5) 每个 buffer 的 frames（用第一个 buffer 近似）
            var bytesPerSample = sizeof(float);
            // Frames come from the first buffer only, whose frames hold all its channels, e.g.
            // 4096 bytes of stereo give 512 frames.
            var firstFrames = (int)audioBuffers[0].mDataByteSize / (bytesPerSample * (int)audioBuffers[0].mNumberChannels); // 等价于 /(4 × 声道数)
            if (firstFrames <= 0)
                return false;

            // The output array is rented from the shared ArrayPool and can be longer than frames *
            // channels. Callers must read only that many values.
            frames = firstFrames;

            // 6) 分配 interleaved 输出
            interleaved = ArrayPool<float>.Shared.Rent(frames * channels);

            // 7) 拼装 interleaved（支持拆分数组 / 多 buffer）
            int ch = 0;
            for (int b = 0; b < numberBuffers; b++)
            {
                int chInBuf = (int)audioBuffers[b].mNumberChannels;
                if (chInBuf <= 0) continue;

                float* p = (float*)audioBuffers[b].mData.ToPointer();

                for (int f = 0; f < frames; f++)
                {
                    // Sample f of channel ch+c sits at f*chInBuf+c in its buffer and goes to
                    // f*channels+ch+c; with 2 channels, frame 3 of channel 1 is at index 7.
                    for (int c = 0; c < chInBuf; c++)
                        interleaved[f * channels + ch + c] = p[f * chInBuf + c];

                    // 这里假设每个 plane 的 frames 一样
                }

                ch += chInBuf;
            }

            return true;
        }
        finally
        {
            // Frees the list memory and the retained block buffer on every path, including the
            // early false returns.
            Marshal.FreeHGlobal(bufferListPtr);
            if (blockBuffer != IntPtr.Zero)
                CFRelease(blockBuffer);
        }
    }

    [DllImport("/System/Library/Frameworks/CoreMedia.framework/CoreMedia")]
    private static extern int CMSampleBufferGetAudioBufferListWithRetainedBlockBuffer(
        nint sampleBuffer,
        out nuint bufferListSizeNeededOut,
        nint bufferListOut,
        nuint bufferListSize,
        nint blockBufferStructureAllocator,
        nint blockBufferBlockAllocator,
        uint flags,
        out nint blockBufferOut);

    [DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation")]
    private static extern void CFRelease(nint cf);
}
