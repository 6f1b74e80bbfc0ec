/*
 * Serial-port service for the MousePad1 device at 62500 baud, 8N1. OnHandshake reopens the port,
 * sends a fixed probe and waits up to one second for an exact reply, which OnReceivePortBytes
 * matches on the receive path. SendData prefixes each frame with a fixed six-byte header.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using DalleRo.Usb;

namespace DalleRo.DeviceControllers;

public class MousePad1UsbService : UsbServiceBase
{
    public MousePad1UsbService()
    {
        BaudRate = 62500;
        Parity = Parity.None;
        DataBits = 8;
        StopBits = StopBits.One;
    }
    static readonly byte[] HandshakeData = "PINGZT"u8.ToArray();
    static readonly byte[] HandshakeResponseData = [0x01, 0x4D, 0x53, 0x44, 0x31, 0x01];
    static readonly byte[] DeviceTypeId = "MSD1"u8.ToArray();
    static readonly byte[] Header = [0x4D, 0x53, 0x44, 0x31, 0x01, 0x00];
    TaskCompletionSource<bool>? onHandshakeCompletionSource;

    public override async Task<bool> OnHandshake(string portName)
    {
        ClosePort();
        OpenPort(portName);
        onHandshakeCompletionSource = new TaskCompletionSource<bool>();
        var handshakeTask = onHandshakeCompletionSource.Task;
        SendBytes(HandshakeData);
        var timoutTask = Task.Delay(1000);
        // Whichever task finishes first decides the result; on timeout the field is cleared so
        // that a late reply is ignored.
        if (await Task.WhenAny(timoutTask, handshakeTask) == handshakeTask)
        {
            return await handshakeTask;
        }
        onHandshakeCompletionSource = null;
        return false;
    }

    protected override void OnReceivePortBytes(Span<byte> data)
    {
        // Read once: the timeout can clear the field on another thread between check and use.
        var completionSource = onHandshakeCompletionSource;
        // The whole received chunk must equal the reply exactly, so a reply split across reads or
        // joined with other bytes does not match.
        if (completionSource != null && data.SequenceEqual(HandshakeResponseData))
        {
            completionSource.SetResult(true);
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
