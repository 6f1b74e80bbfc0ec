using Microsoft.Maui.Graphics;

namespace DalleRo;

public static class Utility
{
    /// <summary>
    /// The lamp bytes R, G, B of a colour: each channel × percent × 255.
    /// </summary>
    public static byte[] ToByte(this Color color, float percent)
    {
        return [(byte)(color.Red * percent * 255), (byte)(color.Green * percent * 255), (byte)(color.Blue * percent * 255)];
    }
}
