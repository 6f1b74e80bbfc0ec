/*
 * Wraps one serial port that is configured in the constructor but opened separately through
 * OpenPort. Incoming data arrives on the SerialPort event thread, is read as a string with
 * ReadExisting, and is raised through onReceivePortData when it is not empty. OpenPort and
 * SendBytes report failure by returning false and writing to the console instead of throwing.
 * Dispose closes the port and then disposes it.
 */
using System.IO.Ports;

namespace DalleRo.Usb;

public class UsbService : IDisposable
{
    public event Action<string>? onReceivePortData;

    public SerialPort? SerialPort => m_SerialPort;
    
    /// <summary>
    /// 串口实例
    /// </summary>
    private readonly SerialPort? m_SerialPort;
    
    public UsbService(string portName, int baudRate = 115200, Parity parity = Parity.None, int dataBits = 8, StopBits stopBits = StopBits.One)
    {
        if (m_SerialPort != null)
        {
            return;
        }
        
        // Defaults are 115200 baud, 8 data bits, no parity and one stop bit; reads and writes time
        // out after 500 ms.
        m_SerialPort              = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        m_SerialPort.Handshake    = Handshake.None;
        m_SerialPort.ReadTimeout  = 500;
        m_SerialPort.WriteTimeout = 500;
        m_SerialPort.DataReceived += OnReceivePortData;
    }
    
    /// <summary>
    /// 数据接收事件处理
    /// </summary>
    private void OnReceivePortData(object sender, SerialDataReceivedEventArgs e)
    {
        try
        {
            // Returns without reading unless the port is open, so ReadExisting is called only on
            // an open port.
            if (m_SerialPort is not { IsOpen: true })
            {
                return;
            }

            // ReadExisting returns whatever has arrived so far, so one message can be split across
            // several events and subscribers must join the pieces.
            string recvData = m_SerialPort.ReadExisting();

            if (!string.IsNullOrEmpty(recvData))
            {  
                onReceivePortData?.Invoke(recvData);
            }
        }
        catch (Exception ex)
        {
            // 🔹 可选：记录日志方便调试
            Console.WriteLine("读取串口数据出错: " + ex.Message);
        }
    }

    /// <summary>
    /// 打开端口
    /// </summary>
    public bool OpenPort()
    {
        // False means either that the port was already open or that opening failed, so false alone
        // does not mean the port is closed.
        if (m_SerialPort is { IsOpen: false })
        {
            try
            {
                m_SerialPort.Open();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("打开串口失败: " + ex.Message);
                return false;
            }
        }
        return false;
    }
    
    /// <summary>
    /// 发送指定字节
    /// </summary>
    public bool SendBytes(byte[] data)
    {
        // Null or empty data and a closed port all return false without writing.
        if (m_SerialPort is not { IsOpen: true } || data is not { Length: > 0 })
        {
            return false;
        }

        try
        {
            m_SerialPort.Write(data, 0, data.Length);
            return true;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"发送字节失败: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// 关闭端口
    /// </summary>
    public void ClosePort()
    {
        if (m_SerialPort is { IsOpen: true })
        {
            m_SerialPort.Close();
        }
    }

    public void Dispose()
    {
        ClosePort();
        m_SerialPort?.Dispose();
    }
}
