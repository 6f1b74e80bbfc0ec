/*
 * Contract for objects that persist their own state to a file.
 */
namespace DalleRo.DeviceControllers;

public interface ISave
{
    void SaveToFile();
}
