/*
 * Defines fixed-layout records for CAN messages, port settings, port status and error entries,
 * uint-backed enums of bit values and codes for their fields, and a static class CAN of
 * per-channel calls. Every call takes a channel number first, passes records by ref and returns a
 * uint. Enum values reach the calls and record fields only by a cast to uint, since every such
 * field and parameter is a plain uint.
 */
namespace RTC_CAN_Lib
{
    using System.Runtime.InteropServices;
    using Eclr;

    /// <summary>
    /// With sequential layout and Pack=1 the four uint fields sit back to back with no padding, 16
    /// bytes in all, so field order must not change.
    /// </summary>
    [Native]
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct CAN_ERROR
    {
        public uint ulInterruptRegister;
        public uint ulErrorCodeRegister;
        public uint ulArbitrationLostRegister;
        public uint ulTime;
    }

    /// <summary>
    /// Each value is a single bit, so a raw ulInterruptRegister is tested with AND, e.g. 0xA0 &amp;
    /// 0x80 is nonzero for DETECT_BUS_ERROR and 0xA0 &amp; 0x20 for IS_ERROR_PASSIVE.
    /// </summary>
    public enum CAN_ERROR_INTERRUPTREGISTER : uint
    {
        DETECT_BUS_ERROR = 0x00000080,
        DETECT_ARBITRATION_LOST = 0x00000040,
        IS_ERROR_PASSIVE = 0x00000020,
        DETECT_OVERRUN = 0x00000008,
        IS_ERROR_WARNING = 0x00000004,
    }

    /// <summary>
    /// Every value is one distinct bit, so several can be OR-ed and cast to uint for the
    /// ClearBuffer parameter, e.g. TXB | RXB gives 0x30.
    /// </summary>
    public enum CAN_CLEAR : uint
    {
        TXB = 0x00000020,
        RXB = 0x00000010,
        TXERR = 0x00000008,
        RXERR = 0x00000004,
        ERB = 0x00000002,
        TIMERCOUNTER = 0x00000001,
        EVENTB = 0x80000000,
    }

    /// <summary>
    /// These are whole codes, not bits, so combining them yields a different code, e.g. 0x127 |
    /// 0x23A gives 0x33F; cast exactly one to uint for ulBaudRate.
    /// </summary>
    public enum CAN_CONFIG_BAUDRATE : uint
    {
        BAUDRATE_33_3k = 0x00002724,
        BAUDRATE_50k = 0x00001D23,
        BAUDRATE_83_3k = 0x00000F24,
        BAUDRATE_95_2k = 0x00000D24,
        BAUDRATE_100k = 0x00000936,
        BAUDRATE_125k = 0x0000053A,
        BAUDRATE_250k = 0x0000023A,
        BAUDRATE_500k = 0x00000127,
        BAUDRATE_1M = 0x00000027,
    }

    public enum CAN_CONFIG_LINEMODE : uint
    {
        NORMAL_MODE = 0x00000000,
        LISTEN_ONLY_MODE = 0x00000001,
        /// <summary>
        /// NORMAL_MODE is zero and FIFO_SEND_MODE is the top bit, so it is OR-ed onto a mode, e.g.
        /// LISTEN_ONLY_MODE | FIFO_SEND_MODE gives 0x80000001; NORMAL_MODE is recognised by the low
        /// bit being clear, since AND with zero is always zero.
        /// </summary>
        FIFO_SEND_MODE = 0x80000000,
    }

    public enum CAN_CONFIG_FILTERMODE : uint
    {
        DUAL_FILTER = 0x00000000,
        SINGLE_FILTER = 0x00000001,
    }

    /// <summary>
    /// Each value is one bit, so an event mask is built with OR and tested with AND, e.g. RECV |
    /// ERROR gives 0x30.
    /// </summary>
    public enum CAN_EVENT : uint
    {
        ERR_FIFO_OVER = 0x00000200,
        DETECT_OVERRUN = 0x00000100,
        BUS_STATUS = 0x00000040,
        RECV = 0x00000020,
        ERROR = 0x00000010,
        TXB_IS_EMPTY = 0x00000008,
        ERROR_LIMIT = 0x00000004,
        RXB_FULL = 0x00000002,
        ERB_FULL = 0x00000001,
    }

