using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Client.Tests.UniversalKeyboard
{
    /// <summary>
    /// A pseudo-terminal pair made with socat: a Kbd300a in a child mono process opens one end as
    /// its serial port and prints its events, the test writes the keyboard's bytes into the other.
    /// Mono 6.8's SerialPort fails to open a pseudo-terminal on Linux 5.13 and later: it reads the
    /// modem lines (TIOCMGET), which a pseudo-terminal has not had since then (ENOTTY). The child
    /// therefore runs with a small LD_PRELOAD library that answers those requests as a serial port
    /// with no modem lines. Needs socat, gcc and mcs.
    /// </summary>
    public sealed class SerialLineFixture : IDisposable
    {
        private const string Shim = @"
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, ""ioctl"");
    int r = real(fd, request, arg);
    if (r == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
";

        private const string Harness = @"
using System;
using Dranetia.UniversalKeyboard.EventParams;
class Harness
{
    static void Print(string name, EventArgs e)
    {
        var j = e as JoysticEventArgs;
        var k = e as KeyEventArgs;
        Console.WriteLine(j != null ? name + "" "" + j.Pan + ""/"" + j.Tilt
            : k != null ? name + "" "" + k.UKey + ""/"" + k.Value : name);
    }

    static void Main(string[] args)
    {
        var kbd = new Dranetia.UniversalKeyboard.Kbd300a.Kbd300a(args[0]);
        kbd.MoveUp += (s, e) => Print(""Up"", e);
        kbd.MoveUpRight += (s, e) => Print(""UpRight"", e);
        kbd.MoveRight += (s, e) => Print(""Right"", e);
        kbd.MoveDownRight += (s, e) => Print(""DownRight"", e);
        kbd.MoveDown += (s, e) => Print(""Down"", e);
        kbd.MoveDownLeft += (s, e) => Print(""DownLeft"", e);
        kbd.MoveLeft += (s, e) => Print(""Left"", e);
        kbd.MoveUpLeft += (s, e) => Print(""UpLeft"", e);
        kbd.ZoomIn += (s, e) => Print(""ZoomIn"", e);
        kbd.ZoomOut += (s, e) => Print(""ZoomOut"", e);
        kbd.Stop += (s, e) => Print(""Stop"", e);
        kbd.KeyDown += (s, e) => Print(""KeyDown"", e);
        kbd.KeyUp += (s, e) => Print(""KeyUp"", e);
        Console.WriteLine(""ready"");
        Console.In.ReadToEnd();
        kbd.StopInput();
    }
}
";

        private readonly Process _socat;
        private readonly Process _keyboard;
        private readonly string _dir;
        private readonly FileStream _host;
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        public SerialLineFixture()
        {
            _dir = Path.Combine(Path.GetTempPath(), "kbd300a-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            string port = Path.Combine(_dir, "kbd");
            string host = Path.Combine(_dir, "host");
            _socat = Start("socat", "pty,raw,echo=0,link=" + port + " pty,raw,echo=0,link=" + host);
            for (int i = 0; i < 100 && !(File.Exists(port) && File.Exists(host)); i++)
                Thread.Sleep(50);
            Assert.True(File.Exists(host), "socat made no pseudo-terminal");
            _host = new FileStream(host, FileMode.Open, FileAccess.Write);

            // CodeBase: the build folder, not xunit's shadow copy of the one assembly.
            string bin = Path.GetDirectoryName(new Uri(typeof(Dranetia.UniversalKeyboard.Kbd300a.Kbd300a).Assembly.CodeBase).LocalPath);
            File.WriteAllText(Path.Combine(_dir, "shim.c"), Shim);
            File.WriteAllText(Path.Combine(_dir, "harness.cs"), Harness);
            Run("gcc", "-shared -fPIC -o shim.so shim.c -ldl");
            Run("mcs", "-out:harness.exe -r:\"" + Path.Combine(bin, "Dranetia.UniversalKeyboard.dll") + "\" harness.cs");

            var info = new ProcessStartInfo("mono", "harness.exe " + port)
            {
                UseShellExecute = false,
                WorkingDirectory = _dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(_dir, "shim.so");
            info.EnvironmentVariables["MONO_PATH"] = bin;
            _keyboard = Process.Start(info);
            _keyboard.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
            _keyboard.BeginOutputReadLine();
            Assert.True(_lines.TryTake(out string ready, 20000) && ready == "ready", "the keyboard process did not start");
        }

        /// <summary>
        /// Writes into the other end, which stays open: socat ends when it is closed.
        /// </summary>
        public void Send(byte[] bytes)
        {
            _host.Write(bytes, 0, bytes.Length);
            _host.Flush();
        }

        /// <summary>The next event line the keyboard printed, or null after 5 s.</summary>
        public string NextEvent()
        {
            return _lines.TryTake(out string line, 5000) ? line : null;
        }

        private Process Start(string file, string arguments)
        {
            return Process.Start(new ProcessStartInfo(file, arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = _dir,
            });
        }

        private void Run(string file, string arguments)
        {
            using (Process p = Start(file, arguments))
            {
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, file + " failed");
            }
        }

        public void Dispose()
        {
            if (_keyboard != null)
            {
                _keyboard.StandardInput.Close();
                if (!_keyboard.WaitForExit(5000))
                    _keyboard.Kill();
            }
            _host.Dispose();
            if (!_socat.HasExited)
                _socat.Kill();
            _socat.WaitForExit();
            Directory.Delete(_dir, true);
        }
    }

    public class Kbd300aTests : IClassFixture<SerialLineFixture>
    {
        private readonly SerialLineFixture _line;

        public Kbd300aTests(SerialLineFixture line)
        {
            _line = line;
        }

        /// <summary>
        /// Sends the bytes and then "Na" (key 180 down) as a marker; returns the events raised
        /// before the marker.
        /// </summary>
        private List<string> Events(string sent)
        {
            _line.Send(Encoding.GetEncoding("iso-8859-1").GetBytes(sent + "Na"));
            var events = new List<string>();
            for (string line = _line.NextEvent(); line != "KeyDown 180/-1"; line = _line.NextEvent())
            {
                Assert.True(line != null, "nothing more read from the serial line");
                events.Add(line);
            }
            return events;
        }

        [Fact]
        public void JoystickFrame_RaisesZoomAndMoveWithScaledSpeeds()
        {
            // '?' then zoom flag 32 + direction 10 (up right), x = 63, y = 32.
            Assert.Equal(new[] { "ZoomIn", "UpRight 100/51" }, Events("?" + (char)42 + (char)63 + (char)32 + "a"));
        }

        [Theory]
        // zoom-out flag 64 + 16 (down), x = 21 -> 33 %, y = 63 -> 100 %
        [InlineData("?\u0050\u0015\u003fa", "ZoomOut|Down 33/100")]
        // no zoom flag, 4 (left)
        [InlineData("?\u0004\u003f\u003fa", "Left 100/100")]
        // zoom flag with direction 0: zoom only
        [InlineData("?\u0020\u0010\u0010a", "ZoomIn")]
        // a frame too short for its axes: the zoom is raised, the rest dropped, and the line goes on
        [InlineData("?*a", "ZoomIn")]
        public void JoystickFrames(string sent, string expected)
        {
            Assert.Equal(expected.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), Events(sent));
        }

        [Theory]
        [InlineData("sa", "Stop")]
        [InlineData("~Fa", "KeyUp 181/-1")]
        [InlineData("12Ma", "KeyDown 198/12")]
        [InlineData("Ma", "KeyDown 198/-1")]
        [InlineData("3#a", "KeyDown 199/3")]
        // the 'p' command needs a number
        [InlineData("5pa", "KeyDown 195/5")]
        [InlineData("pa", "")]
        [InlineData("P7!a", "KeyDown 200/7")]
        // macro keys count only when ended by 'm'
        [InlineData("ym", "KeyDown 184/-1")]
        [InlineData("ya", "")]
        [InlineData("+a-a", "KeyDown 20/-1|KeyDown 192/-1")]
        public void KeyCommands(string sent, string expected)
        {
            Assert.Equal(expected.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), Events(sent));
        }
    }
}
