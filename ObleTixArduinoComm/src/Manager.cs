/*
 * Declares an empty Manager class in this namespace.
 */
namespace ObleTix.ArduinoComm
{
    public class Manager
    {
    }
}
