/*
 * Thrown by UsbServiceBase.SendBytes when a serial write fails; it carries no message or data of
 * its own.
 */
namespace DalleRo.Usb;

public class UsbDisconnectException : Exception
{ }
