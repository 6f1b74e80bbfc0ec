/*
 * Keeps a device's lamp-effect settings and writes them back whenever something changes. Load
 * reads the settings under a "typeId_version" key, stamps those ids on the instance and points
 * every lamp entry's save hook back at the device. From then on, any property set through SetField
 * (here or on a lamp) saves the whole device object before raising PropertyChanged. Lamp entries
 * read from storage are merged with the subclass's defined lamps by Name, so lamps defined after
 * the last save still appear.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DalleRo.Common;

namespace DalleRo.DeviceControllers
{
    public abstract class DeviceSettingsBase : ISave, INotifyPropertyChanged
    {
        /// <summary>
        /// Stored list of lamp entries; null until first read of SupportedLampSettings or until
        /// filled from storage.
        /// </summary>
        [JsonProperty] private List<LampSettingsBase> m_SupportedLampSettings;
        [JsonIgnore]
        public List<LampSettingsBase> SupportedLampSettings
        {
            // Runs the merge on every read: entries already present keep their stored state, and
            // any defined lamp whose Name is missing is appended. Example: stored [A], defined [A,
            // B] gives [A(stored), B].
            get
            {
                if (m_SupportedLampSettings == null)
                {
                    m_SupportedLampSettings = SupportedLampSettingsDefine;
                }

                foreach (var item in SupportedLampSettingsDefine)
                {
                    if (!m_SupportedLampSettings.Exists(e => e.Name == item.Name))
                    {
                        m_SupportedLampSettings.Add(item);
                    }
                }

                return m_SupportedLampSettings;
            }
        }

        /// <summary>
        /// Subclasses override this to declare their lamps; the base version is empty.
        /// </summary>
        [JsonIgnore]
        protected virtual List<LampSettingsBase> SupportedLampSettingsDefine { get; } = new List<LampSettingsBase>();

        /// <summary>
        /// Same "typeId_version" key that Load reads from, so saves overwrite the file that was
        /// loaded.
        /// </summary>
        [JsonIgnore]
        public string SettingsFileName => DeviceTypeId + "_" + DeviceVersion;

        [JsonIgnore]
        public string DeviceTypeId { get; private set; }

        [JsonIgnore]
        public string DeviceVersion { get; private set; }



        public LampSettingsBase SelectLamp(string lampName)
        {
            // Matches by exact Name; throws when nothing matches.
            var lamp = SupportedLampSettings.ToList().Find(e => e.Name == lampName);
            if (lamp != null)
            {
                // Every lamp whose Selected value actually changes triggers its own save.
                // Switching from A to B therefore saves twice, and the last save has only B
                // selected.
                foreach (var item in SupportedLampSettings)
                {
                    item.Selected = item == lamp;
                }
                return lamp;
            }
            throw new Exception("未找到名为：" + lampName + " 的灯效设置");
        }

        public LampSettingsBase GetSelectedLampSettings()
        {
            // Falls back to the first lamp when none is selected, and throws only when the list is
            // empty.
            return SupportedLampSettings.FirstOrDefault(x => x.Selected) ?? SupportedLampSettings.FirstOrDefault() ?? throw new Exception("没有任何灯效设置");
        }

        public void SaveToFile()
        {
            SettingsDatabase.Save(this, SettingsFileName);
        }


        public event PropertyChangedEventHandler? PropertyChanged;
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            // Saves before raising PropertyChanged, so handlers see the change already persisted.
            SaveToFile();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            // Equal values return false with no save and no event.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public static T Load<T>(string deviceTypeId, string deviceVersion) where T : DeviceSettingsBase, new()
        {
            var settings = SettingsDatabase.Load<T>(deviceTypeId + "_" + deviceVersion);
            // Ids are set before any lamp can trigger a save, because SettingsFileName depends on
            // them.
            settings.DeviceTypeId = deviceTypeId;
            settings.DeviceVersion = deviceVersion;
            foreach (var lampSetting in settings.SupportedLampSettings)
            {
                // Lets lamp property changes save the whole device settings.
                lampSetting.RegisterSaveFunc(settings);
            }
            return settings;
        }
    }
}
