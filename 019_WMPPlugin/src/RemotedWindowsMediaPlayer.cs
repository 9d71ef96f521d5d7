using System;
using System.Windows.Forms;
using WMPLib;
using System.Runtime.InteropServices;
using System.Security.Permissions;




namespace WMPPlugin
{
    [ClassInterface(ClassInterfaceType.AutoDispatch), ComVisible(true), AxHost.Clsid("{6bf52a52-394a-11d3-b153-00c04f79faa6}")]
    public class RemotedWindowsMediaPlayer : AxHost, IOleServiceProvider, IOleClientSite
    {
        AttachInterfacesDelegate attachInterfacesDelegate;

        public RemotedWindowsMediaPlayer(AttachInterfacesDelegate attachInterfacesDlgt)
            : base("6bf52a52-394a-11d3-b153-00c04f79faa6")            
        {
            this.attachInterfacesDelegate = attachInterfacesDlgt;
        }


        protected override void AttachInterfaces()
        {
            try
            {
                IOleObject ole = this.GetOcx() as IOleObject;

                objpt = this.GetOcx();
                ole.SetClientSite(this);

                //call the event handler - this handler will add the event code to the control object                   
                if (attachInterfacesDelegate != null)
                {
                    attachInterfacesDelegate();
                }
               
            }
            catch (Exception)
            {
            }

        }

        public object objpt;
        
        public object GetOcxObj()
        {
            return objpt;
        }

        // IOleServiceProvider methods
        IntPtr IOleServiceProvider.QueryService(ref Guid guidService, ref Guid riid)
        {
            if (riid == new Guid("cbb92747-741f-44fe-ab5b-f1a48f3b2a59"))
            {
                IWMPRemoteMediaServices remote = new RemoteHostInfo();
                return Marshal.GetComInterfaceForObject(remote, typeof(IWMPRemoteMediaServices));
            }

            throw new COMException("No Interface", unchecked((int)0x80004002));
        }

        IntPtr IOleServiceProvider.QueryInterface(ref Guid guidService, ref Guid riid)
        {
            if (riid == new Guid("cbb92747-741f-44fe-ab5b-f1a48f3b2a59"))
            {
                IWMPRemoteMediaServices remote = new RemoteHostInfo();
                return Marshal.GetComInterfaceForObject(remote, typeof(IWMPRemoteMediaServices));
            }

            throw new COMException("No Interface", unchecked((int)0x80004002));
        }

        // IOleClientSite methods
        void IOleClientSite.SaveObject() { throw new COMException("Not Implemented", unchecked((int)0x80004001)); }
        object IOleClientSite.GetMoniker(uint dwAssign, uint dwWhichMoniker) { throw new COMException("Not Implemented", unchecked((int)0x80004001)); }
        object IOleClientSite.GetContainer() { throw new COMException("Not Implemented", unchecked((int)0x80004001)); }
        void IOleClientSite.ShowObject() { throw new COMException("Not Implemented", unchecked((int)0x80004001)); }
        void IOleClientSite.OnShowWindow(bool fShow) { throw new COMException("Not Implemented", unchecked((int)0x80004001)); }
        void IOleClientSite.RequestNewObjectLayout() { throw new COMException("Not Implemented", unchecked((int)0x80004001)); }

    }
}
