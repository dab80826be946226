/*
 * Pins down how the CAN binding behaves without a controller runtime, through its return codes and
 * the values of ref arguments after each call. Separate facts cover the channel lifecycle, port
 * configuration, sending an array of frames through its first element, receiving with a count,
 * status and error reads, events, and the marshalled layout of the native structs.
 * AssertSeparateBits is shared by the CAN_CLEAR and CAN_EVENT checks.
 */
namespace RTC_CAN_Lib.Tests
{
    using System;
    using System.Linq;
    using System.Numerics;
    using System.Runtime.InteropServices;
    using Xunit;

    // Off the controller every CAN call returns 0 and leaves the caller's data as given.
    public class CanTests
    {
        private const uint Channel = 0;

        // Each member of a flags enum must be its own single bit, so that OR keeps them apart.
        private static void AssertSeparateBits<T>() where T : struct, Enum
        {
            // Converts each enum member to uint; members 1, 2 and 4 give bits [1, 2, 4].
            uint[] bits = Enum.GetValues<T>().Select(v => Convert.ToUInt32(v)).ToArray();
            Assert.All(bits, b => Assert.Equal(1, BitOperations.PopCount(b)));
            // OR of all members must have one set bit per member: 1|2|4 is 7, three bits for three
            // members, while two members on the same bit would give fewer bits than members.
            Assert.Equal(bits.Length, BitOperations.PopCount(bits.Aggregate(0u, (a, b) => a | b)));
        }

        [Fact]
        public void ChannelLifecycleCallsReturnZero()
        {
            Assert.Equal(0u, CAN.Open(Channel));
            Assert.Equal(0u, CAN.Activate(Channel));
            Assert.Equal(0u, CAN.Deactivate(Channel));
            Assert.Equal(0u, CAN.Close(Channel));
        }

        [Fact]
        public void PortConfigIsSetAndReadBack()
        {
            var config = new CAN_PORT_CONFIG
            {
                ulLineMode = (uint)CAN_CONFIG_LINEMODE.NORMAL_MODE,
                ulFilterMode = (uint)CAN_CONFIG_FILTERMODE.SINGLE_FILTER,
                ulRXBSize = 32,
                ulBaudRate = (uint)CAN_CONFIG_BAUDRATE.BAUDRATE_500k,
            };
            // Struct copy, so the later comparison is against the values from before the calls.
            CAN_PORT_CONFIG given = config;

            Assert.Equal(0u, CAN.SetConfig(Channel, ref config));
            Assert.Equal(0u, CAN.GetConfig(Channel, ref config));
            // Value-type equality compares the config field by field.
            Assert.Equal(given, config);
            Assert.Equal(0u, CAN.SetAcceptanceFilter(Channel, 0x123, 0x7FF));
        }

        [Fact]
        public void SeveralFramesAreSentFromTheFirstElement()
        {
            var messages = new CAN_MESSAGE[]
            {
                new CAN_MESSAGE { ulLength = 2, ulID = 0x123, byData_0 = 0xAA, byData_1 = 0x55 },
                new CAN_MESSAGE { ulLength = 8, ulID = 0x1ABCDE | (uint)CAN_MESSAGE_ID.EXT_FRAME, byData_7 = 7 },
                new CAN_MESSAGE { ulFlag = (uint)CAN_MESSAGE_FLAG.MSG_RTR, ulID = 0x1FFFFFFF | (uint)CAN_MESSAGE_ID.EXT_FRAME },
            };
            // Clone is shallow, but the elements are structs, so this copies the frame values
            // themselves.
            CAN_MESSAGE[] given = (CAN_MESSAGE[])messages.Clone();

            Assert.Equal(0u, CAN.Send(Channel, ref messages[0], (uint)messages.Length));
            // Compares element by element, so any frame the call rewrote would fail here.
            Assert.Equal(given, messages);
        }

