/*
 * The device-settings view reuses the lamp-settings parameter container and dropdown without
 * changes.
 */
namespace DalleRo.Components.Views.Propertes.DeviceSettings;

public class DeviceSettingsParametersContainer : LampSettingsParametersContainer;

public class DeviceSettingsDrowdown : LampSettingsDrowdown;
