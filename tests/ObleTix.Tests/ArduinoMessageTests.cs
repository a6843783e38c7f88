/*
 * Checks that ArduinoMessage.Parse maps each reply prefix to its message type and keeps the raw
 * text, and that PCMessage builds command strings with a fixed decimal point and argument order.
 * The unknown cases show that parsing is case sensitive: "arduinoReady" is not recognised. "RETRY"
 * without its colon is not recognised either. A trailing carriage return is still accepted, and a
 * null line becomes unknown.
 */
using System.Globalization;
using System.Threading;
using ObleTix.ArduinoComm;
using Xunit;

namespace ObleTix.Tests
{
    public class ArduinoMessageTests
    {
        [Theory]
        [InlineData("ArduinoReady\r", MessageType.ARDUINO_NOTIFY_READY)]
        [InlineData("ERROR: unknown command", MessageType.ARDUINO_ERROR)]
        [InlineData("DEBUG: x", MessageType.ARDUINO_DEBUG)]
        [InlineData("preconditioningSkipped", MessageType.ARDUINO_NOTIFY_PRECON_SKIPPED)]
        [InlineData("preconditioningComplete", MessageType.ARDUINO_NOTIFY_PRECON_COMPLETE)]
        [InlineData("pressuresCalibrated", MessageType.ARDUINO_NOTIFY_PRESSURES_CALIBRATED)]
        [InlineData("preconParamsReceived", MessageType.ARDUINO_CONFIRM_PRECON_CONFIGURED)]
        [InlineData("paramsReceived", MessageType.ARDUINO_CONFIRM_BIOIMPEDANCE_PARAMS_RECEIVED)]
        [InlineData("bioimpedanceComplete", MessageType.ARDUINO_NOTIFY_BIOIMPEDANCE_COMPLETE)]
        [InlineData("verbosityConfirmed", MessageType.ARDUINO_CONFIRM_VERBOSITY)]
        [InlineData("electrodePairsReceived", MessageType.ARDUINO_NOTIFY_ELECTRODE_PAIRS_RECEIVED)]
        [InlineData("electrodePairsFailure", MessageType.ARDUINO_REQUEST_ELECTRODE_PAIR_RESEND)]
        [InlineData("ledTestComplete", MessageType.ARDUINO_NOTIFY_LED_TEST_COMPLETE)]
        [InlineData("requestBioParams", MessageType.ARDUINO_REQUEST_BIOPARAMS)]
        [InlineData("RETRY:3", MessageType.ARDUINO_REQUEST_RETRY)]
        [InlineData("startSending", MessageType.ARDUINO_REQUEST_ELECTRODE_PAIR)]
        [InlineData("setReceived", MessageType.ARDUINO_CONFIRM_ELECTRODE_PAIR_RECEIVED)]
        [InlineData("setPropComplete", MessageType.ARDUINO_NOTIFY_SET_PROPORTION_COMPLETE)]
        [InlineData("stop", MessageType.ARDUINO_NOTIFY_STOP)]
        [InlineData("muxHoldComplete", MessageType.ARDUINO_NOTIFY_MUX_HOLD_COMPLETE)]
        [InlineData("arduinoReady", MessageType.ARDUINO_UNKNOWN)]
        [InlineData("RETRY", MessageType.ARDUINO_UNKNOWN)]
        [InlineData("", MessageType.ARDUINO_UNKNOWN)]
        [InlineData(null, MessageType.ARDUINO_UNKNOWN)]
        public void ParseGivesTheTypeOfEachPrefix(string line, MessageType expected)
        {
            ArduinoMessage msg = ArduinoMessage.Parse(line);
            Assert.Equal(expected, msg.Type);
            // MessageString keeps the line exactly as received, including a trailing "\r", and a
            // null line becomes the empty string.
            Assert.Equal(line ?? string.Empty, msg.MessageString);
        }

        [Fact]
        public void PCMessagesKeepDecimalPointAndArgumentOrder()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 12.5 as "12,5", so the test shows that the float arguments are
            // formatted with a point whatever the thread culture is.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("setPrecondition/12.5,3,1000,500", PCMessage.SET_PRECONDITION(12.5f, 3, 1000, 500).ToString());
                Assert.Equal("runParams/500,2.5", PCMessage.RUN_PARAMS(500, 2.5f).ToString());
            }
            finally
            {
                // Restores the culture even if an assertion fails, so later tests on this thread
                // are not affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            PCMessage hold = PCMessage.MUX_HOLD_HECTO_PASCALS(2000, 250, 50, 9, 14);
            Assert.Equal(MessageType.PC_MUX_HOLD_HECTO_PASCALS, hold.Type);
            // Assigning to a string uses PCMessage's implicit conversion, the same one Program
            // relies on when it passes a message to sendString.
            string sent = hold;
            // The arguments keep their call order: hold_us, pressure_hPa, propDelay_ms, E1, E2.
            Assert.Equal("muxHoldHectoPascals/2000,250,50,9,14", sent);
        }
    }
}
