using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Unset fields keep the defaults below, so a notification sounds, vibrates and flashes the LED
    /// unless these are switched off. Vibration { 1000, 1000 } is one on and one off period of
    /// equal length, and it only applies when Vibrate is true. LightOnMs and LightOffMs of 3000
    /// blink the LED 3 s on and 3 s off. Reusing an Id replaces the earlier notification.
    /// </summary>
    [Serializable]
    public class NotificationParams
    {
        /// <summary>
        /// The code that identifies this notification
        /// If a notification with this id already exists, it will be updated with the new values
        /// </summary>
        public int Id;
        /// <summary>
        /// The amount of time before the notification is fired
        /// </summary>
        public TimeSpan Delay;
        /// <summary>
        /// The title of this notification item
        /// </summary>
        public string Title;
        /// <summary>
        /// The text that will be displayed on this notification item
        /// </summary>
        public string Message;
        /// <summary>
        /// The text that will be displayed in the ticker
        /// </summary>
        public string Ticker;
        /// <summary>
        /// The icon that will be displayed in the notification bar and the top of the notification itself
        /// </summary>
        public NotificationIcon SmallIcon;
        /// <summary>
        /// The color tint that will be applied to the notification icon in Android 5.0+
        /// </summary>
        public Color SmallIconColor;
        /// <summary>
        /// The level 4 icon that will appear in the notification, should be placed in Resources/Plugins/Notifications
        /// </summary>
        public string LargeIcon;
        /// <summary>
        /// The mode that determines the behavior of the notification when opened
        /// </summary>
        public NotificationExecuteMode ExecuteMode;
        /// <summary>
        /// Set this to make sound when notification is displayed
        /// </summary>
        public bool Sound = true;
        /// <summary>
        /// Set this to make vibrations when notification is displayed
        /// </summary>
        public bool Vibrate = true;
        /// <summary>
        /// Set to match a vibration pattern of ON,OFF,ON,OFF,... Example: { 1000, 1000 }.
        /// (Must also set the Vibrate property to true for this to take effect)
        /// </summary>
        public int[] Vibration = { 1000, 1000 };
        /// <summary>
        /// Set this to make LED Lights on device flash when notification is displayed
        /// </summary>
        public bool Light = true;
        /// <summary>
        /// Set to specify for how long the LED should light up in ms
        /// </summary>
        public int LightOnMs = 3000;
        /// <summary>
        /// Set to specify for how long the LED should be turned off in ms
        /// </summary>
        public int LightOffMs = 3000;
        /// <summary>
        /// Set ARGB value that you would like the LED Lights to blink on device
        /// </summary>
        public Color LightColor = Color.green;
        /// <summary>
        /// String containing data you want transfer to application with the notification
        /// </summary>
        public string CallbackData;

    }
}
