/*
 * Serial-port service at 115200 baud, 8N1. OnHandshake reopens the given port and reports success
 * by comparing the port name against a fixed value, and SendData prepends a fixed six-byte header
 * to each frame before writing it.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using DalleRo.Usb;

namespace DalleRo.DeviceControllers;

public class SkydimoUsbService : UsbServiceBase
{
    static readonly byte[] HandshakeResponseData = [0x01, 0x4D, 0x53, 0x44, 0x31, 0x01];
    static readonly byte[] Header = [0x41, 0x64, 0x61, 0x00, 0x00, 0x12];
    TaskCompletionSource<bool>? onHandshakeCompletionSource;

    public SkydimoUsbService()
    {
        BaudRate = 115200;
        Parity = Parity.None;
        DataBits = 8;
        StopBits = StopBits.One;
    }

    public override async Task<bool> OnHandshake(string portName)
    {
        ClosePort();
        OpenPort(portName);
        // No bytes are exchanged during this handshake; the result depends only on the port name,
        // and the port stays open either way.
        if (portName == "/dev/cu.usbserial-1120")
        {
            return true;
        }
        return false;
    }

    protected override void OnReceivePortBytes(Span<byte> data)
    {
        if (onHandshakeCompletionSource != null && data.SequenceEqual(HandshakeResponseData))
        {
            onHandshakeCompletionSource.SetResult(true);
            onHandshakeCompletionSource = null;
        }
    }

    public void SendData(byte[] data)
    {
        byte[] buffer = new byte[data.Length + Header.Length];
        Header.CopyTo(buffer, 0);
        data.CopyTo(buffer, Header.Length);

        SendBytes(buffer);
    }
}
