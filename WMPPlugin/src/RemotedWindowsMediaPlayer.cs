/*
 * Hosts the media player control inside a Windows Forms AxHost, and offers itself to that control
 * as OLE client site and service provider. When the host creates its window, AttachInterfaces
 * takes the control object, stores it in objpt, hands this instance to it as client site, and then
 * runs the caller's delegate. If the base class cannot create the ActiveX window, CreateHandle
 * falls back to a HostedPlayer built on WMPLib's player class and runs the same attach step on it.
 * A service request for the one interface id checked here returns a new RemoteHostInfo; other
 * requests and most client-site calls throw a COMException.
 */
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
        /// <summary>
        /// Runs at the end of each successful attach, after the client site is set. It may be null,
        /// in which case it is skipped.
        /// </summary>
        AttachInterfacesDelegate attachInterfacesDelegate;

        /// <summary>
        /// The string passed to the base names the same class id as the Clsid attribute, so AxHost
        /// creates that control.
        /// </summary>
        public RemotedWindowsMediaPlayer(AttachInterfacesDelegate attachInterfacesDlgt)
            : base("6bf52a52-394a-11d3-b153-00c04f79faa6")            
        {
            this.attachInterfacesDelegate = attachInterfacesDlgt;
        }


        /// <summary>
        /// AxHost calls this once its control exists, and CreateHandle calls it directly on the
        /// fallback path. Because this is typed as RemotedWindowsMediaPlayer, GetOcx here resolves
        /// to the hiding version below, so it returns hostedOcx when that is set.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // If the object does not implement IOleObject, ole is null and SetClientSite
                // throws; the empty catch then ends the method before the delegate runs.
                IOleObject ole = this.GetOcx() as IOleObject;

                // Stored before SetClientSite, so GetOcxObj still returns the object even if that
                // call throws.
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

        /// <summary>
        /// Holds the last object seen by AttachInterfaces; it is null until the first attach.
        /// </summary>
        public object objpt;
        
        public object GetOcxObj()
        {
            return objpt;
        }

        // Under Mono AxHost hosts no ActiveX control: its CreateHandle throws NotSupportedException
        // and its GetOcx stays null. There the player is WMPLib's own object, attached the same way.
        private object hostedOcx;

        /// <summary>
        /// Declared with new rather than override, so a call made through an AxHost-typed reference
        /// still reaches base.GetOcx and never sees hostedOcx.
        /// </summary>
        public new object GetOcx()
        {
            return hostedOcx ?? base.GetOcx();
        }

        /// <summary>
        /// On the fallback path, the null check keeps the host to at most one HostedPlayer even if
        /// CreateHandle runs again.
        /// </summary>
        protected override void CreateHandle()
        {
            try
            {
                base.CreateHandle();
            }
            catch (NotSupportedException)
            {
                if (hostedOcx == null)
                {
                    hostedOcx = new HostedPlayer();
                    AttachInterfaces();
                }
            }
        }

        /// <summary>
        /// WMPLib's player as the OLE object of this host: it keeps its client site, and the
        /// other OLE calls are not implemented.
        /// </summary>
        private class HostedPlayer : WindowsMediaPlayerClass, IOleObject
        {
            /// <summary>
            /// Set by the host through SetClientSite in AttachInterfaces, and null until then.
            /// </summary>
            private IOleClientSite clientSite;

            void IOleObject.SetClientSite(IOleClientSite pClientSite) { clientSite = pClientSite; }
            IOleClientSite IOleObject.GetClientSite() { return clientSite; }
            void IOleObject.SetHostNames(string szContainerApp, string szContainerObj) { throw NotImplemented(); }
            void IOleObject.Close(uint dwSaveOption) { throw NotImplemented(); }
            void IOleObject.SetMoniker(uint dwWhichMoniker, object pmk) { throw NotImplemented(); }
            object IOleObject.GetMoniker(uint dwAssign, uint dwWhichMoniker) { throw NotImplemented(); }
            void IOleObject.InitFromData(object pDataObject, bool fCreation, uint dwReserved) { throw NotImplemented(); }
            object IOleObject.GetClipboardData(uint dwReserved) { throw NotImplemented(); }
            void IOleObject.DoVerb(uint iVerb, uint lpmsg, object pActiveSite, uint lindex, uint hwndParent, uint lprcPosRect) { throw NotImplemented(); }
            object IOleObject.EnumVerbs() { throw NotImplemented(); }
            void IOleObject.Update() { throw NotImplemented(); }
            /// <summary>
            /// Unlike the other unimplemented members, this one returns a status value instead of
            /// throwing.
            /// </summary>
            HResults IOleObject.IsUpToDate() { return HResults.E_NOTIMPL; }
            Guid IOleObject.GetUserClassID() { throw NotImplemented(); }
            string IOleObject.GetUserType(uint dwFormOfType) { throw NotImplemented(); }
            void IOleObject.SetExtent(uint dwDrawAspect, object psizel) { throw NotImplemented(); }
            object IOleObject.GetExtent(uint dwDrawAspect) { throw NotImplemented(); }
            uint IOleObject.Advise(object pAdvSink) { throw NotImplemented(); }
            void IOleObject.Unadvise(uint dwConnection) { throw NotImplemented(); }
            object IOleObject.EnumAdvise() { throw NotImplemented(); }
            uint IOleObject.GetMiscStatus(DVASPECT dwAspect) { throw NotImplemented(); }
            void IOleObject.SetColorScheme(object pLogpal) { throw NotImplemented(); }

            /// <summary>
            /// Builds the exception thrown by the unimplemented members, so they all share one
            /// message and HRESULT.
            /// </summary>
            private static COMException NotImplemented() { return new COMException("Not Implemented", unchecked((int)0x80004001)); }
        }

        // IOleServiceProvider methods
        IntPtr IOleServiceProvider.QueryService(ref Guid guidService, ref Guid riid)
        {
            // Each matching request builds a new RemoteHostInfo and returns a COM interface
            // pointer for it, typed as IWMPRemoteMediaServices. Any other riid throws, and
            // guidService is never consulted.
            if (riid == new Guid("cbb92747-741f-44fe-ab5b-f1a48f3b2a59"))
            {
                IWMPRemoteMediaServices remote = new RemoteHostInfo();
                return Marshal.GetComInterfaceForObject(remote, typeof(IWMPRemoteMediaServices));
            }

            throw new COMException("No Interface", unchecked((int)0x80004002));
        }

        /// <summary>
        /// Gives the same check and the same result as QueryService.
        /// </summary>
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
