/*
 * Tests the shared log4net logger, JSON round trips of a small class and
 * ScriptedMethodsBoundObject event raising.
 */
using System.Linq;
using log4net.Appender;
using Utils.Common;
using Xunit;

namespace Utils.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// Public settable properties let the JSON helper write and read both fields.
        /// </summary>
        public class Scan
        {
            public string Name { get; set; }
            public int Pages { get; set; }
        }

        [Fact]
        public void LogReachesConfiguredAppender()
        {
            ClientLog.Log.Info("scan started");
            // Single requires exactly one configured appender, and it must be a MemoryAppender for
            // the event to be found.
            MemoryAppender memory = (MemoryAppender)log4net.LogManager.GetRepository().GetAppenders().Single();
            Assert.Contains(memory.GetEvents(), e => e.RenderedMessage == "scan started");
        }

        [Fact]
        public void JsonRoundTrip()
        {
            string json = JsonHelper.JsonSerialization(new Scan { Name = "exam", Pages = 3 });
            Scan back = JsonHelper.JsonDeserialize<Scan>(json);
            Assert.Equal("exam", back.Name);
            Assert.Equal(3, back.Pages);
        }

        [Fact]
        public void RaiseEventReachesHandlers()
        {
            ScriptedMethodsBoundObject bound = new ScriptedMethodsBoundObject();
            // Raising with no handler attached must not throw.
            bound.RaiseEvent("none");
            string name = null;
            object data = null;
            bound.EventArrived += (n, d) => { name = n; data = d; };
            bound.RaiseEvent("scan", 7);
            Assert.Equal("scan", name);
            // data arrives as a boxed object and still equals 7.
            Assert.Equal(7, data);
        }
    }
}
