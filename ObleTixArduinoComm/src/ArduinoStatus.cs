/*
 * Represents device connection states as a fixed set of named instances, and ToString returns the
 * display name.
 */
namespace ObleTix.ArduinoComm
{
    public sealed class ArduinoStatus
    {
        private string _Name;
        private ArduinoStatus(string name)
        {
            _Name = name;
        }

        public override string ToString()
        {
            return _Name;
        }

        /// <summary>
        /// The private constructor keeps these four the only instances, which lets reference
        /// comparison stand in for equality.
        /// </summary>
        public static ArduinoStatus CONNECTED = new ArduinoStatus("CONNECTED");
        public static ArduinoStatus ERROR = new ArduinoStatus("ERROR");
        public static ArduinoStatus BUSY = new ArduinoStatus("BUSY");
        public static ArduinoStatus NOT_CONNECTED = new ArduinoStatus("NOT CONNECTED");
    }
}
