/*
 * Checks the client's wire codec, its per-code error messages and its event queue. The codec test
 * sends one object holding every supported type through encode, line framing, parsing and decode,
 * and expects the same tags and values back. The queue test starts a Server in the test, connects,
 * and sends two logins that both fail. Nothing reaches a listener until ProcessEvents, which then
 * runs the listeners on the calling thread in arrival order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GameServer;
using Newtonsoft.Json.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;
using Sfs2X.Requests;
using Sfs2X.Util;
using Xunit;

namespace Games.Tests
{
    /// <summary>The client replacement's rules: the typed wire codec, error messages by code, the event queue.</summary>
    public class ClientProtocolTests
    {
        [Fact]
        public void EveryTypeCrossesTheWireWithItsValueAndType()
        {
            // The array mixes an int, a string, a null and a nested object, so element tags are
            // checked as well as the object's own keys.
            SFSArray arr = new SFSArray();
            arr.AddInt(-7);
            arr.AddUtfString("b");
            arr.AddNull();
            SFSObject inner = new SFSObject();
            inner.PutBool("ok", true);
            arr.AddSFSObject(inner);
            SFSObject o = new SFSObject();
            o.PutBool("b", false);
            o.PutInt("i", int.MinValue);
            o.PutLong("l", 1L << 40);
            o.PutFloat("f", 1.5f);
            o.PutDouble("d", 0.1);
            // The string holds a newline, quotes, a non-ASCII letter and colons, which the line
            // framing and JSON escaping must carry unchanged.
            o.PutUtfString("s", "line\nbreak \"é\" 12:00:00");
            o.PutText("t", "2020-01-02T03:04:05");
            o.PutNull("n");
            o.PutSFSArray("a", arr);
            o.PutSFSObject("o", inner);

            // The only newline may be the last character, so the newline inside "s" must be
            // escaped within the line; a raw one would split the message into two lines.
            string line = Wire.ToLine(Wire.Encode(o));
            Assert.Equal(line.Length - 1, line.IndexOf('\n'));
            ISFSObject back = Wire.Decode(Wire.ParseLine(line));

            // Encoding the decoded object again and comparing the JSON trees checks every type tag
            // and value at once, nested arrays and objects included.
            Assert.True(JToken.DeepEquals(Wire.Encode(o), Wire.Encode(back)), "the types or values changed");
            Assert.False(back.GetBool("b"));
            Assert.Equal(int.MinValue, back.GetInt("i"));
            Assert.Equal(1L << 40, back.GetLong("l"));
            Assert.Equal(1.5f, back.GetFloat("f"));
            Assert.Equal(0.1, back.GetDouble("d"));
            Assert.Equal("line\nbreak \"é\" 12:00:00", back.GetUtfString("s"));
            Assert.Equal("2020-01-02T03:04:05", back.GetText("t"));
            // IsNull alone could also hold for a missing key; ContainsKey shows the null arrived
            // as an entry of its own.
            Assert.True(back.IsNull("n") && back.ContainsKey("n"));
            ISFSArray a = back.GetSFSArray("a");
            Assert.Equal(4, a.Size());
            Assert.Equal(-7, a.GetInt(0));
            Assert.Equal("b", a.GetUtfString(1));
            Assert.True(a.IsNull(2));
            Assert.True(a.GetSFSObject(3).GetBool("ok"));
            Assert.True(back.GetSFSObject("o").GetBool("ok"));
            // A pair tagged "i" whose value is the JSON string "7" is rejected, not converted, so
            // the decoder checks each value against its tag.
            Assert.Throws<FormatException>(() => Wire.Decode(JObject.Parse("{\"x\":[\"i\",\"7\"]}")));
        }

        [Fact]
        public void QueuedEventsWaitForProcessEventsAndCarryTheMessageSetForTheirCode()
        {
            // The message is set before connecting. The first login's error carries code 202, so
            // it shows this text in place of the server's.
            SFSErrorCodes.SetErrorMessage(202, "Invalid Username");
            // Port 0 is passed for both ports, and the client then connects to whatever SfsPort
            // the started server reports.
            using (Server server = new Server(new ServerOptions { Host = "127.0.0.1", SfsPort = 0, RestPort = 0 }))
            {
                server.Start();
                SmartFox sfs = new SmartFox();
                // ThreadSafeMode must be on for the queueing checked below: events wait until
                // ProcessEvents instead of firing as they arrive.
                Assert.True(sfs.ThreadSafeMode);
                List<string> seen = new List<string>();
                int thread = Thread.CurrentThread.ManagedThreadId;
                EventListenerDelegate keep = e =>
                {
                    // Every listener call must run on the test's thread, the one that calls
                    // ProcessEvents, and not on the connection's own thread.
                    Assert.Equal(thread, Thread.CurrentThread.ManagedThreadId);
                    seen.Add(e.Type + " " + (e.Params.ContainsKey("errorMessage") ? e.Params["errorMessage"] : e.Params["success"]));
                };
                sfs.AddEventListener(SFSEvent.CONNECTION, keep);
                sfs.AddEventListener(SFSEvent.LOGIN_ERROR, keep);
                sfs.Connect(new ConfigData { Host = server.Host, Port = server.SfsPort, Zone = "NPL" });
                Assert.True(SpinWait.SpinUntil(() => sfs.IsConnected, 5000));
                // The first login names no zone, so it goes to the ConfigData zone "NPL". The
                // second names the zone "Other", and its error keeps the server's text.
                sfs.Send(new LoginRequest("nobody", "x", null, null));
                sfs.Send(new LoginRequest("nobody", "x", "Other", null));
                // After half a second the replies may well have arrived, yet no listener has run,
                // because events wait in the queue.
                Thread.Sleep(500);
                Assert.Empty(seen);

                // Disconnect comes after ProcessEvents, so any events it raises are never pumped
                // and cannot join the list.
                sfs.ProcessEvents();
                sfs.Disconnect();
                // the code with a message set shows it; another keeps the server's text
                Assert.Equal(new[] { "connection True", "loginError Invalid Username", "loginError Zone Other does not exist" }, seen);
            }
        }
    }
}