        [Fact]
        public void ReceiveTakesTheRoomAsCount()
        {
            var buffer = new CAN_MESSAGE[4];
            // Marks the last slot so the test can see whether the call writes to it.
            buffer[3].ulID = 0x42;
            uint count = (uint)buffer.Length;

            Assert.Equal(0u, CAN.Receive(Channel, ref buffer[0], ref count));
            // Count stays at the room given (4) rather than a number of frames received.
            Assert.Equal(4u, count);
            Assert.Equal(0x42u, buffer[3].ulID);
        }

        [Fact]
        public void StatusErrorsAndBuffersAreReached()
        {
            var status = new CAN_PORT_STATUS { ulBusStatus = (uint)CAN_STATUS_BUSSTATUS.BUS_ACTIVE };
            var error = new CAN_ERROR { ulInterruptRegister = (uint)CAN_ERROR_INTERRUPTREGISTER.DETECT_BUS_ERROR };
            // A count of 1 makes the single error struct the whole buffer.
            uint errorCount = 1;

            Assert.Equal(0u, CAN.GetStatus(Channel, ref status));
            Assert.Equal((uint)CAN_STATUS_BUSSTATUS.BUS_ACTIVE, status.ulBusStatus);
            Assert.Equal(0u, CAN.GetErrorEvent(Channel, ref error, ref errorCount));
            Assert.Equal((uint)CAN_ERROR_INTERRUPTREGISTER.DETECT_BUS_ERROR, error.ulInterruptRegister);
            Assert.Equal(0u, CAN.ClearBuffer(Channel, (uint)(CAN_CLEAR.TXB | CAN_CLEAR.RXB | CAN_CLEAR.EVENTB)));
            Assert.Equal(0u, CAN.DumpStatistics(Channel));
            AssertSeparateBits<CAN_CLEAR>();
        }

        [Fact]
        public void EventMaskAndNumberAreSetAndRead()
        {
            uint canEvent = 0;
            // Preset to 5 so the test can check that GetEventNumber leaves it, even after
            // SetEventNumber was given DISABLE_EVENTNO.
            uint eventNo = 5;

            Assert.Equal(0u, CAN.SetEventMask(Channel, (uint)(CAN_EVENT.RECV | CAN_EVENT.BUS_STATUS)));
            Assert.Equal(0u, CAN.GetEvent(Channel, ref canEvent));
            Assert.Equal(0u, CAN.SetEventNumber(Channel, (uint)CAN_EVENTNO_MODE.DISABLE_EVENTNO));
            Assert.Equal(0u, CAN.GetEventNumber(Channel, ref eventNo));
            Assert.Equal(5u, eventNo);
            AssertSeparateBits<CAN_EVENT>();
        }

        [Fact]
        public void NativeStructsKeepThePackedLayoutAndMark()
        {
            Assert.Equal(16, Marshal.SizeOf<CAN_ERROR>());
            Assert.Equal(24, Marshal.SizeOf<CAN_MESSAGE>());
            Assert.Equal(28, Marshal.SizeOf<CAN_PORT_CONFIG>());
            Assert.Equal(24, Marshal.SizeOf<CAN_PORT_STATUS>());
            // byData_0 at 12 and byData_7 at 19 put the eight data bytes contiguously from 12 to
            // 19, and ulTime directly after at 20, which with the 24-byte size leaves no padding.
            Assert.Equal(12, (int)Marshal.OffsetOf<CAN_MESSAGE>(nameof(CAN_MESSAGE.byData_0)));
            Assert.Equal(19, (int)Marshal.OffsetOf<CAN_MESSAGE>(nameof(CAN_MESSAGE.byData_7)));
            Assert.Equal(20, (int)Marshal.OffsetOf<CAN_MESSAGE>(nameof(CAN_MESSAGE.ulTime)));
            // Each of the four structs and the CAN class must carry Eclr.NativeAttribute; t.Name
            // is the failure message naming the type.
            Assert.All(
                new[] { typeof(CAN_ERROR), typeof(CAN_MESSAGE), typeof(CAN_PORT_CONFIG), typeof(CAN_PORT_STATUS), typeof(CAN) },
                t => Assert.True(Attribute.IsDefined(t, typeof(Eclr.NativeAttribute)), t.Name));
        }
    }
}
