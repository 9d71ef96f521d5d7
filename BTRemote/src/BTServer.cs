/*
 * The PC end of the phone's link: a serial port (the Bluetooth serial port profile shows as one)
 * carrying OBEX-framed packets: an opcode, the two-byte big-endian length of the whole packet, then
 * headers. As in OBEX, a header id's top two bits give its form: text (0x00: a two-byte length, then
 * UTF-16 big-endian text ending in a null), bytes (0x40: a two-byte length, then the bytes), one byte
 * (0x80) or four bytes (0xC0).
 * What the phone sends, and the answer:
 *   CONNECT (version, flags, its max packet size)  -> OK (version, flags, MAX_PACKET_SIZE)
 *   PUT_FINAL_BIT DEVICE_INFO (the device name, then "WxH" of its screen on a second line),
 *     DEVICE_ADDRESS, DEVICE_MIDLET_VERSION, DEVICE_MIDP_VERSION  -> OK; raises ClientConnected
 *   GET_FINAL_BIT GET_PROFILE_LIST                 -> one PROFILE_LIST_RESPONSE a profile name
 *   GET_FINAL_BIT GET_PROFILE (a profile name)     -> one PROFILE_RESPONSE a menu item
 *   GET_FINAL_BIT PROFILE_IMAGE (a profile name)   -> LENGTH, BODY..., END_BODY: its skin as PNG
 *   GET_FINAL_BIT NAME "screen"                    -> LENGTH, BODY..., END_BODY: the desktop as JPEG
 *   PUT_FINAL_BIT SEND_COMMAND (the profile's name), then MENU_COMMAND (the item's index) or
 *     KEY_COMMAND (the key code) in four bytes  -> OK; raises CommandReceived with the command string
 *     ProfileDatabase gives it
 *   DISCONNECT                                     -> OK
 * An answer longer than MAX_PACKET_SIZE comes in several packets, CONTINUE but the last (OK); the
 * phone asks for each next one with an empty GET_FINAL_BIT.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using BTProfile;

namespace BTRemote
{
    public class BTServer
    {
        private const string SCREEN_NAME = "screen";
        private const int SCREEN_QUALITY = 75;

        private ProfileDatabase profiles;
        private SerialPort port;
        private Thread readThread;
        private volatile bool reading;
        private string deviceAddress = "";
        private Size screenSize = Size.Empty;
        private ScreenCapture screenCapture;
        private Queue<byte[]> pendingPackets = new Queue<byte[]>();

        public event BTStateHandler StateChanged;
        public event ClientConnectHandler ClientConnected;
        public event BTCommsHandler CommandReceived;

        public BTServer(ProfileDatabase profileDatabase)
        {
            profiles = profileDatabase;
        }

        /// <summary>
        /// The open port, or null.
        /// </summary>
        public string PortName
        {
            get { return (port != null) ? port.PortName : null; }
        }

        public void Open(string portName)
        {
            Close();
            SerialPort newPort = new SerialPort(portName);
            newPort.ReadTimeout = 500;
            newPort.Open();
            port = newPort;
            reading = true;
            readThread = new Thread(ReadPackets);
            readThread.IsBackground = true;
            readThread.Start();
            RaiseState(BTState.Waiting, portName + " open, waiting for the phone");
        }

        public void Close()
        {
            if (port == null) return;
            reading = false;
            readThread.Join();
            port.Close();
            port = null;
            StopScreen();
            RaiseState(BTState.Offline, "Port closed");
        }

        private void ReadPackets()
        {
            byte[] buffer = new byte[OBEX.MAX_BUFFER_SIZE];
            int count = 0;
            int length;
            while (reading)
            {
                try
                {
                    count += port.Read(buffer, count, buffer.Length - count);

                    // each whole packet is answered; a part waits for the rest
                    while ((count >= 3) && (count >= (length = (buffer[1] << 8) | buffer[2])))
                    {
                        byte[] packet = new byte[Math.Max(length, 3)];
                        Array.Copy(buffer, packet, packet.Length);
                        count -= packet.Length;
                        Array.Copy(buffer, packet.Length, buffer, 0, count);
                        byte[] response = HandlePacket(packet);
                        if (response != null) port.Write(response, 0, response.Length);
                    }

                    // a packet longer than the buffer is dropped
                    if (count == buffer.Length) count = 0;
                }
                catch (TimeoutException)
                {
                }
                catch (Exception e)
                {
                    RaiseState(BTState.Error, "Link error - " + e.Message);
                    reading = false;
                }
            }
        }

        private byte[] HandlePacket(byte[] packet)
        {
            Dictionary<int, byte[]> headers = ReadHeaders(packet);
            try
            {
                switch (packet[0])
                {
                    case OBEX.CONNECT:
                        pendingPackets.Clear();
                        RaiseState(BTState.OBEX_connect, "Client connected");
                        return Packet(OBEX.OK, new byte[] { OBEX.VERSION, OBEX.FLAGS, OBEX.MAX_PACKET_SIZE >> 8, OBEX.MAX_PACKET_SIZE & 0xFF });
                    case OBEX.DISCONNECT:
                        StopScreen();
                        RaiseState(BTState.OBEX_disconnect, "Client disconnected");
                        return Packet(OBEX.OK, new byte[0]);
                    case OBEX.PUT:
                    case OBEX.PUT_FINAL_BIT:
                        Put(headers);
                        return Packet((packet[0] == OBEX.PUT) ? OBEX.CONTINUE : OBEX.OK, new byte[0]);
                    case OBEX.GET:
                    case OBEX.GET_FINAL_BIT:
                        return Get(headers);
                }
            }
            catch (Exception e)
            {
                RaiseState(BTState.Error, "Unable to answer the phone - " + e.Message);
                return Packet(OBEX.OK, new byte[0]);
            }
            return null;
        }

        private void Put(Dictionary<int, byte[]> headers)
        {
            if (headers.ContainsKey(OBEX.DEVICE_INFO))
            {
                string[] info = Text(headers, OBEX.DEVICE_INFO).Split('\n');
                string[] size = (info.Length > 1) ? info[1].Split('x') : new string[0];
                screenSize = (size.Length == 2) ? new Size(int.Parse(size[0]), int.Parse(size[1])) : Size.Empty;
                deviceAddress = Text(headers, OBEX.DEVICE_ADDRESS);
                if (ClientConnected != null)
                    ClientConnected(this, new ClientConnectArgs(info[0], deviceAddress, Text(headers, OBEX.DEVICE_MIDLET_VERSION), Text(headers, OBEX.DEVICE_MIDP_VERSION), screenSize));
            }

            foreach (int commandType in new int[] { OBEX.MENU_COMMAND, OBEX.KEY_COMMAND })
            {
                byte[] code;
                if (headers.TryGetValue(commandType, out code) && (code.Length == 4))
                {
                    RemoteCommand command = new RemoteCommand();
                    command.CommandType = commandType;
                    command.RemoteCode = (code[0] << 24) | (code[1] << 16) | (code[2] << 8) | code[3];
                    command.BTAddress = deviceAddress;
                    command.ProfileName = Text(headers, OBEX.SEND_COMMAND);
                    string commandString = profiles.GetCommandString(command);
                    if (!String.IsNullOrEmpty(commandString) && (CommandReceived != null))
                        CommandReceived(this, new BTCommsArgs(commandString));
                }
            }
        }

        private byte[] Get(Dictionary<int, byte[]> headers)
        {
            List<byte[]> answer = new List<byte[]>();
            if (headers.ContainsKey(OBEX.GET_PROFILE_LIST))
            {
                foreach (string name in profiles.GetAllProfileNames())
                    answer.Add(Packet(OBEX.PROFILE_LIST_RESPONSE, TextBytes(name)));
            }
            else if (headers.ContainsKey(OBEX.GET_PROFILE))
            {
                foreach (string item in profiles.GetProfileMenuItemNames(Text(headers, OBEX.GET_PROFILE)))
                    answer.Add(Packet(OBEX.PROFILE_RESPONSE, TextBytes(item)));
            }
            else if (headers.ContainsKey(OBEX.PROFILE_IMAGE))
            {
                Profile profile = profiles.GetProfile(Text(headers, OBEX.PROFILE_IMAGE));
                MemoryStream skin = new MemoryStream();
                if ((profile != null) && (profile.Skin != null)) profile.Skin.Save(skin, ImageFormat.Png);
                answer = BodyHeaders(skin.ToArray());
            }
            else if (Text(headers, OBEX.NAME) == SCREEN_NAME)
            {
                if ((screenCapture == null) && !screenSize.IsEmpty) screenCapture = new ScreenCapture(SCREEN_QUALITY, screenSize);
                answer = BodyHeaders((screenCapture != null) ? screenCapture.GetImageBytes() : new byte[0]);
            }
            else if (pendingPackets.Count > 0)
            {
                return pendingPackets.Dequeue();
            }

            // the headers go in as few packets as MAX_PACKET_SIZE allows
            pendingPackets.Clear();
            List<byte> data = new List<byte>();
            foreach (byte[] header in answer)
            {
                if ((data.Count > 0) && (3 + data.Count + header.Length > OBEX.MAX_PACKET_SIZE))
                {
                    pendingPackets.Enqueue(Packet(OBEX.CONTINUE, data.ToArray()));
                    data.Clear();
                }
                data.AddRange(header);
            }
            pendingPackets.Enqueue(Packet(OBEX.OK, data.ToArray()));
            return pendingPackets.Dequeue();
        }

        /// <summary>
        /// LENGTH, then the bytes in BODY headers that fit a packet beside it, the last as END_BODY.
        /// </summary>
        private static List<byte[]> BodyHeaders(byte[] bytes)
        {
            List<byte[]> headers = new List<byte[]>();
            headers.Add(new byte[] { OBEX.LENGTH, (byte)(bytes.Length >> 24), (byte)(bytes.Length >> 16), (byte)(bytes.Length >> 8), (byte)bytes.Length });
            int chunkSize = OBEX.MAX_PACKET_SIZE - 11;
            int offset = 0;
            do
            {
                int size = Math.Min(chunkSize, bytes.Length - offset);
                byte[] chunk = new byte[size];
                Array.Copy(bytes, offset, chunk, 0, size);
                offset += size;
                headers.Add(Packet((offset < bytes.Length) ? OBEX.BODY : OBEX.END_BODY, chunk));
            }
            while (offset < bytes.Length);
            return headers;
        }

        private static Dictionary<int, byte[]> ReadHeaders(byte[] packet)
        {
            Dictionary<int, byte[]> headers = new Dictionary<int, byte[]>();
            // CONNECT's version, flags and packet size come before its headers
            int offset = (packet[0] == OBEX.CONNECT) ? 7 : 3;
            while (offset < packet.Length)
            {
                int id = packet[offset];
                int start = ((id & 0x80) == 0) ? offset + 3 : offset + 1;
                int end;
                if ((id & 0xC0) == 0x80)
                    end = offset + 2;
                else if ((id & 0xC0) == 0xC0)
                    end = offset + 5;
                else
                    end = (start <= packet.Length) ? offset + ((packet[offset + 1] << 8) | packet[offset + 2]) : -1;
                if ((end < start) || (end > packet.Length)) break;
                byte[] value = new byte[end - start];
                Array.Copy(packet, start, value, 0, value.Length);
                headers[id] = value;
                offset = end;
            }
            return headers;
        }

        private static string Text(Dictionary<int, byte[]> headers, int id)
        {
            byte[] value;
            return headers.TryGetValue(id, out value) ? Encoding.BigEndianUnicode.GetString(value).TrimEnd('\0') : "";
        }

        private static byte[] TextBytes(string text)
        {
            return Encoding.BigEndianUnicode.GetBytes(text + "\0");
        }

        /// <summary>
        /// A packet, or a text or bytes header: the id, the two-byte length of the whole, the data.
        /// </summary>
        private static byte[] Packet(int id, byte[] data)
        {
            byte[] packet = new byte[3 + data.Length];
            packet[0] = (byte)id;
            packet[1] = (byte)(packet.Length >> 8);
            packet[2] = (byte)packet.Length;
            data.CopyTo(packet, 3);
            return packet;
        }

        private void StopScreen()
        {
            if (screenCapture != null) screenCapture.StopAutoScreenShots();
            screenCapture = null;
        }

        private void RaiseState(BTState state, string message)
        {
            if (StateChanged != null)
            {
                BTStateArgs args = new BTStateArgs(state);
                args.Message = message;
                StateChanged(this, args);
            }
        }
    }
}
