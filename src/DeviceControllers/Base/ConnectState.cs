namespace DalleRo.DeviceControllers.Base;

/// <summary>
/// Order runs from None through Handshake to Connected; None is 0 and so is the default.
/// </summary>
public enum ConnectState
{
    /// <summary>
    /// 未连接
    /// </summary>
    None,
    
    /// <summary>
    /// 正在握手
    /// </summary>
    Handshake,
    
    /// <summary>
    /// 已连接
    /// </summary>
    Connected,
}
