/*
 * Holds one lamp effect's selection state and its subclass-supplied name, controller and view.
 * Only the Selected flag is stored, through its private field. Changes made through Selected or
 * SetField call back into the registered ISave, normally the owning device settings, and then
 * raise PropertyChanged. RegisterSaveFunc must run before any such change, because
 * OnPropertyChanged calls SaveFunc without a null check.
 */
using Newtonsoft.Json;
using DalleRo.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DalleRo.DeviceControllers
{
    public abstract class LampSettingsBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Not stored; the device matches stored entries to defined lamps by this value.
        /// </summary>
        [JsonIgnore]
        public abstract string Name { get; }
        /// <summary>
        /// The serialized form of Selected, since the public property is ignored by JSON.
        /// </summary>
        [JsonProperty]
        private bool m_Selected;

        [JsonIgnore]
        public abstract ILampController LampController { get; }

        [JsonIgnore]
        public abstract Microsoft.AspNetCore.Components.RenderFragment View { get; }

        [JsonIgnore]
        protected ISave SaveFunc { get; private set; }


        public event PropertyChangedEventHandler? PropertyChanged;

        [JsonIgnore]
        public bool Selected
        {
            get => m_Selected;
            set
            {
                // Setting the same value returns early, with no save and no event.
                if (m_Selected == value)
                {
                    return;
                }
                m_Selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        public void RegisterSaveFunc(ISave saveFunc)
        {
            SaveFunc = saveFunc;
        }

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            // Saves through the owner, so one lamp change writes the whole device file.
            SaveFunc.SaveToFile();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetField<T>(ref T field, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            // Returns false without saving when the value is unchanged.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
