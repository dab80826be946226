/*
 * Runs the CAN channel API once in the order a controller program uses it: open, configure and
 * read back the port, set an acceptance filter, activate, send two frames, receive, read status
 * and error events, set up events, then clear buffers, dump statistics, deactivate and close. Each
 * call's return code goes to the console through Print, along with the received count and a few
 * status fields.
 */
namespace RTC_CAN_Lib.Example
{
    using System;

    // Drives CAN channel 0 as a controller program does; off the controller each call returns 0.
    public static class Program
    {
        private const uint Channel = 0;

        /// <summary>
        /// Writes the call name and its numeric return code on one line, e.g. "Open: 0".
        /// </summary>
        private static void Print(string call, uint code)
        {
            Console.WriteLine($"{call}: {code}");
        }

        public static void Main()
        {
            Print("Open", CAN.Open(Channel));

            var config = new CAN_PORT_CONFIG
            {
                ulLineMode = (uint)CAN_CONFIG_LINEMODE.NORMAL_MODE,
                ulFilterMode = (uint)CAN_CONFIG_FILTERMODE.DUAL_FILTER,
                ulTXBSize = 16,
                ulRXBSize = 32,
                ulERBSize = 8,
                ulErrorLimit = 96,
                ulBaudRate = (uint)CAN_CONFIG_BAUDRATE.BAUDRATE_500k,
            };
            Print("SetConfig", CAN.SetConfig(Channel, ref config));
            // GetConfig takes the same struct by ref, so whatever it writes replaces the values
            // just set.
            Print("GetConfig", CAN.GetConfig(Channel, ref config));
            Print("SetAcceptanceFilter", CAN.SetAcceptanceFilter(Channel, 0x00000000, 0xFFFFFFFF));
            Print("Activate", CAN.Activate(Channel));

            var messages = new CAN_MESSAGE[]
            {
                new CAN_MESSAGE { ulLength = 3, ulID = 0x123, byData_0 = 0x11, byData_1 = 0x22, byData_2 = 0x33 },
                new CAN_MESSAGE { ulFlag = (uint)CAN_MESSAGE_FLAG.MSG_RTR, ulID = 0x1ABCDE | (uint)CAN_MESSAGE_ID.EXT_FRAME },
            };
            // The call gets a ref to the first element plus the element count (2), so both frames
            // pass as one contiguous array; the second is a remote request whose ID has the
            // extended-frame bit ORed in.
            Print("Send", CAN.Send(Channel, ref messages[0], (uint)messages.Length));

            var buffer = new CAN_MESSAGE[8];
            // Count goes in as the buffer's room (8) and is passed by ref, so the call can change
            // it before it is printed.
            uint count = (uint)buffer.Length;
            Print("Receive", CAN.Receive(Channel, ref buffer[0], ref count));
            Console.WriteLine($"  count: {count}");

            var status = new CAN_PORT_STATUS();
            Print("GetStatus", CAN.GetStatus(Channel, ref status));
            Console.WriteLine($"  bus status: {status.ulBusStatus}, RXB count: {status.ulRXBCount}, TXERR: {status.ulTXERRCount}");

            var errors = new CAN_ERROR[4];
            uint errorCount = (uint)errors.Length;
            // Same room-as-count pattern: errorCount starts at the 4 slots available.
            Print("GetErrorEvent", CAN.GetErrorEvent(Channel, ref errors[0], ref errorCount));

            // The mask is the bitwise OR of the three event flags.
            Print("SetEventMask", CAN.SetEventMask(Channel, (uint)(CAN_EVENT.RECV | CAN_EVENT.ERROR | CAN_EVENT.BUS_STATUS)));
            Print("SetEventNumber", CAN.SetEventNumber(Channel, 1));
            uint canEvent = 0;
            Print("GetEvent", CAN.GetEvent(Channel, ref canEvent));
            // Preset before the read, so the printed result depends on whether the call writes
            // eventNo.
            uint eventNo = (uint)CAN_EVENTNO_MODE.DISABLE_EVENTNO;
            Print("GetEventNumber", CAN.GetEventNumber(Channel, ref eventNo));

            Print("ClearBuffer", CAN.ClearBuffer(Channel, (uint)(CAN_CLEAR.TXB | CAN_CLEAR.RXB | CAN_CLEAR.ERB)));
            Print("DumpStatistics", CAN.DumpStatistics(Channel));
            Print("Deactivate", CAN.Deactivate(Channel));
            Print("Close", CAN.Close(Channel));
        }
    }
}
