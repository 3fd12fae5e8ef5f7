/*
 * Drives library code that talks to other processes: an HTTP activation service and an SMTP
 * server, each run as a python3 process on a free loopback port. It also covers a mail outbox file
 * named through the MAPI_STUB_OUTBOX environment variable. Helpers pick a port, start the process,
 * gather its output lines and wait until its port accepts connections. Each test kills its process
 * in a finally block, and scripts are found by walking up from the test assembly's folder to a
 * stubs folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models;
using Xunit;

namespace GoldLimiterShared.Tests
{
    /// <summary>
    /// The parts of the library that talk to programs outside it, run against the stand-ins the README names
    /// </summary>
    public class OutsideServiceTests
    {
        /// <summary>
        /// The eight activation arguments in call order; the activation test expects the script to
        /// print them back as key=value pairs.
        /// </summary>
        static readonly string[] Arguments = { "user-1", "Monitor", "2", "1", "345", "Ann Smith", "Example Ltd", "ann@example.org" };

        /// <summary>
        /// A free loopback port that also fits the 16-bit port of the e-mail settings
        /// </summary>
        static int FreePort()
        {
            // Starting at a random port from 20000 to 29999 keeps the number under 32768, so it
            // fits the short SmtpServerPort. A SocketException means the port is taken, and the
            // loop moves up one port and tries again.
            for (int port = 20000 + new Random().Next(10000); ; port++)
            {
                try
                {
                    var listener = new TcpListener(IPAddress.Loopback, port);
                    listener.Start();
                    listener.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>
        /// Starts /usr/bin/python3 with the arguments, collects its output lines, and waits until
        /// the port takes connections
        /// </summary>
        static Process StartStandIn(string arguments, int port, List<string> output)
        {
            var process = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            // Output and error events arrive on other threads, so every line is added under a lock
            // on the list, which readers take as well. The null Data that ends a stream is
            // skipped.
            DataReceivedEventHandler collect = (sender, e) => { lock (output) { if (e.Data != null) output.Add(e.Data); } };
            process.OutputDataReceived += collect;
            process.ErrorDataReceived += collect;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Up to 100 tries, 100 ms apart, gives about ten seconds. A connection that succeeds
            // means the process is listening, and the probe connection is closed at once.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return process;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            // If the port never opens, the process is killed and the exception carries its output,
            // so a failed start can be read.
            process.Kill();
            throw new TimeoutException(arguments + ": " + string.Join("\n", output));
        }

        static string StubPath(string file)
        {
            var folder = new FileInfo(typeof(OutsideServiceTests).Assembly.Location).Directory;
            // Climbs from the test assembly's folder through its parents until one contains a
            // stubs folder, so the scripts are found wherever the build output lies.
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "stubs", file);
        }

        [Fact]
        public void ActivationIsRefusedInAllThreeCallForms()
        {
            int port = FreePort();
            var output = new List<string>();
            var stub = StartStandIn(StubPath("activation/activate.py") + " " + port, port, output);
            try
            {
                // The service URL points at the local port, so the three call forms below all
                // reach the python3 process started above, and each must return 0.
                var service = new ActivateService("http://127.0.0.1:" + port + "/simple_activation/activate.php");
                var a = Arguments;
                Assert.Equal(0, service.Activate(a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7]));
                // The Begin/End pair must hand the same result back through its IAsyncResult.
                Assert.Equal(0, service.EndActivate(service.BeginActivate(a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7], null, null)));
                // ActivateAsync returns at once; the handler stores its arguments and signals, and
                // the test allows 20 seconds before checking the error and result.
                var completed = new ManualResetEvent(false);
                ActivateCompletedEventArgs args = null;
                service.ActivateCompleted += (sender, e) => { args = e; completed.Set(); };
                service.ActivateAsync(a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7]);
                Assert.True(completed.WaitOne(20000));
                Assert.Null(args.Error);
                Assert.Equal(0, args.Result);

                // The script prints one line per request in this key=value form. Because output
                // arrives asynchronously, the loop waits up to five seconds, 50 tries of 100 ms,
                // for all three calls to appear.
                string call = "user=user-1 | productName=Monitor | majorVersion=2 | minorVersion=1 | buildNumber=345"
                    + " | fullname=Ann Smith | company=Example Ltd | email=ann@example.org";
                Func<int> calls = () => { lock (output) { return output.Count(l => l == call); } };
                for (int i = 0; i < 50 && calls() < 3; i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(3, calls());
            }
            finally
            {
                stub.Kill();
            }
        }

        [Fact]
        public void EmailReachesTheSmtpServer()
        {
            int port = FreePort();
            // A mail folder per port keeps messages from separate runs apart; aiosmtpd's Mailbox
            // handler stores each received message as a file in its new subfolder.
            string maildir = Path.Combine(FileHelper.ApplicationUserFolder, "maildir-" + port);
            var server = StartStandIn("-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + maildir, port, new List<string>());
            try
            {
                // The settings ask for authentication with a user name and password, and the port
                // is cast to short, which FreePort keeps in range.
                var settings = new EmailSettings()
                {
                    SmtpServer = "127.0.0.1", SmtpServerPort = (short)port, SmtpRequiresAuthentication = true, Username = "reports", Password = "secret"
                };
                // The second recipient has spaces around it, and the X-RcptTo header below shows
                // SendEmail trims each address before sending.
                EmailHelper.SendEmail("monitor@example.org", "Monitor", new[] { "boss@example.org", "  it@example.org " },
                    "Daily report", "Nothing unusual today.", false, settings);

                // Exactly one message file must have arrived.
                string message = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(maildir, "new"))));
                Assert.Contains("X-MailFrom: monitor@example.org", message);
                Assert.Contains("X-RcptTo: boss@example.org, it@example.org", message);
                Assert.Contains("From: \"Monitor\" <monitor@example.org>", message);
                Assert.Contains("Subject: Daily report", message);
                Assert.Contains("Content-Type: text/plain", message);
                // The body follows the first blank line and is base64 text, and decoding it as
                // UTF-8 must give back the text sent.
                string body = message.Substring(message.IndexOf("\n\n") + 2).Trim();
                Assert.Equal("Nothing unusual today.", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(body)));
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void EngineDebugModeAndTheLogMail()
        {
            // Turning debug mode on creates the engine debug file and turning it off deletes it,
            // with both calls returning true.
            Assert.True(EngineDebugHelper.ActivateDebugMode());
            Assert.True(File.Exists(FileHelper.LSPEngineDebugFile));
            Assert.True(EngineDebugHelper.DeactivateDebugMode());
            Assert.False(File.Exists(FileHelper.LSPEngineDebugFile));

            string outbox = Path.Combine(FileHelper.ApplicationUserFolder, "outbox.txt");
            File.Delete(outbox);
            // The environment variable names the file the mail step writes to, so the sent message
            // can be read back line by line.
            Environment.SetEnvironmentVariable("MAPI_STUB_OUTBOX", outbox);
            string zip;
            File.Delete(FileHelper.LSPEngineLogFile);
            // With no engine log file, SendLogFiles returns false and nothing reaches the outbox.
            Assert.False(EngineDebugHelper.SendLogFiles(out zip));
            Assert.False(File.Exists(outbox));

            File.WriteAllText(FileHelper.LSPEngineLogFile, "engine started\nengine stopped\n");
            // Once a log exists, the result is Logs.zip in the user folder. It holds the log as
            // gzip data, so a GZipStream reads back the exact text.
            Assert.True(EngineDebugHelper.SendLogFiles(out zip));
            Assert.Equal(Path.Combine(FileHelper.ApplicationUserFolder, "Logs.zip"), zip);
            using (var reader = new StreamReader(new GZipStream(File.OpenRead(zip), CompressionMode.Decompress)))
            {
                Assert.Equal("engine started\nengine stopped\n", reader.ReadToEnd());
            }
            // The outbox must hold four lines: a subject built from the library's assembly name
            // and version plus " Logs", the recipient, the attachment path, and an empty line.
            var name = typeof(EngineDebugHelper).Assembly.GetName();
            Assert.Equal(new[] { "Subject: " + name.Name + " - " + name.Version + " Logs",
                "To: bugs@vendor.example <SMTP:bugs@vendor.example>", "Attachment: " + zip, "" }, File.ReadAllLines(outbox));
        }
    }
}
