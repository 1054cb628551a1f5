// Stand-in for the serial event that Mono on Linux never raises.
//
// Mono's SerialPort never raises DataReceived on Linux: its internal OnDataReceived is never
// called. This launcher runs ESMon2026.exe's entry point in its own process and, on the UI
// thread about every 20 ms, calls that internal method by reflection for each open SerialPort
// held by an open form that has bytes waiting, so the program receives as it does on Windows.
using System;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;

namespace SerialLauncher
{
    public static class Launcher
    {
        private static readonly MethodInfo onDataReceived = typeof(SerialPort).GetMethod(
            "OnDataReceived", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SerialDataReceivedEventArgs) }, null);
        private static readonly ConstructorInfo argsCtor = typeof(SerialDataReceivedEventArgs).GetConstructor(
            BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SerialData) }, null);
        private static Timer timer;

        [STAThread]
        public static void Main(string[] args)
        {
            Assembly exe = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ESMon2026.exe"));
            Application.Idle += Start_Timer;
            exe.EntryPoint.Invoke(null, exe.EntryPoint.GetParameters().Length == 0 ? null : new object[] { args });
        }

        private static void Start_Timer(object sender, EventArgs e)
        {
            Application.Idle -= Start_Timer;
            timer = new Timer { Interval = 20 };
            timer.Tick += (s, ev) => Raise_DataReceived();
            timer.Start();
        }

        /// <summary>
        /// Raises DataReceived, with SerialData.Chars, on every open SerialPort field of every open
        /// form that has bytes waiting.
        /// </summary>
        public static void Raise_DataReceived()
        {
            foreach (Form form in Application.OpenForms)
            {
                foreach (FieldInfo f in form.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    SerialPort port = f.FieldType == typeof(SerialPort) ? (SerialPort)f.GetValue(form) : null;
                    if (port != null && port.IsOpen && port.BytesToRead > 0)
                        onDataReceived.Invoke(port, new[] { argsCtor.Invoke(new object[] { SerialData.Chars }) });
                }
            }
        }
    }
}
