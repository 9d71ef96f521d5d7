using NetworkLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace TSTest.Toshiba
{
    public class ToshibaControl : BTStack
    {
        private bool stackOnline = false;
        private unsafe ToshibaStack* toshibaStack;
        private MessageWindow messageWindow;
        public MessageCallbackDelegate messageCallbackDelegate;
        public PacketReceivedDelegate packetReceivedDelegate;
        public ClientOfflineDelegate clientOfflineDelegate;
        public MessageCompleteDelegate messageCompleteDelegate;
        private System.Timers.Timer checkStackTimer;
        private System.Timers.Timer connectionTimeoutTimer;
        public ClientConnectStartDelegate clientConnectStartDelegate;
        public ClientConnectCompleteDelegate clientConnectCompleteDelegate;
        private unsafe HWND__* hwndMessageWindow;
        private Object stackCheckLock;
        private GCHandle gch, gch2, gch3, gch4, gch5, gch6;

        public delegate void ClientConnectCompleteDelegate();
        public delegate void ClientConnectStartDelegate();
        public delegate void ClientOfflineDelegate();
        public unsafe delegate void MessageCallbackDelegate(sbyte* str);
        public delegate void MessageCompleteDelegate([MarshalAs(UnmanagedType.U1)] bool result);
        public unsafe delegate void PacketReceivedDelegate(byte* buffer, int packeLength);

        // Constructor
        //----------------------------------------------------------------------   
        public ToshibaControl(IBTController pBtController)
        {
            btController = pBtController;
            clientConnected = false;

            stackCheckLock = new Object();
        }

        // Close
        //---------------------------------------------------------------------- 
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool Close()
        {
            bool stackClosed = true;
            bool result = true;

            //? Close stack timer
            if (checkStackTimer != null)
            {
                checkStackTimer.Stop();
                checkStackTimer.Dispose();
                checkStackTimer = null;
            }
            if (connectionTimeoutTimer != null)
            {
                connectionTimeoutTimer.Stop();
                connectionTimeoutTimer.Dispose();
            }

            // Close the stack
            lock (stackCheckLock)
            if (toshibaStack != null)
            {
                result = toshibaStack->CloseStack();

                // Delete the unmanaged Toshiba Stack
                ToshibaStack.Delete(toshibaStack);
                toshibaStack = null;

                if (result == stackClosed)
                    btController.StackMessage("Toshiba stack controller closed");
            }

            //? Delete GCHandles (pointers to the delegates that were passed to the stack functions on initialisation)
            if (gch.IsAllocated) gch.Free();
            if (gch2.IsAllocated) gch2.Free();
            if (gch3.IsAllocated) gch3.Free();
            if (gch4.IsAllocated) gch4.Free();
            if (gch5.IsAllocated) gch5.Free();
            if (gch6.IsAllocated) gch6.Free();

            return result;
        }

        // SendMessage
        //---------------------------------------------------------------------- 
        [return: MarshalAs(UnmanagedType.U1)] 
        public override unsafe bool SendMessage(byte* message, int length)
        {
            if (toshibaStack != null)
                return toshibaStack->SendMessage(message, length);
            else
                return false;
        }

        // SetTransmitMTU
        //---------------------------------------------------------------------- 
        public override unsafe void SetTransmitMTU(int value)
        {
            if (toshibaStack != null)
            {
                int* p = (int*)(((byte*)toshibaStack) + 74772);
                *p = value;
            }
        }

        // CloseClientConnection
        //---------------------------------------------------------------------- 
        public override unsafe void CloseClientConnection()
        {
            //? Simulate the PC having gone offline to get the app to respond
            btController.ClientOffline();
            btController.StackMessage("Client offline (auto)");

            if (toshibaStack != null)
                toshibaStack->DisconnectClient();
        }

        // Reboot - Toshiba stack doesn't seem to like being rebooted, so just close the client connection
        //---------------------------------------------------------------------- 
        public override unsafe void Reboot()
        {
            if (toshibaStack != null)
                toshibaStack->DisconnectClient();
        }

        //? Not applicable for Toshiba (just put in because they are abstract in the base class)
        public override void SetPacketSize(int size) { }
        public override void SetFlowControl([MarshalAs(UnmanagedType.U1)] bool value) { }

        // Suspend - Suspend/Resume when, for examples, an incoming call comes in to the PC or when a call is answered 
        // on the PC.  Necessary for cellphones such as Sony Ericsson P990i
        //----------------------------------------------------------------------
        public override void Suspend()
        {
        }

        // Resume
        //----------------------------------------------------------------------
        public override void Resume()
        {
        }

        //---------------------------------------------------------------------- 
        public unsafe void OnStackMessageReceived(int mssg, int wparam, IntPtr lParam)
        {
            if (toshibaStack != null)
                toshibaStack->OnZetaMessageReceived(mssg, wparam, lParam);
        }

        // OnLogMessage
        //----------------------------------------------------------------------
        private unsafe void OnLogMessage(sbyte* str)
        {
            string message = new string(str);
            if (message != null)
            {
                btController.StackMessage(message);
            }
        }

        //? Check the online status of the hardware
        //---------------------------------------------------------------------- 
        private unsafe void OnStackTimerTick(object source, ElapsedEventArgs e)
        {
            if (Monitor.TryEnter(stackCheckLock))
            {
                if (toshibaStack != null)
                {
                    // Stack thinks its is offline (ie. bluetooth hardware not powered or the stack not initialised)
                    if (!stackOnline)
                    {
                        if (toshibaStack->ZetaStackOnline())
                        {
                            bool result = toshibaStack->ZetaInitialise(hwndMessageWindow);

                            stackOnline = result? true : false;

                            if (result) 
                            {
                                btController.StackMessage("Toshiba stack online");
                            }
                            else   
                                btController.StackMessage("Toshiba stack failed to go online");
                        }
                    }

                        // Confirm the stack is still online 
                    else if (toshibaStack->ZetaStackOnline() == false)
                    {
                        stackOnline = false;
                        btController.StackMessage("Toshiba stack has gone offline");
                    }
                }
                Monitor.Exit(stackCheckLock);
            }
        }


        // OnClientConnectStart
        //---------------------------------------------------------------------- 
        private void OnClientConnectStart()
        {
            btController.StackMessage("OnClientConnectStart");

            // To prevent the stack getting stuck while waiting for a connection,
            // start a timer to recycle it (without warning to the client)
            // if not completed in specified time
            if (connectionTimeoutTimer == null)
            {
                connectionTimeoutTimer = new System.Timers.Timer();
                connectionTimeoutTimer.Elapsed += new ElapsedEventHandler(OnConnectTimeout);
            }
            connectionTimeoutTimer.Interval = 8000;
            connectionTimeoutTimer.Start();
        }

        // OnClientConnectComplete
        //---------------------------------------------------------------------- 
        private void OnClientConnectComplete()
        {
            btController.StackMessage("OnClientConnectComplete");

            connectionTimeoutTimer.Stop();
        }

        // OnConnectTimeout - recycle the stack without warning client, so that
        // it won't get stuck if canceled while in ConnectStart state
        //---------------------------------------------------------------------- 
        private unsafe void OnConnectTimeout(Object source, ElapsedEventArgs e)
        {
            connectionTimeoutTimer.Stop();

            if (toshibaStack != null)
                toshibaStack->DisconnectClient();
        }
    }
}
