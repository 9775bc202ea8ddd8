/*
 * Switches a numbered LED on or off through the native NLedSetDevice call in coredll.dll, passing
 * a settings struct with only the LED number and state filled in; BlinkLed repeats these calls
 * with blocking sleeps between them.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace race
{
    class vibrate
    {
        /// <summary>
        /// Passed by reference to native code, so field order and sizes must stay as declared.
        /// </summary>
        private struct NLED_SETTINGS_INFO
        {
            public UInt32 LedNum;
            public Int32 OffOnBlink;
            public Int64 TotalCycleTime;
            public Int64 OnTime;
            public Int64 OffTime;
            public Int32 MetaCycleOn;
            public Int32 MetaCycleOff;
        };

        // driver id for controlling settings from NLEDSetDevice call
        private const UInt32 NLED_SETTINGS_INFO_ID = 2;

        // pInput is interpreted as NLED_SETTINGS_INFO
      [DllImport("coredll.dll", SetLastError = true)]
      private static extern Boolean NLedSetDevice(UInt32 DeviceInput, ref NLED_SETTINGS_INFO pInput);

        public vibrate()
        {
        }

        public void LedOn( UInt32 id )
        {
            // A new struct leaves every timing field at zero.
            NLED_SETTINGS_INFO LEDState = new NLED_SETTINGS_INFO();
            LEDState.LedNum = id;
            LEDState.OffOnBlink = 1;
            NLedSetDevice(NLED_SETTINGS_INFO_ID, ref LEDState);
        }
        public void LedOff( UInt32 id )
        {
            NLED_SETTINGS_INFO LEDState = new NLED_SETTINGS_INFO();
            LEDState.LedNum = id;
            LEDState.OffOnBlink = 0;
            NLedSetDevice(NLED_SETTINGS_INFO_ID, ref LEDState);
        }

        /// <summary>
        /// Blocks the calling thread for count times (onTime + offTime) milliseconds, e.g. count 3
        /// with 200 and 300 takes 1500 ms; a count of zero or less does nothing.
        /// </summary>
        private void BlinkLed(UInt32 ledNum, Int32 onTime, Int32 offTime, Int32 count) 
        {
            for( int i = 0; i < count; i++ )
            {
                LedOn(ledNum);
                Thread.Sleep(onTime);
                LedOff(ledNum);
                Thread.Sleep(offTime);
            }
        }
    }
}
