/*
 * Builds each command the PC sends to the Arduino, pairing a MessageType tag with the exact text
 * to transmit. Commands without arguments are fixed keywords. Commands with arguments are
 * formatted as keyword, '/', then comma-separated values. Instances are immutable and can be used
 * directly as strings through an implicit conversion to MessageString.
 */
using System;
using System.Globalization;

namespace ObleTix.ArduinoComm
{
    /// <summary>
    /// Messages that may be sent to the Arduino
    /// </summary>
    public sealed class PCMessage
    {
        /// <summary>
        /// Lets callers identify which command this is without parsing the text.
        /// </summary>
        public MessageType Type { get; private set; }

        public string MessageString { get; private set; }

        public static PCMessage ABORT()
        { return new PCMessage(MessageType.PC_REQUEST_ABORT,  
            "ABORT");
        }
        
        public static PCMessage RESET()
        { return new PCMessage(MessageType.PC_REQUEST_RESET,  
            "RESET");
        }
  
        /// <summary>
        /// InvariantCulture keeps '.' as the decimal point for the float. For example,
        /// SET_PRECONDITION(12.5f, 3, 1000, 500) gives "setPrecondition/12.5,3,1000,500".
        /// </summary>
        public static PCMessage SET_PRECONDITION(float pressure_kPa, int cycles, 
            int durationPressurized, int durationRelaxed)
        { 
            return new PCMessage(MessageType.PC_SET_PRECONDITION, 
                string.Format(CultureInfo.InvariantCulture, "setPrecondition/{0},{1},{2},{3}", pressure_kPa, cycles, 
                    durationPressurized, durationRelaxed)); 
        }
        
         /// <summary>
         /// For example, 4 gives "setElectrodes/4".
         /// </summary>
         public static PCMessage SET_ELECTRODES(int electrodeSetCount)
        { 
            return new PCMessage(MessageType.PC_SET_ELECTRODES, 
                string.Format("setElectrodes/{0}", electrodeSetCount)); 
        }
        
        /// <summary>
        /// Argument order on the wire is pair number, then the two electrodes: (1, 3, 7) gives
        /// "electrodeSet/1,3,7".
        /// </summary>
        public static PCMessage SET_ELECTRODE_PAIR(int pairNumber, int electrode1, int electrode2)
        { 
            return new PCMessage(MessageType.PC_ELECTRODE_PAIR, 
                string.Format("electrodeSet/{0},{1},{2}", pairNumber, electrode1, electrode2)); 
        }
        
        /// <summary>
        /// Fields are sent in parameter order: hold time, pressure, delay, electrode1, electrode2.
        /// For example, (500, 1013, 20, 2, 5) gives "muxHoldHectoPascals/500,1013,20,2,5".
        /// </summary>
        public static PCMessage MUX_HOLD_HECTO_PASCALS(int hold_us, int pressure_hpa,
            int prop_delay_ms, int electrode1, int electrode2)
        { 
            return new PCMessage(MessageType.PC_MUX_HOLD_HECTO_PASCALS, 
                string.Format("muxHoldHectoPascals/{0},{1},{2},{3},{4}", hold_us,
                    pressure_hpa, prop_delay_ms, electrode1, electrode2)); 
        }
        
        public static PCMessage ELECTRODES_COMPLETE()
        { 
            return new PCMessage(MessageType.PC_SET_ELECTRODES_COMPLETE, 
                "electrodePairsComplete"); 
        }
        
        public static PCMessage SET_RESERVOIR(int pressure_kPa)
        { 
            return new PCMessage(MessageType.PC_SET_RESERVOIR, 
                string.Format("setReservoir/{0}", pressure_kPa)); 
        }

        public static PCMessage SET_PROP_HPA(int pressure_hPa)
        {
            return new PCMessage(MessageType.PC_SET_PROPORTION_HPA, 
                string.Format("setPropHectoPascals/{0}", pressure_hPa));
        }

        public static PCMessage RUN_PRECONDITIONING()
        { return new PCMessage(MessageType.PC_RUN_PRECONDITIONING,
            "runPreconditioning");
        }
        
        public static PCMessage RUN_BIOIMPEDANCE()
        { return new PCMessage(MessageType.PC_RUN_BIOIMPEDANCE,
            "runBioimpedance");
        }

        public static PCMessage RUN_READY()
        { return new PCMessage(MessageType.PC_RUN_READY,
            "runReady");
        }
        
        /// <summary>
        /// Invariant formatting of the float: RUN_PARAMS(200, 101.3f) gives "runParams/200,101.3".
        /// </summary>
        public static PCMessage RUN_PARAMS(int holdTime_us, float runPressure_kPa)
        { 
            return new PCMessage(MessageType.PC_RUN_PARAMS,
                string.Format(CultureInfo.InvariantCulture, "runParams/{0},{1}", holdTime_us, runPressure_kPa)); 
        }
        
        /// <summary>
        /// Uses the same keyword that ArduinoMessage.Parse recognises as
        /// ARDUINO_NOTIFY_BIOIMPEDANCE_COMPLETE.
        /// </summary>
        public static PCMessage BIOIMPEDANCE_COMPLETE()
        { 
            return new PCMessage(MessageType.PC_BIOIMPEDANCE_COMPLETE,
                "bioimpedanceComplete"); 
        }

        public static PCMessage RUN_FULL_CYCLE()
        {return new PCMessage(MessageType.PC_RUN_FULL,
            "runFullCycle");
        }
                
        public static PCMessage SET_VERBOSITY(int verbosityLevel)
        {return new PCMessage(MessageType.PC_SET_VERBOSITY,
            string.Format("setVerbosity/{0}", verbosityLevel));
        }
        
        public static PCMessage PCReady()
        {return new PCMessage(MessageType.PC_READY, "PCReady");
        }
        
        public static PCMessage CHECK_ATMO_CAL() {
            return new PCMessage(MessageType.PC_CHECK_ATMO_CAL, "checkAtmoCal");
        }

        /// <summary>
        /// Private, so the static factories above are the only way to create a message.
        /// </summary>
        private PCMessage(MessageType type, string msg)
        {
            Type = type;
            MessageString = msg;
        }
        
        /// <summary>
        /// Lets a PCMessage be passed wherever a string is expected. A null PCMessage throws
        /// NullReferenceException here, because ToString is called on it.
        /// </summary>
        public static implicit operator string(PCMessage msg)
        { return msg.ToString(); }
        
        /// <summary>
        /// Returns the wire text exactly as formatted, with no added line terminator.
        /// </summary>
        public override string ToString()
        { return MessageString; }
    }
}
