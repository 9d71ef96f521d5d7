/*
 * Stand-in for a phone running the remote midlet: it speaks the plug-in's OBEX-framed link (see
 * BTServer) on its end of the serial link. Each call sends one request and waits for the answer,
 * asking for the rest with empty GETs while the answer comes as CONTINUE.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace BTPhone
{
    public class Phone : IDisposable
    {
        // the link's codes, as the midlet has them
        public const int Connect = 0x80, Disconnect = 0x81, Put = 0x82, Get = 0x83;
        public const int Ok = 0xA0, Continue = 0x90;
        public const int Body = 0x48, EndBody = 0x49;
        public const int DeviceInfo = 0x30, DeviceAddress = 0x31, MidletVersion = 0x32, MidpVersion = 0x33, SendCommand = 0x34;
        public const int ProfileList = 0x35, Profile = 0x37, ProfileImage = 0x39;
        public const int MenuCommand = 0x70, KeyCommand = 0x71;
        private const int MaxPacket = 1024;

        private SerialPort port;

        public Phone(string portName)
        {
            port = new SerialPort(portName);
            port.ReadTimeout = 5000;
            port.Open();
        }

        /// <summary>
        /// The headers of the whole answer, in order: the id and the value (text without its null).
        /// </summary>
        public List<KeyValuePair<int, byte[]>> Request(int opcode, params byte[][] headers)
        {
            List<KeyValuePair<int, byte[]>> answer = new List<KeyValuePair<int, byte[]>>();
            byte[] packet = Frame(opcode, headers);
            while (true)
            {
                port.Write(packet, 0, packet.Length);
                byte[] response = new byte[3];
                ReadFully(response, 0, 3);
                Array.Resize(ref response, (response[1] << 8) | response[2]);
                if (response.Length > MaxPacket) throw new IOException("a packet longer than the phone takes");
                ReadFully(response, 3, response.Length - 3);
                if (response[0] != Ok && response[0] != Continue) throw new IOException("answer " + response[0].ToString("X2"));
                for (int offset = (opcode == Connect) ? 7 : 3; offset < response.Length; )
                {
                    int id = response[offset];
                    int size = (id & 0xC0) == 0xC0 ? 5 : (response[offset + 1] << 8) | response[offset + 2];
                    int start = (id & 0xC0) == 0xC0 ? offset + 1 : offset + 3;
                    byte[] value = new byte[offset + size - start - (((id & 0xC0) == 0) ? 2 : 0)];
                    Array.Copy(response, start, value, 0, value.Length);
                    answer.Add(new KeyValuePair<int, byte[]>(id, value));
                    offset += size;
                }
                if (response[0] == Ok) return answer;
                packet = Frame(Get);
            }
        }

        /// <summary>
        /// The OBEX connect: version 1.0, no flags, packets of up to MaxPacket bytes.
        /// </summary>
        public void ConnectClient()
        {
            Request(Connect, new byte[] { 0x10, 0x00, MaxPacket >> 8, MaxPacket & 0xFF });
        }

        public void DisconnectClient()
        {
            Request(Disconnect);
        }

        public void SendDetails(string name, string address, string midletVersion, string midpVersion, int width, int height)
        {
            Request(Put, Text(DeviceInfo, name + "\n" + width + "x" + height), Text(DeviceAddress, address),
                Text(MidletVersion, midletVersion), Text(MidpVersion, midpVersion));
        }

        public List<string> GetProfileList()
        {
            return Texts(Request(Get, Text(ProfileList, "")));
        }

        public List<string> GetProfile(string profile)
        {
            return Texts(Request(Get, Text(Profile, profile)));
        }

        /// <summary>
        /// The skin's bytes, from the BODY and END_BODY headers.
        /// </summary>
        public byte[] GetProfileImage(string profile)
        {
            MemoryStream image = new MemoryStream();
            foreach (KeyValuePair<int, byte[]> header in Request(Get, Text(ProfileImage, profile)))
                if (header.Key == Body || header.Key == EndBody) image.Write(header.Value, 0, header.Value.Length);
            return image.ToArray();
        }

        /// <summary>
        /// A key press (KeyCommand, the key code) or menu choice (MenuCommand, the item's index) in a profile.
        /// </summary>
        public void Send(int command, string profile, int code)
        {
            Request(Put, Text(SendCommand, profile), Frame(command, new byte[] { (byte)(code >> 24), (byte)(code >> 16), (byte)(code >> 8), (byte)code }));
        }

        public void Dispose()
        {
            port.Close();
        }

        public static byte[] Text(int id, string text)
        {
            return Frame(id, Encoding.BigEndianUnicode.GetBytes(text + "\0"));
        }

        private static List<string> Texts(List<KeyValuePair<int, byte[]>> headers)
        {
            return headers.ConvertAll(header => Encoding.BigEndianUnicode.GetString(header.Value));
        }

        /// <summary>
        /// A packet, or a text or bytes header: the code, the two-byte length of the whole, the parts.
        /// </summary>
        public static byte[] Frame(int code, params byte[][] parts)
        {
            MemoryStream packet = new MemoryStream();
            packet.WriteByte((byte)code);
            packet.Write(new byte[2], 0, 2);
            foreach (byte[] part in parts) packet.Write(part, 0, part.Length);
            byte[] bytes = packet.ToArray();
            bytes[1] = (byte)(bytes.Length >> 8);
            bytes[2] = (byte)bytes.Length;
            return bytes;
        }

        private void ReadFully(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = port.Read(buffer, offset, count);
                offset += read;
                count -= read;
            }
        }
    }
}
