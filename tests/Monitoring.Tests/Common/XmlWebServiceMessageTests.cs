/*
 * Checks how XmlWebServiceMessage reads a service reply, with the state element, the messageType
 * and messageTextType attributes, and the text, and when it raises its static error event. Reply
 * builds that XML. Read subscribes to the event only while one message is constructed, so it
 * catches only what the constructor raises. It keeps only events whose text matches, and the lock
 * guards the list, because other threads may raise the static event at the same time.
 */
using System.Collections.Generic;
using Common;
using Xunit;
using Msg = Common.XmlWebServiceMessage;

namespace Monitoring.Tests.Common
{
    public class XmlWebServiceMessageTests
    {
        static string Reply(string state, string type, string textType, string text) =>
            $"<?xml version=\"1.0\" encoding=\"utf-8\"?><response><state>{state}</state>" +
            $"<message messageType=\"{type}\" messageTextType=\"{textType}\">{text}</message></response>";

        // Reads the reply while recording the error events raised for it.
        static (Msg, List<Msg.StateEnum>) Read(string xml, string text)
        {
            var raised = new List<Msg.StateEnum>();
            Msg.XmlWebServiceMessageErrorDelegate h = (s, t, m) => { if (m == text) lock (raised) raised.Add(s); };
            Msg.XmlWebServiceMessageError += h;
            try { return (new Msg(xml), raised); }
            finally { Msg.XmlWebServiceMessageError -= h; }
        }

        [Fact]
        public void SuccessReplyIsReadWithoutErrorEvent()
        {
            var (msg, raised) = Read(Reply("Success", "200", "text", "Hotovo ok"), "Hotovo ok");
            Assert.Equal(Msg.StateEnum.Success, msg.State);
            Assert.Equal("Hotovo ok", msg.Message);
            Assert.Equal(Msg.MessageTypeEnum._200_OK, msg.MessageType);
            Assert.Empty(raised);
        }

        [Fact]
        public void WarningReplyRaisesErrorEvent()
        {
            // The state is matched whatever its case, and a warning raises the error event as a
            // failure does.
            var (msg, raised) = Read(Reply("warning", "403", "html", "Licence vyprsi"), "Licence vyprsi");
            Assert.Equal(Msg.StateEnum.Warning, msg.State);
            Assert.Equal(Msg.MessageTextTypeEnum.HTML, msg.MessageTextType);
            Assert.Equal(Msg.StateEnum.Warning, Assert.Single(raised));
        }

        [Fact]
        public void FailReplyWithoutTextTakesDefaultTextOfItsType()
        {
            // An empty reply text is replaced by the default text for its type. The expected text
            // comes from a bare message with that type set, so Read's filter matches it.
            var text = new Msg { MessageType = Msg.MessageTypeEnum._500_ServerError }.Message;
            var (msg, raised) = Read(Reply("Fail", "500", "text", ""), text);
            Assert.Equal(Msg.StateEnum.Fail, msg.State);
            Assert.StartsWith("Vzdálený server způsobil chybu.", msg.Message);
            Assert.Equal(Msg.StateEnum.Fail, Assert.Single(raised));
        }

        [Fact]
        public void XmlTextIsUnescapedAndSurvivesRoundTrip()
        {
            // The text is escaped twice. The XML reader removes one level and the class removes
            // the other because the text type is xml.
            var msg = new Msg(Reply("Success", "200", "xml", "&amp;lt;a&amp;gt;1&amp;lt;/a&amp;gt;"));
            Assert.Equal("<a>1</a>", msg.Message);
            // InnerText rebuilds the reply XML, and reading it again yields the same state and
            // text.
            var again = new Msg(msg.InnerText);
            Assert.Equal(Msg.StateEnum.Success, again.State);
            Assert.Equal("<a>1</a>", again.Message);
        }

        [Fact]
        public void ReplyThatIsNotXmlLeavesStateNotSet()
        {
            // Malformed XML does not make the constructor throw; the state simply stays NotSet.
            Assert.Equal(Msg.StateEnum.NotSet, new Msg("<response><state>Success").State);
        }
    }
}
