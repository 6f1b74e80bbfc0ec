/*
 * Drives a row of lamps from live audio. Start launches a colour-update loop and a send loop on
 * the thread pool, then registers an audio callback. The callback only stores the latest sample
 * buffer and rate. Once per LampUtility.LampUpdateInterval, the update loop splits that buffer
 * into one frequency band per lamp, sets each lamp's target colour from the settings and advances
 * m_LampGradualChange one step. The send loop keeps sending the current colours with no delay of
 * its own. Stop cancels both loops and unregisters the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using DalleRo.AudioTap;
namespace DalleRo.DeviceControllers.Lamp.MusicColor;
public class MusicColorLampController : ILampController
{
    public MusicColorLampController(MusicColorLampSettings settings)
    {
        m_Settings = settings;
    }
    private MusicColorLampSettings m_Settings;
    private DeviceController m_Controller;
    private int m_LampCount;
    private CancellationTokenSource m_TokenSource;
    private float[] m_Samples;
    private int m_SampleRate;
    private LampGradualChange m_LampGradualChange;
    public void Start(DeviceController controller, int lampCount)
    {
        m_Controller = controller;
        m_LampCount = lampCount;
        m_TokenSource = new CancellationTokenSource();
        // Both loops capture this token, so a later Start makes a new source without affecting
        // loops that are already running.
        var token = m_TokenSource.Token;
        m_LampGradualChange = new(lampCount);
        _ = Task.Run(() => Sending(token));
        _ = Task.Run(() => UpdateValue(token));
        // The callback is registered after the loops start, so until the first buffer arrives
        // UpdateValue skips its work and GetSendData sends zeros.
        AudioTapJobs.RegisterCallback(OnAudioDataReceived);
    }
    private void OnAudioDataReceived(float[] samples, int sampleRate)
    {
        m_Samples = samples;
        m_SampleRate = sampleRate;
    }
    private async void UpdateValue(CancellationToken token)
    {
        try
        {
            while (!token.IsCancellationRequested)
            {
                await Task.Delay(LampUtility.LampUpdateInterval);
                // m_Samples stays null until OnAudioDataReceived has run at least once.
                if (m_Samples != null && m_LampGradualChange != null)
                {
                    // The loop below reads segmentResults[0] through segmentResults[m_LampCount -
                    // 1], so the analyzer must return at least one entry per lamp.
                    var segmentResults = AudioFrequencyAnalyzer.AnalyzeSegments(m_Samples, m_SampleRate, m_LampCount);
                    for (int i = 0; i < m_LampCount; i++)
                    {
                        switch (segmentResults[i])
                        {
                            case AudioFrequencyAnalyzer.FrequencyBand.Silent:
                                m_LampGradualChange[i] = Color.FromArgb(m_Settings.BackgroundHexColor);
                                break;
                            case AudioFrequencyAnalyzer.FrequencyBand.Low:
                                m_LampGradualChange[i] = Color.FromArgb(m_Settings.LowFrequencyHexColor);
                                break;
                            case AudioFrequencyAnalyzer.FrequencyBand.Mid:
                                m_LampGradualChange[i] = Color.FromArgb(m_Settings.MiddleFrequencyHexColor);
                                break;
                            case AudioFrequencyAnalyzer.FrequencyBand.High:
                                m_LampGradualChange[i] = Color.FromArgb(m_Settings.HighFrequencyHexColor);
                                break;
                            // Any band value not listed above falls back to the background colour,
                            // the same as Silent.
                            default:
                                m_LampGradualChange[i] = Color.FromArgb(m_Settings.BackgroundHexColor);
                                break;
                        }
                    }
                    // UpdateStep runs only after every lamp has a new target, so each step moves
                    // all lamps toward one consistent frame.
                    m_LampGradualChange.UpdateStep();
                }
            }
        }
        catch (Exception e)
        {
            // The try wraps the whole while loop, so any exception here ends colour updates for
            // good while the send loop keeps running.
            GlobalLogger.Error(e, "[MusicSingleFrequencyColorLampController] 设置灯色失败");
        }
    }
    private async void Sending(CancellationToken token)
    {
        try
        {
            // With no controller the loop exits at once and nothing is ever sent.
            if (m_Controller == null)
                return;
            while (!token.IsCancellationRequested)
            {
                // This inner catch logs a failed send and lets the loop try again on the next
                // pass.
                try
                {
                    await m_Controller.SendData(GetSendData());
                }
                catch (Exception e)
                {
                    GlobalLogger.Error(e, $"[{m_Controller.DeviceDisplayName}.{nameof(MusicColorLampController)}] 发送数据失败");
                }
            }
        }
        catch (Exception e)
        {
            GlobalLogger.Error(e, $"[{nameof(MusicColorLampController)}] 发送数据失败");
        }
    }
    private byte[] GetSendData()
    {
        // Before any audio arrives this returns a zero buffer; for example 4 lamps give 4 × 3 = 12
        // zero bytes.
        if (m_Samples == null || m_LampGradualChange == null)
            return new byte[m_LampCount * 3];
        var result = new List<byte>();
        for (int i = 0; i < m_LampCount; i++)
        {
            // Colours are sent at full scale 1f; this controller applies no brightness factor.
            result.AddRange(Utility.ToByte(m_LampGradualChange.CurrentLampColorsList[i], 1f));
        }
        return result.ToArray();
    }
    public void Stop()
    {
        m_TokenSource?.Cancel();
        AudioTapJobs.UnRegisterCallback(OnAudioDataReceived);
    }
}
