/*
 * Lists serial ports twice, first by the names the system reports and then with friendly name and
 * hardware ID from COMUtils, and waits for a key before exiting.
 */
using System;
using System.IO.Ports;
using ObleTix.Util;


namespace ObleTixTester
{
    class Program
    {
        static void Main(string[] args)
        {
            string[] ports = SerialPort.GetPortNames();
           
            for (int i = 0; i<ports.Length; i++) 
            {
                string port = ports[i];
                Console.WriteLine("Port: " + port);

                if (port == "COM8")
                {
                    // The port is never opened or configured, so the speed printed is the
                    // constructor's default.
                    SerialPort myPort = new SerialPort("COM8");
                    Console.WriteLine("Speed: " + myPort.BaudRate);
                    

                }
            }

            foreach (COMPort port in COMUtils.GetComPorts())
            {
                Console.WriteLine("COM Port: " + port.PortName);
                Console.WriteLine("Name: " + port.FriendlyName);
                Console.WriteLine("HardwareID: " + port.HardwareID);
            }

           Console.ReadKey();
        }
    }
}