    [Native]
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct CAN_MESSAGE
    {
        public uint ulLength;
        public uint ulFlag;
        public uint ulID;
        /// <summary>
        /// Eight separate byte fields keep the payload inline; an array field would be a reference
        /// and break the fixed layout of three uints, eight bytes and a uint, 24 bytes in all with
        /// Pack=1.
        /// </summary>
        public byte byData_0;
        public byte byData_1;
        public byte byData_2;
        public byte byData_3;
        public byte byData_4;
        public byte byData_5;
        public byte byData_6;
        public byte byData_7;
        public uint ulTime;
    }

    public enum CAN_MESSAGE_FLAG : uint
    {
        MSG_RTR = 0x00000001,
    }

    public enum CAN_MESSAGE_ID : uint
    {
        /// <summary>
        /// This is the top bit of ulID, so OR-ing it into an identifier such as 0x123 gives
        /// 0x80000123, and masking with 0x7FFFFFFF recovers 0x123.
        /// </summary>
        EXT_FRAME = 0x80000000,
    }

    /// <summary>
    /// Seven uint fields with no padding make 28 bytes; the enums above supply ulLineMode,
    /// ulFilterMode and ulBaudRate by cast.
    /// </summary>
    [Native]
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct CAN_PORT_CONFIG
    {
        public uint ulLineMode;
        public uint ulFilterMode;
        public uint ulTXBSize;
        public uint ulRXBSize;
        public uint ulERBSize;
        public uint ulErrorLimit;
        public uint ulBaudRate;
    }

    /// <summary>
    /// Six uint fields packed into 24 bytes, laid out strictly in declaration order.
    /// </summary>
    [Native]
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct CAN_PORT_STATUS
    {
        public uint ulBusStatus;
        public uint ulTXBCount;
        public uint ulRXBCount;
        public uint ulERBCount;
        public uint ulTXERRCount;
        public uint ulRXERRCount;
    }

    public enum CAN_STATUS_BUSSTATUS : uint
    {
        BUS_OFF = 0x00000004,
        BUS_PASSIVE = 0x00000002,
        BUS_ACTIVE = 0x00000001,
    }

    public enum CAN_EVENTNO_MODE : uint
    {
        /// <summary>
        /// All 32 bits set, the same value as uint.MaxValue.
        /// </summary>
        DISABLE_EVENTNO = 0xFFFFFFFF,
    }

    /// <summary>
    /// In the managed bodies shown, every method returns 0 whatever its arguments and leaves ref
    /// arguments unchanged.
    /// </summary>
    [Native]
    public static class CAN
    {
        public static uint Open(uint ChannelNo)
        {
            return 0;
        }

        public static uint Close(uint ChannelNo)
        {
            return 0;
        }

        public static uint Activate(uint ChannelNo)
        {
            return 0;
        }

        public static uint Deactivate(uint ChannelNo)
        {
            return 0;
        }

        public static uint SetConfig(uint ChannelNo, ref CAN_PORT_CONFIG Config)
        {
            return 0;
        }

        public static uint GetConfig(uint ChannelNo, ref CAN_PORT_CONFIG Config)
        {
            return 0;
        }

        public static uint SetAcceptanceFilter(uint ChannelNo, uint AcceptCode, uint AcceptMask)
        {
            return 0;
        }

        public static uint Send(uint ChannelNo, ref CAN_MESSAGE Message, uint Count)
        {
            return 0;
        }

        /// <summary>
        /// Count is ref here, unlike in Send, so the callee can write a new value back to the
        /// caller.
        /// </summary>
        public static uint Receive(uint ChannelNo, ref CAN_MESSAGE Message, ref uint Count)
        {
            return 0;
        }

        public static uint GetErrorEvent(uint ChannelNo, ref CAN_ERROR CanError, ref uint Count)
        {
            return 0;
        }

        public static uint ClearBuffer(uint ChannelNo, uint ClearBuffer)
        {
            return 0;
        }

        public static uint GetStatus(uint ChannelNo, ref CAN_PORT_STATUS CanStatus)
        {
            return 0;
        }

        public static uint SetEventMask(uint ChannelNo, uint EventMask)
        {
            return 0;
        }

        public static uint GetEvent(uint ChannelNo, ref uint CanEvent)
        {
            return 0;
        }

        public static uint SetEventNumber(uint ChannelNo, uint EventNo)
        {
            return 0;
        }

        public static uint GetEventNumber(uint ChannelNo, ref uint EventNo)
        {
            return 0;
        }

        public static uint DumpStatistics(uint ChannelNo)
        {
            return 0;
        }
    }
} // namespace RTC_CAN_Lib
