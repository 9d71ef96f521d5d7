/*
 * Tells when the USB-UIRT (an FTDI USB device, vendor 0403, product F850) is plugged in or removed,
 * from the Plug and Play events of Windows Management Instrumentation. USBStateChanged is called on
 * a WMI thread. Where WMI is not to be had, no changes are reported.
 */
using System;
using System.Management;

namespace USBUIRT.Control
{
    public class USBEventMonitor
    {
        private const string DeviceID = @"USB\VID_0403&PID_F850";

        /// <summary>
        /// Called with true when the device is plugged in and false when it is removed.
        /// </summary>
        public USBStateChangeDelegate USBStateChanged;

        private ManagementEventWatcher watcher;

        public USBEventMonitor()
        {
            try
            {
                watcher = new ManagementEventWatcher(new WqlEventQuery("__InstanceOperationEvent", TimeSpan.FromSeconds(2), "TargetInstance ISA 'Win32_PnPEntity'"));
                watcher.EventArrived += new EventArrivedEventHandler(watcher_EventArrived);
                watcher.Start();
            }
            catch (Exception)
            {
                // no WMI here, so plugging in and removing go unreported
                watcher = null;
            }
        }

        private void watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            ManagementBaseObject device = (ManagementBaseObject)e.NewEvent["TargetInstance"];
            string deviceID = device["DeviceID"] as string;
            USBStateChangeDelegate stateChanged = USBStateChanged;

            if (deviceID != null && deviceID.StartsWith(DeviceID, StringComparison.OrdinalIgnoreCase) && stateChanged != null)
            {
                string eventClass = e.NewEvent.ClassPath.ClassName;
                if (eventClass == "__InstanceCreationEvent")
                {
                    stateChanged(true);
                }
                else if (eventClass == "__InstanceDeletionEvent")
                {
                    stateChanged(false);
                }
            }
        }

        /// <summary>
        /// Stops watching; no more changes are reported.
        /// </summary>
        public void CleanUp()
        {
            USBStateChanged = null;
            if (watcher != null)
            {
                watcher.Stop();
                watcher.Dispose();
                watcher = null;
            }
        }
    }
}
