/*
 * Watches the local root\CIMV2 WMI namespace for Win32_PnPEntity instances being created and
 * deleted. The constructor starts one watcher for each kind of event, and each watcher reports to
 * its own handler method on this class. CleanUp stops both watchers and detaches their handlers.
 */
using System;
using System.Management;
using System.Windows.Forms;


namespace BTRemote
{
	//This class uses WMI to watch for device change events.
	internal class PortMonitor
	{
        private ManagementEventWatcher CreateWatcher;
        private ManagementEventWatcher DeleteWatcher;
        private WqlEventQuery CreateEvent;
        private WqlEventQuery DeleteEvent;
        private ManagementScope scope;

        public PortMonitor()
        {
            CreateWatcher = null;
            DeleteWatcher = null;
            // Connect to the local computer
            scope = new ManagementScope("root\\CIMV2");
            scope.Options.EnablePrivileges = true;          // sets required privilege
            // If any step here throws, the remaining steps are skipped and only the message is
            // shown, so the delete watcher can stay null while the create watcher is already
            // running.
            try
            {
                CreateEvent = new WqlEventQuery();
                CreateEvent.EventClassName = "__InstanceCreationEvent";
                // WMI polls for new instances once a second, so a device can be reported up to
                // about a second after it appears.
                CreateEvent.WithinInterval = new TimeSpan(0, 0, 1);
                CreateEvent.Condition = "TargetInstance ISA 'Win32_PnPEntity' ";
                CreateWatcher = new ManagementEventWatcher(scope, CreateEvent);
                CreateWatcher.EventArrived += new
                    EventArrivedEventHandler(PortCreateEventArrived);
                CreateWatcher.Start();

                DeleteEvent = new WqlEventQuery();
                DeleteEvent.EventClassName = "__InstanceDeletionEvent";
                DeleteEvent.WithinInterval = new TimeSpan(0, 0, 1);
                DeleteEvent.Condition = "TargetInstance ISA 'Win32_PnPEntity' ";
                DeleteWatcher = new ManagementEventWatcher(scope, DeleteEvent);
                DeleteWatcher.EventArrived += new
                                EventArrivedEventHandler(PortDeleteArrived);
                DeleteWatcher.Start();


            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        //this method safely handles removing the wmi port watcher event handlers
        public void CleanUp()
        {
            try
            {
                // The null checks cover watchers that were never created because the constructor
                // failed early.
                if (CreateWatcher != null)
                {
                    CreateWatcher.Stop();
                    // Removing a new delegate for the same method works because delegate equality
                    // compares the target and the method.
                    CreateWatcher.EventArrived -= new EventArrivedEventHandler(PortCreateEventArrived);
                }
                if (DeleteWatcher != null)
                {
                    DeleteWatcher.Stop();
                    DeleteWatcher.EventArrived -= new EventArrivedEventHandler(PortDeleteArrived);
                }
            }
            catch (Exception e) { MessageBox.Show(e.Message); }
        }
	    /// <summary>
	    /// The create watcher invokes this on a background thread, not on the UI thread.
	    /// </summary>
	    public void PortCreateEventArrived(object sender, EventArrivedEventArgs e)
	    {
    		
	    }
    	
  	    public void PortDeleteArrived(object sender, EventArrivedEventArgs e)
	    { 		
	    } 
    }//PortMonitor	
}
