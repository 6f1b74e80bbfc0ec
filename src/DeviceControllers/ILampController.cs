/*
 * Contract for a lamp effect that is started on a controller and later stopped.
 */
namespace DalleRo.DeviceControllers;

public interface ILampController
{
    void Start(DeviceController controller, int lampCount);
    void Stop();
}
