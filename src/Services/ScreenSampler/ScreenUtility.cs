/*
 * Returns a fixed 1920 by 1080 screen size rather than reading the display.
 */
namespace DalleRo.Services.ScreenSampler;

public static class ScreenUtility {
    public static (int,int)  ScreenSize() {
        int width = 1920;
        int height = 1080;
        return (width, height);
    }
}
