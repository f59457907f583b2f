/*
 * Reads a serial keyboard's character stream on a background thread and turns each command into
 * events of the base keyboard. StartInput opens the port and starts the reader. Read collects
 * characters until an 'a' or 'm' terminator, then hands the text and that terminator to
 * ProcessCommand. ProcessCommand raises joystick, zoom, stop or key events, or sends arrow
 * keystrokes when SendKeyEvents is set. StopAll is shared by ProcessCommand and the two Simulate
 * methods and records whether a movement is under way and a stop is still owed. StopInput stops
 * the reader before it disposes the port.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Integral.ErrorHandler;
using Dranetia.UniversalKeyboard.EventParams;

namespace Dranetia.UniversalKeyboard.Kbd300a
{
    public class Kbd300a : BaseKeyboard
    {
        /// <summary>
        /// Used twice: as the port's ReadTimeout in milliseconds and as the sleep between polls
        /// when no bytes are waiting, so it bounds how long StopInput waits for the reader to
        /// notice that IsListening went false.
        /// </summary>
        private const int SerialReadTimeout = 10;
        /// <summary>
        /// Null until LoggingEnabled is first read; after that it caches the result, so the
        /// environment is read only once per instance.
        /// </summary>
        private bool? _loggingEnabled;
        public static string eventLogKbd300 = "KBD300 Event Log";
        /// <summary>
        /// Source name registered under the eventLogKbd300 log when logging is on; LogMessage
        /// writes every entry under this source.
        /// </summary>
        public static string eventLogSource = "class_KBD300_Source";


        /// <summary>
        /// Opens COM1; any failure to open it is swallowed by the other constructor, leaving the
        /// instance without a port or a reader.
        /// </summary>
        public Kbd300a()
            : this("COM1")
        {
        }

        public bool LoggingEnabled
        {
            get
            {
                if (!_loggingEnabled.HasValue)
                {
                    // Any non-empty value of DS_PTZ_LOGGING turns logging on; an unset or empty
                    // variable turns it off.
                    _loggingEnabled = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DS_PTZ_LOGGING"));
                }

                return _loggingEnabled.Value;
            }
        }

        /// <summary>
        /// Sets the idle state first so StartInput sees no port and no thread, then tries to start
        /// reading on portName. Exceptions from StartInput are dropped, so a caller learns that the
        /// port did not open only by calling StartInput again. That call retries because
        /// SerialPortItm stays null.
        /// </summary>
        public Kbd300a(string portName)
        {
            SerialPortItm = null;
            ReadThread = null;
            Buffer = new StringBuilder();
            // StopAll true means no movement is in progress; the first movement command or
            // SimulateKeyDown clears it.
            StopAll = true;
            IsListening = false;
            SendKeyEvents = false;

            // The event source is created only when logging is on, because LogMessage writes to it
            // only then.
            if (LoggingEnabled && !EventLog.SourceExists(eventLogSource))
            {
                EventLog.CreateEventSource(eventLogSource, eventLogKbd300);
            }

            LogMessage("++ starting KBD300 ++");
            try
            {
                StartInput(portName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing unless logging is on; otherwise it writes the message to both the event log
        /// and the console.
        /// </summary>
        private void LogMessage(string message)
        {
            if (!LoggingEnabled)
            {
                return;
            }

            EventLog.WriteEntry(eventLogSource, message);
            Console.WriteLine(message);
        }

        private SerialPort SerialPortItm { get; set; }

        private Thread ReadThread { get; set; }

        private StringBuilder Buffer { get; set; }

        private bool IsListening { get; set; }



        /// <summary>
        /// options becomes the port name through ToString, so a null options throws before the lock
        /// is taken. Both steps are guarded: a port already open or a reader already running is
        /// left as is, so repeated calls only fill in what is missing. A reader that has ended on
        /// its own still leaves ReadThread set, so StopInput has to run before a new reader can
        /// start.
        /// </summary>
        public override void StartInput(object options)
        {
            var portName = options.ToString();
            lock (this)
            {
                if (SerialPortItm == null)
                {
                    // 9600 baud, odd parity, 8 data bits, one stop bit.
                    var port = new SerialPort(portName, 9600, Parity.Odd, 8, StopBits.One);
                    port.ReadTimeout = SerialReadTimeout;
                    // If Open fails, the port is disposed and the exception rethrown.
                    // SerialPortItm stays null, so the next call tries again.
                    try
                    {
                        port.Open();
                    }
                    catch (Exception)
                    {
                        port.Dispose();
                        throw;
                    }
                    SerialPortItm = port;
                }

                if (ReadThread == null)
                {
                    // IsListening is set before Start so the read loop does not exit on its first
                    // check.
                    IsListening = true;
                    ReadThread = new Thread(TryRead);
                    ReadThread.Start();
                }
            }
        }

        /// <summary>
        /// Clears IsListening and joins the reader before disposing the port, so Read never touches
        /// a disposed port. The join lasts about one poll or read timeout plus any command still
        /// being processed. Does nothing when neither the reader nor the port was started.
        /// </summary>
        public override void StopInput()
        {
            lock (this)
            {
                if (ReadThread != null)
                {
                    IsListening = false;
                    ReadThread.Join();
                    ReadThread = null;
                }

                if (SerialPortItm != null)
                {
                    SerialPortItm.Dispose();
                    SerialPortItm = null;
                }
            }
        }

        /// <summary>
        /// Thread entry point: any exception that Read does not handle itself is logged here and
        /// ends the thread instead of escaping it.
        /// </summary>
        private void TryRead()
        {
            try
            {
                Read();
            }
            catch (Exception)
            {
                LogMessage("Dranetia.UniversalKeyboard.Kbd300a TryRead() exception caught");
            }
        }

        /// <summary>
        /// Polls rather than blocking: with no bytes waiting it sleeps for SerialReadTimeout and
        /// checks IsListening again. Other characters are appended to Buffer, and an 'a' or 'm'
        /// ends a command. The terminator itself is not stored but passed to ProcessCommand. For
        /// example the characters '1', '2', 'M', 'a' give the command "12M" with modifier 'a'.
        /// </summary>
        private void Read()
        {
            while (IsListening)
            {
                try
                {
                    if (SerialPortItm.BytesToRead <= 0)
                    {
                        Thread.Sleep(SerialReadTimeout);
                        continue;
                    }

                    int chrByte = SerialPortItm.ReadChar();
                    char curChar = Convert.ToChar(chrByte);

                    if (curChar == 'a' || curChar == 'm')
                    {
                        string command = Buffer.ToString();
                        // Buffer is emptied before ProcessCommand runs, so a command that throws
                        // does not leave its text in front of the next one.
                        Buffer.Remove(0, Buffer.Length);
                        // Only argument, format and index errors from a malformed command are
                        // logged here, and reading continues. For instance, a '?' command shorter
                        // than four characters throws IndexOutOfRangeException.
                        try
                        {
                            ProcessCommand(command, curChar);
                        }
                        catch (ArgumentException ae)
                        {
                            LogMessage("Dranetia.UniversalKeyboard.Kbd300a Read() ArgumentException exception caught: " + ae);
                        }
                        catch (FormatException fe)
                        {
                            LogMessage("Dranetia.UniversalKeyboard.Kbd300a Read() FormatException exception caught: " + fe);
                        }
                        catch (IndexOutOfRangeException ie)
                        {
                            LogMessage("Dranetia.UniversalKeyboard.Kbd300a Read() IndexOutOfRangeException exception caught: " + ie);
                        }
                    }
                    else
                    {
                        Buffer.Append(curChar);
                    }
                }
                catch (TimeoutException)
                {
                    // this could be ignored. will check for a new command again
                }
                catch (IOException ie)
                {
                    // An I/O error on the port is logged, shown through ErrorDebug and ends the
                    // loop and with it the reader thread; only StopInput followed by StartInput
                    // starts a new one.
                    LogMessage("Dranetia.UniversalKeyboard.Kbd300a Read() TimeoutException exception caught: " + ie);
                    ErrorDebug.ShowException(ie);
                    break;
                }
            }
        }

        /// <summary>
        /// Raises events as if a key with code uKey were pressed. Clearing StopAll first makes the
        /// matching SimulateKeyUp raise one stop event. Codes 24, 26, 23 and 25 move the joystick
        /// at a fixed speed of 100 on both axes. Other codes map to key codes, and several input
        /// codes share one output; for example 75 and 35 both give 185. Codes not listed raise
        /// nothing but still clear StopAll.
        /// </summary>
        public void SimulateKeyDown(int uKey)
        {
            StopAll = false;

            switch (uKey)
            {
                /////-----Joystick
                case 24:
                    OnMoveUp(new JoysticEventArgs(100, 100));
                    break;
                case 26:
                    OnMoveDown(new JoysticEventArgs(100, 100));
                    break;
                case 23:
                    OnMoveLeft(new JoysticEventArgs(100, 100));
                    break;
                case 25:
                    OnMoveRight(new JoysticEventArgs(100, 100));
                    break;

                case 57:
                    OnKeyDown(new KeyEventArgs(180));
                    break;
                case 49:
                    OnKeyDown(new KeyEventArgs(181));
                    break;
                case 58:
                    OnKeyDown(new KeyEventArgs(182));
                    break;
                case 52:
                    OnKeyDown(new KeyEventArgs(183));
                    break;
                case 69:
                    OnKeyDown(new KeyEventArgs(184));
                    break;
                case 75:
                case 35:
                    OnKeyDown(new KeyEventArgs(185));
                    break;
                case 76:
                case 36:
                    OnKeyDown(new KeyEventArgs(186));
                    break;
                case 77:
                case 37:
                    OnKeyDown(new KeyEventArgs(187));
                    break;
                case 78:
                case 38:
                    OnKeyDown(new KeyEventArgs(188));
                    break;
                case 44:
                    OnKeyDown(new KeyEventArgs(189));
                    break;
                case 62:
                    OnKeyDown(new KeyEventArgs(190));
                    break;
                case 6:
                    OnKeyDown(new KeyEventArgs(191));
                    break;
                case 19:
                    OnKeyDown(new KeyEventArgs(192));
                    break;
                case 20:
                    OnKeyDown(new KeyEventArgs(20));
                    break;
                case 22:
                    OnKeyDown(new KeyEventArgs(194));
                    break;
                case 63:
                    OnKeyDown(new KeyEventArgs(195));
                    break;
                case 59:
                    OnKeyDown(new KeyEventArgs(196));
                    break;
                case 61:
                    OnKeyDown(new KeyEventArgs(197));
                    break;
                case 56:
                    OnKeyDown(new KeyEventArgs(198));
                    break;
                case 46:
                    OnKeyDown(new KeyEventArgs(199));
                    break;
                case 85:
                    OnKeyDown(new KeyEventArgs(20));
                    break;
                case 87:
                    OnKeyDown(new KeyEventArgs(192));
                    break;
            }
        }

        /// <summary>
        /// Raises the key-up for uKey with the same key mapping as SimulateKeyDown, minus the
        /// joystick codes, which have no key-up of their own. Afterwards, if a key-down cleared
        /// StopAll, it raises OnStop once and sets StopAll again, so a second key-up raises no
        /// further stop.
        /// </summary>
        public void SimulateKeyUp(int uKey)
        {
            switch (uKey)
            {
                case 57:
                    OnKeyUp(new KeyEventArgs(180));
                    break;
                case 49:
                    OnKeyUp(new KeyEventArgs(181));
                    break;
                case 58:
                    OnKeyUp(new KeyEventArgs(182));
                    break;
                case 52:
                    OnKeyUp(new KeyEventArgs(183));
                    break;
                case 69:
                    OnKeyUp(new KeyEventArgs(184));
                    break;
                case 35:
                case 75:
                    OnKeyUp(new KeyEventArgs(185));
                    break;
                case 36:
                case 76:
                    OnKeyUp(new KeyEventArgs(186));
                    break;
                case 37:
                case 77:
                    OnKeyUp(new KeyEventArgs(187));
                    break;
                case 38:
                case 78:
                    OnKeyUp(new KeyEventArgs(188));
                    break;
                case 44:
                    OnKeyUp(new KeyEventArgs(189));
                    break;
                case 62:
                    OnKeyUp(new KeyEventArgs(190));
                    break;
                case 6:
                    OnKeyUp(new KeyEventArgs(191));
                    break;
                case 19:
                    OnKeyUp(new KeyEventArgs(192));
                    break;
                case 20:
                    OnKeyUp(new KeyEventArgs(20));
                    break;
                case 22:
                    OnKeyUp(new KeyEventArgs(194));
                    break;
                case 63:
                    OnKeyUp(new KeyEventArgs(195));
                    break;
                case 59:
                    OnKeyUp(new KeyEventArgs(196));
                    break;
                case 61:
                    OnKeyUp(new KeyEventArgs(197));
                    break;
                case 56:
                    OnKeyUp(new KeyEventArgs(198));
                    break;
                case 46:
                    OnKeyUp(new KeyEventArgs(199));
                    break;
            }

            if (!StopAll)
            {
                StopAll = true;
                OnStop(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Decodes one command string. A leading '?' marks a joystick packet whose next three
        /// characters are read by their character codes. Any other string is compared with fixed
        /// commands and then with suffix forms that carry a number before the suffix. The tests run
        /// in order and only the first match acts; a string matching none, the empty string
        /// included, raises nothing.
        /// </summary>
        private void ProcessCommand(string cmd, char modifier)
        {
            LogMessage("Dranetia.UniversalKeyboard.Kbd300a  ProcessCommand() cmd: " + cmd + " modifier: " + modifier);
            if (cmd.StartsWith("?"))
            {
                // The code of the second character carries both zoom and direction: 32 to 63 means
                // zoom in, 64 or more means zoom out, and that offset is removed before the
                // direction is chosen. For example code 74 raises zoom out and leaves 10, up
                // right; code 8 raises no zoom and means up.
                int zid = Convert.ToInt32(cmd[1]);
                if (zid < 64 && zid >= 32)
                {
                    OnZoomIn(null);
                    zid -= 32;
                }
                else if (zid >= 64)
                {
                    OnZoomOut(null);
                    zid -= 64;
                }

                // Axis values are scaled from 0..63 to a percent and rounded: 63 gives 100, and 32
                // gives 32/63*100 = 50.79, which becomes 51.
                int currX = Convert.ToInt32(cmd[2]);
                int currY = Convert.ToInt32(cmd[3]);
                int panSpeed = Convert.ToInt32((currX/63.0)*100);
                int tiltSpeed = Convert.ToInt32((currY/63.0)*100);
                // A diagonal is the sum of its two parts, for example 10 = 8 (up) + 2 (right) and
                // 20 = 16 (down) + 4 (left). Any value not listed, such as 0, raises no movement.
                switch (zid)
                {
                    ////up right
                    case 10:
                        // With SendKeyEvents on, arrow keystrokes are sent only for the first
                        // packet after a stop. StopAll is then cleared, so later packets send
                        // nothing until an "s" command sets it again. With SendKeyEvents off,
                        // every packet raises a movement event with the scaled speeds.
                        if (SendKeyEvents && StopAll)
                        {
                            StopAll = false;
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Up);
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Right);
                        }
                        else if (!SendKeyEvents)
                        {
                            OnMoveUpRight(new JoysticEventArgs(panSpeed, tiltSpeed));
                        }
                        break;
                    ////up
                    case 8:
                        if (SendKeyEvents && StopAll)
                        {
                            StopAll = false;
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Up);
                        }
                        else if (!SendKeyEvents)
                        {
                            OnMoveUp(new JoysticEventArgs(panSpeed, tiltSpeed));
                        }
                        break;
                    ////up left
                    case 12:
                        if (SendKeyEvents && StopAll)
                        {
                            StopAll = false;
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Up);
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Left);
                        }
                        else if (!SendKeyEvents)
                        {
                            OnMoveUpLeft(new JoysticEventArgs(panSpeed, tiltSpeed));
                        }
                        break;
                    ////right
                    case 2:
                        if (SendKeyEvents && StopAll)
                        {
                            StopAll = false;
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Right);
                        }
                        else if (!SendKeyEvents)
                        {
                            OnMoveRight(new JoysticEventArgs(panSpeed, tiltSpeed));
                        }
                        break;
                    ////down right
                    case 18:
                        if (SendKeyEvents && StopAll)
                        {
                            StopAll = false;
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Down);
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Right);
                        }
                        else if (!SendKeyEvents)
                        {
                            OnMoveDownRight(new JoysticEventArgs(panSpeed, tiltSpeed));
                        }
                        break;
                    ////down
                    case 16:
                        if (SendKeyEvents && StopAll)
                        {
                            StopAll = false;
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Down);
                        }
                        else if (!SendKeyEvents)
                        {
                            OnMoveDown(new JoysticEventArgs(panSpeed, tiltSpeed));
                        }
                        break;
                    ////down left
                    case 20:
                        if (SendKeyEvents && StopAll)
                        {
                            StopAll = false;
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Down);
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Left);
                        }
                        else if (!SendKeyEvents)
                        {
                            OnMoveDownLeft(new JoysticEventArgs(panSpeed, tiltSpeed));
                        }
                        break;
                    ////left
                    case 4:
                        if (SendKeyEvents && StopAll)
                        {
                            StopAll = false;
                            Win32.Platform.SendKeyEvent(System.Windows.Forms.Keys.Left);
                        }
                        else if (!SendKeyEvents)
                        {
                            OnMoveLeft(new JoysticEventArgs(panSpeed, tiltSpeed));
                        }
                        break;
                }
            }
                //// Camera/Monitor
            else if (cmd == "s")
            {
                // Raises the stop and marks that no movement is in progress, which lets the
                // joystick branch send keystrokes again.
                OnStop(null);
                StopAll = true;
            }
            else if (cmd == "N")
            {
                // A bare letter is a key press, and the same letter after '~' is its release.
                OnKeyDown(new KeyEventArgs(180));
            }
            else if (cmd == "~N")
            {
                OnKeyUp(new KeyEventArgs(180));
            }
            else if (cmd == "F")
            {
                OnKeyDown(new KeyEventArgs(181));
            }
            else if (cmd == "~F")
            {
                OnKeyUp(new KeyEventArgs(181));
            }
            else if (cmd == "O")
            {
                OnKeyDown(new KeyEventArgs(182));
            }
            else if (cmd == "~O")
            {
                OnKeyUp(new KeyEventArgs(182));
            }
            else if (cmd == "C")
            {
                OnKeyDown(new KeyEventArgs(183));
            }
            else if (cmd == "~C")
            {
                OnKeyUp(new KeyEventArgs(183));
            }

                //// Camera
            else if (cmd.EndsWith("M"))
            {
                // The number before the suffix becomes the event's second argument: "12M" gives
                // 12, and a lone "M" keeps -1. When the prefix is not a number, TryParse sets
                // preset to 0, so "xM" still raises the event, with 0.
                int preset = -1;
                if (cmd.Length > 1)
                {
                    Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset);
                }
                OnKeyDown(new KeyEventArgs(198, preset));
            }
            else if (cmd.EndsWith("#"))
            {
                int preset = -1;
                if (cmd.Length > 1)
                {
                    Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset);
                }
                OnKeyDown(new KeyEventArgs(199, preset));
            }

                //// macro shortcut
            else if (modifier == 'm' && cmd == "y")
            {
                // These letters count only when the command was ended by 'm'; ended by 'a', they
                // fall through all remaining tests and raise nothing.
                OnKeyDown(new KeyEventArgs(184));
            }
                //// pattern
            else if (modifier == 'm' && cmd == "i")
            {
                OnKeyDown(new KeyEventArgs(185));
            }
            else if (modifier == 'm' && cmd == "u")
            {
                OnKeyDown(new KeyEventArgs(186));
            }
            else if (modifier == 'm' && cmd == "o")
            {
                OnKeyDown(new KeyEventArgs(187));
            }
            else if (modifier == 'm' && cmd == "x")
            {
                OnKeyDown(new KeyEventArgs(188));
            }
            else if (cmd == "+")
            {
                OnKeyDown(new KeyEventArgs(20));
            }
            else if (cmd == "-")
            {
                OnKeyDown(new KeyEventArgs(192));
            }

                //// Monitor
            else if (cmd == "I")
            {
                OnKeyDown(new KeyEventArgs(191, 1));
            }
            else if (cmd == "e")
            {
                OnKeyDown(new KeyEventArgs(194));
            }
            else if (cmd.EndsWith("p"))
            {
                // Unlike the M, #, S, A and B forms, the p, /, \ and ^ forms raise an event only
                // when a number precedes the suffix and parses, so "p" or "xp" is dropped.
                int preset = -1;
                if (cmd.Length > 1 && Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset))
                {
                    OnKeyDown(new KeyEventArgs(195, preset));
                }
            }
            else if (cmd.EndsWith("/"))
            {
                int preset = -1;
                if (cmd.Length > 1 && Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset))
                {
                    OnKeyDown(new KeyEventArgs(201, preset));
                }
            }
            else if (cmd.EndsWith("\\"))
            {
                int preset = -1;
                if (cmd.Length > 1 && Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset))
                {
                    OnKeyDown(new KeyEventArgs(196, preset));
                }
            }
            else if (cmd.EndsWith("^"))
            {
                int preset = -1;
                if (cmd.Length > 1 && Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset))
                {
                    OnKeyDown(new KeyEventArgs(200, preset));
                }
            }
            else if (cmd.StartsWith("P") && cmd.EndsWith("!"))
            {
                // Strips the leading 'P' and the trailing '!' and parses what is left: "P7!" gives
                // 7, while "P!" is too short and raises nothing. It gives the same key code as the
                // '^' form.
                int preset = -1;
                if (cmd.Length > 2 && Int32.TryParse(cmd.Substring(1, cmd.Length - 2), out preset))
                {
                    OnKeyDown(new KeyEventArgs(200, preset));
                }
            }
            else if (cmd.EndsWith("S"))
            {
                // Comparisons are case-sensitive, so the "S" suffix here is distinct from the stop
                // command "s" tested earlier.
                int preset = -1;
                if (cmd.Length > 1)
                {
                    Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset);
                }
                OnKeyDown(new KeyEventArgs(197, preset));
            }
            else if (cmd.EndsWith("A"))
            {
                int preset = -1;
                if (cmd.Length > 1)
                {
                    Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset);
                }
                OnKeyDown(new KeyEventArgs(189, preset));
            }
            else if (cmd.EndsWith("B"))
            {
                int preset = -1;
                if (cmd.Length > 1)
                {
                    Int32.TryParse(cmd.Substring(0, cmd.Length - 1), out preset);
                }
                OnKeyDown(new KeyEventArgs(190, preset));
            }
        }
    }
}
