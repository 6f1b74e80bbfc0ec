/*
 * Contract for listing the available audio devices as AudioDeviceInfo entries.
 */
using Newtonsoft.Json;

namespace DalleRo.AudioTap;

public interface IAudioDevices
{
    AudioDeviceInfo[] GetDevices();
}
