/*
 * Turns one text line received from the Arduino into an immutable message tagged with a
 * MessageType. Parse is the only way to get an instance from outside the class, because both
 * constructors are private. It picks a candidate group from the first character, then tests a few
 * case-sensitive prefixes within that group. Any text that matches no known prefix, including
 * empty or null input, comes back as ARDUINO_UNKNOWN rather than failing.
 */
using System;

namespace ObleTix.ArduinoComm
{
    public sealed class ArduinoMessage
    {
        /// <summary>
        /// Set only by Parse; ARDUINO_UNKNOWN unless one of the known prefixes matched.
        /// </summary>
        public MessageType Type { get; private set; }

        /// <summary>
        /// Parse always leaves this empty; nothing in this class splits off the text after the
        /// keyword.
        /// </summary>
        public string ArgString { get; private set; }

        /// <summary>
        /// The full received text, kept as given, or empty when Parse was passed null.
        /// </summary>
        public string MessageString { get; private set; }

        /// <summary>
        /// Private, so callers cannot build an empty message and must go through Parse.
        /// </summary>
        private ArduinoMessage()
        { }

        private ArduinoMessage(MessageType msgType, string rest, string original)
        {
            Type = msgType;
            ArgString = rest;
            MessageString = original;
        }

        /// <summary>
        /// Any trailing text is allowed after a keyword: "RETRY:3" and "ERROR bad pump" both match.
        /// A case change does not match, so "Error" falls to ARDUINO_UNKNOWN.
        /// </summary>
        public static ArduinoMessage Parse(string msg)
        {
            // Null is treated as an empty line, so the indexing and prefix checks below never see
            // null.
            msg = msg == null ? string.Empty : msg;

            // Start from the unknown result and only overwrite Type on a match, so every early
            // return below yields a valid message.
            ArduinoMessage rval = new ArduinoMessage(MessageType.ARDUINO_UNKNOWN, string.Empty, msg);

            // msg[0] below would throw on an empty string, so empty input returns here as unknown.
            if (msg.Length == 0)
                return rval;

            // Switching on the first character limits each message to the few prefix checks in its
            // group. A first character with no case falls through to the unknown result.
            switch (msg[0])
            {
                case 'A':
                    if (msg.StartsWith("ArduinoReady"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_READY;
                    return rval;

                case 'E':
                    if (msg.StartsWith("ERROR"))
                        rval.Type = MessageType.ARDUINO_ERROR;
                    return rval;

                case 'D':
                   if (msg.StartsWith("DEBUG"))
                       rval.Type = MessageType.ARDUINO_DEBUG;
                   return rval;

                // The first matching branch wins. "paramsReceived" is not a prefix of
                // "preconParamsReceived", so the two cannot be confused.
                case 'p':
                    if (msg.StartsWith("preconditioningSkipped"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_PRECON_SKIPPED;
                    else if (msg.StartsWith("preconditioningComplete"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_PRECON_COMPLETE;
                    else if (msg.StartsWith("pressuresCalibrated"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_PRESSURES_CALIBRATED;
                    else if (msg.StartsWith("preconParamsReceived"))
                        rval.Type = MessageType.ARDUINO_CONFIRM_PRECON_CONFIGURED;
                    else if (msg.StartsWith("paramsReceived"))                      
                        rval.Type = MessageType.ARDUINO_CONFIRM_BIOIMPEDANCE_PARAMS_RECEIVED;
                    return rval;

                case 'b':
                    if (msg.StartsWith("bioimpedanceComplete"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_BIOIMPEDANCE_COMPLETE;
                    return rval;

                case 'v':
                    if (msg.StartsWith("verbosityConfirmed"))
                        rval.Type = MessageType.ARDUINO_CONFIRM_VERBOSITY;
                    return rval;
                    
                case 'e':
                    if (msg.StartsWith("electrodePairsReceived"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_ELECTRODE_PAIRS_RECEIVED;
                     else if (msg.StartsWith("electrodePairsFailure"))
                        rval.Type = MessageType.ARDUINO_REQUEST_ELECTRODE_PAIR_RESEND;
                    return rval;

                case 'l':
                    if (msg.StartsWith("ledTestComplete"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_LED_TEST_COMPLETE;
                    return rval;

                case 'r':
                    if (msg.StartsWith("requestBioParams"))
                        rval.Type = MessageType.ARDUINO_REQUEST_BIOPARAMS;
                    return rval;

                case 'R':
                    // The colon is part of the required prefix, so a bare "RETRY" stays unknown.
                    if (msg.StartsWith("RETRY:"))
                        rval.Type = MessageType.ARDUINO_REQUEST_RETRY;
                    return rval;
                    
                case 's':
                    if (msg.StartsWith("startSending"))
                        rval.Type = MessageType.ARDUINO_REQUEST_ELECTRODE_PAIR;
                    else if (msg.StartsWith("setReceived"))
                        rval.Type = MessageType.ARDUINO_CONFIRM_ELECTRODE_PAIR_RECEIVED;
                    else if (msg.StartsWith("setPropComplete"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_SET_PROPORTION_COMPLETE;
                    else if (msg.StartsWith("stop"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_STOP;
                    return rval;

                case 'm':
                    if (msg.StartsWith("muxHoldComplete"))
                        rval.Type = MessageType.ARDUINO_NOTIFY_MUX_HOLD_COMPLETE;
                    return rval;
            }

            return rval;
        }

    }
}
