/*
 * Base for serial devices: it holds line settings subclasses can change, opens a port on demand
 * and hands incoming bytes to an overridable OnReceivePortBytes hook. OnHandshake closes any
 * current port and reopens one under the given name. Received data is read into a reused buffer,
 * and the span passed to the hook points into that buffer, so it is valid only during the call.
 * Write failures are logged and turned into UsbDisconnectException, while read failures are only
 * logged.
 */
using System.IO.Ports;

namespace DalleRo.Usb;

public abstract class UsbServiceBase : IDisposable
{
	protected int BaudRate { get; set; } = 115200;
	protected int DataBits { get; set; } = 8;
	protected Parity Parity { get; set; }
	protected StopBits StopBits { get; set; } = StopBits.One;
	public SerialPort? SerialPort { get; protected set; }

	protected byte[] ReceiveBuffer { get; private set; } = [];

	/// <summary>
	/// Both timeouts are 9000 ms; a write blocked longer than that throws, and SendBytes turns it
	/// into a UsbDisconnectException.
	/// </summary>
	private const int ReadTimeout  = 9000;
	private const int WriteTimeout = 9000;

	public virtual Task<bool> OnHandshake(string portName)
	{
		ClosePort();
		OpenPort(portName);
		
		// Always reports success; an open failure throws out of OpenPort instead of producing
		// false.
		return Task.FromResult(true);
	}

	/// <summary>发送命令 - 逐字节发送</summary>
	public virtual void SendBytes(byte[] data)
	{
		if (data == null || data.Length == 0)
		{
			return;
		}

		if (SerialPort is not { IsOpen: true })
		{
			return;
		}
		
		try
		{
			SerialPort.Write(data, 0, data.Length);
		}
		catch (Exception ex)
		{
			GlobalLogger.Error(ex, $"[串口服务] 发送字节失败: {ex.Message}");
			// The caught exception is logged here but not attached, so callers see only the
			// disconnect type.
			throw new UsbDisconnectException();
		}
	}
    
	/// <summary>
	/// 接收器串口数据
	/// </summary>
	protected void OnReceivePortData(object sender, SerialDataReceivedEventArgs e)
	{
		try
		{
			if (SerialPort is not { IsOpen: true })
			{
				return;
			}
			
			int bytesToRead = SerialPort.BytesToRead;
			
			if (bytesToRead <= 0)
			{
				return;
			}
			
			// The buffer grows to the largest count seen and is reused for smaller reads. For
			// example, after a 64-byte event, a later 10-byte event reads into the first 10 bytes.
			if (bytesToRead > ReceiveBuffer.Length)
			{
				ReceiveBuffer = new byte[bytesToRead];
			}

			// Read can return fewer bytes than BytesToRead, so only the bytes actually read are
			// passed on.
			var bytesRead = SerialPort.Read(ReceiveBuffer, 0, bytesToRead);

			if (bytesRead > 0)
			{
				OnReceivePortBytes(ReceiveBuffer.AsSpan(0, bytesRead));
			}					
		}
		catch (TimeoutException tex)
		{
			// Only logged: this runs on the SerialPort event thread, where a throw would end the
			// process; a pad that is gone shows as a disconnect at the next SendBytes.
			GlobalLogger.Error(tex, "[串口服务] 数据接收超时");
		}
		catch (Exception ex)
		{
			GlobalLogger.Error(ex, $"[串口服务] 数据接收错误: {ex.Message}");
		}
	}

	/// <summary>
	/// 处理接受的
	/// </summary>
	/// <param name="data">接受的缓冲</param>
	protected virtual void OnReceivePortBytes(Span<byte> data)
	{ }
	
	/// <summary>
	/// 打开串口
	/// </summary>
	/// <param name="portName">串口名称</param>
	protected virtual void OpenPort(string portName)
	{
		try
		{
			// An already open port is kept as it is, even if portName differs.
			if (SerialPort is { IsOpen: true })
			{
				return;
			}

			SerialPort = new SerialPort();
			SerialPort.PortName = portName;
			SerialPort.BaudRate = BaudRate;
			SerialPort.Parity = Parity;
			SerialPort.DataBits = DataBits;
			SerialPort.StopBits = StopBits;
            
			// 设置超时时间
			SerialPort.Handshake = Handshake.None;
			SerialPort.ReadTimeout = ReadTimeout;
			SerialPort.WriteTimeout = WriteTimeout;
            
			// 设置数据接收事件
			SerialPort.DataReceived -= OnReceivePortData;
			SerialPort.DataReceived += OnReceivePortData;

			// Input and output buffers are discarded right after opening, so the receive handler
			// sees only bytes that arrive after this open.
			SerialPort.Open();
			
			// 清除缓冲区
			SerialPort.DiscardInBuffer();
			SerialPort.DiscardOutBuffer();
		}
		catch (Exception ex)
		{
			GlobalLogger.Error(ex, $"[串口服务] 打开串口失败: {ex.Message}");
			// Rethrown after logging, so callers such as OnHandshake see the failure.
			throw;
		}
	}

	/// <summary>
	/// 关闭端口
	/// </summary>
	public virtual void ClosePort()
	{
		if (SerialPort is { IsOpen: true })
		{
			SerialPort.Close();
			SerialPort.Dispose();   // 与 Open() 成对使用

		}
		// Set to null even when the port was not open, so the next OpenPort always builds a new
		// SerialPort.
		SerialPort = null;
	}
	
	public virtual void Dispose()
	{
		ClosePort();
		SerialPort?.Dispose();
	}
}
