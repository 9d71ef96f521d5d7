/*
 * Collects the integer codes used to build and read packets: OBEX operation and response codes,
 * header identifiers, application message types and size limits. Each final-bit opcode is its base
 * opcode with the high bit set, so PUT 0x02 becomes PUT_FINAL_BIT 0x82 and GET 0x03 becomes 0x83.
 * CONN_FLAGS and FLAGS share the value zero. MENU_COMMAND is matched against a remote command's
 * type when the profile database resolves menu item names.
 */
using System.Windows.Forms;

namespace BTRemote
{
    public static class OBEX
    {
        public const int CONNECT = 0x80;
        public const int DISCONNECT = 0x81;
        public const int PUT = 0x02;
        public const int PUT_FINAL_BIT = 0x82;
        public const int GET = 0x03;
        public const int GET_FINAL_BIT = 0x83;
        public const int OK = 0xA0;
        public const int CONTINUE = 0x90;
        public const int BODY = 0x48;
        public const int END_BODY = 0x49;
        public const int VERSION = 0x10;
        public const int LENGTH = 0xC3;
        public const int CONN_FLAGS = 0x00;
        public const int NAME = 0x01;
        public const int FLAGS = 0x00;
        public const int DEVICE_INFO = 0x30;
        public const int DEVICE_ADDRESS = 0x31;
        public const int DEVICE_MIDLET_VERSION = 0x32;
        public const int DEVICE_MIDP_VERSION = 0x33;
        public const int SEND_COMMAND = 0x34;
        public const int GET_PROFILE_LIST = 0x35;
        public const int PROFILE_LIST_RESPONSE = 0x36;
        public const int GET_PROFILE = 0x37;
        public const int PROFILE_RESPONSE = 0x38;
        public const int PROFILE_IMAGE = 0x39;
        public const int MENU_COMMAND = 0x70;
        public const int KEY_COMMAND = 0x71;

        public const int MIN_PACKET_BYTES = 4;

        public const int MAX_BUFFER_SIZE = 1024;
        public const int MAX_PACKET_SIZE = 1024;
    }
}
