/*
 * Round-trips a display-video-clip action through its XML form. It checks that the retrieval time
 * is written in UTC with a trailing Z and read back as a UTC value.
 */
using System;
using TordeNia.Actions;
using Xunit;

namespace Tests
{
    // The display-video-clip action's specification keeps its UTC retrieval time.
    public class ActionTests
    {
        [Fact]
        public void RetrievalTimeGoesToXmlAndBackInUtc()
        {
            var action = new DisplayVideoClipAction(new DateTime(2026, 12, 1, 8, 30, 0, DateTimeKind.Utc));
            Assert.Equal("2026-12-01T08:30:00Z", action.ToXml().Root.Element("retrievaltime").Value);

            DisplayVideoClipAction back = DisplayVideoClipAction.Parse(action.ToXml().Root);
            Assert.Equal(action.RetrievalTime, back.RetrievalTime);
            // Equal DateTime values compare only ticks, so the Kind is checked on its own to catch
            // a parse that yields Local or Unspecified.
            Assert.Equal(DateTimeKind.Utc, back.RetrievalTime.Kind);
        }
    }
}
