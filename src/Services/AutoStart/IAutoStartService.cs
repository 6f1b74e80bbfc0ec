namespace DalleRo.Services.AutoStart;

/// <summary>
/// Enable, Disable and IsEnabled control whether the app starts when the computer starts.
/// </summary>
public interface IAutoStartService
{
    /// <summary>
    /// 启用开机自启动
    /// </summary>
    void Enable();
    
    /// <summary>
    /// 禁用开机自启动
    /// </summary>
    void Disable();
    
    /// <summary>
    /// 是否已启用
    /// </summary>
    bool IsEnabled();
}
