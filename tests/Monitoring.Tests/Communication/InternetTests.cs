/*
 * Tests the Communication helpers against an HttpListener on a free loopback port. A background
 * thread answers each request with its method, content type and body, joined by bars. The paths
 * /missing and /quoted change the status or the content type of that answer. Dispose closes the
 * listener, which also ends the serving thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Communication;
using Xunit;

namespace Monitoring.Tests.Communication
{
    // A listener on 127.0.0.1 that answers every request with its method, content type and body.
    public class InternetTests : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string url;

        public InternetTests()
        {
            // Binding port 0 lets the system pick a free port; the probe is stopped so that
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once Dispose closes the listener, and that ends this loop.
                try { c = listener.GetContext(); } catch (Exception) { return; }
                string body = new StreamReader(c.Request.InputStream, System.Text.Encoding.UTF8).ReadToEnd();
                // A GET has no body and no content type, so its answer is GET||.
                string answer = $"{c.Request.HttpMethod}|{c.Request.ContentType}|{body}";
                if (c.Request.Url.AbsolutePath == "/missing") c.Response.StatusCode = 404;
                // A charset in quotes checks that the client still finds the encoding to decode
                // the answer with.
                if (c.Request.Url.AbsolutePath == "/quoted") c.Response.ContentType = "text/html; charset=\"utf-8\"";
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(answer);
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        }

        public void Dispose() => listener.Close();

        [Fact]
        public void GetAndPostReturnTheServerReply()
        {
            Assert.Equal("GET||", Internet.GetRequest(url + "a", false));
            // The č comes back intact through the server's UTF-8 reading, so PostRequest sends the
            // body in UTF-8 without escaping it.
            Assert.Equal("POST|application/x-www-form-urlencoded|dic=CZ1&n=č", Internet.PostRequest(url + "a", "dic=CZ1&n=č", false));
            using (var r = Internet.PostRequestResponse(url + "b", "x=1", false))
                Assert.Equal(HttpStatusCode.OK, ((HttpWebResponse)r).StatusCode);
        }

        [Fact]
        public void ADownloadIsReadInTheCharsetOfItsAnswer()
        {
            // Here the value arrives percent-encoded as the UTF-8 bytes of č, and the reply must
            // be decoded in the quoted charset.
            Assert.Equal("POST|application/x-www-form-urlencoded|n=%c4%8d", (string)Downloader.ConnectAndDownloadURL(url + "quoted", "n=č")[0]);
        }

        [Fact]
        public void ConnectionCheckReportsStatusInsteadOfThrowing()
        {
            // A 404 comes back as the status and its code, while GetRequest on the same path
            // throws WebException.
            Assert.True(Internet.CheckServerConnection(url).IsServerAvailable);
            var missing = Internet.CheckServerConnection(url + "missing");
            Assert.False(missing.IsServerAvailable);
            Assert.Equal(404, missing.StatusCodeNumber);
            Assert.Throws<WebException>(() => Internet.GetRequest(url + "missing", false));
        }

        [Fact]
        public void DebugWindowListsRequestsMadeThroughInternet()
        {
            CommunicationDebuggerWindow.Activate();
            // Waits at most 100 × 100 ms for the window's handle before any request is sent.
            for (int i = 0; i < 100 && !(CommunicationDebuggerWindow.myWindow?.IsHandleCreated ?? false); i++)
                Thread.Sleep(100);
            var window = CommunicationDebuggerWindow.myWindow;
            Internet.GetRequest(url + "shown", false);
            Internet.CheckServerConnection(url + "missing");
            // Reads the list on the window's own thread through Invoke, each row as its subitems
            // joined by spaces.
            Func<string[]> rows = () => (string[])window.Invoke((Func<string[]>)(() =>
                window.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>()
                    .Select(it => string.Join(" ", it.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray()));
            try
            {
                Assert.Contains($"OK {url}shown Sent Received", rows());
                Assert.Contains("Failed Kontrola spojení na server: 127.0.0.1 Sent Failed", rows());
            }
            finally
            {
                // Closed, and no longer told of requests: under Mono a closed window keeps its handle (the next
                // request's Invoke would wait forever), and an open one pumps X events on its own thread while
                // later tests show their windows, which corrupts Mono's X11 driver and crashes the test host.
                typeof(CommunicationDebugger).GetField(nameof(CommunicationDebugger.CommunicationDebuggerItemChanged), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                window.Invoke((Action)window.Close);
            }
        }
    }
}
