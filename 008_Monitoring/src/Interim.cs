// Interim: Program.Main (ResultWindows.7.cs) names the main window's constructor and four members
// of EventsUpdate, whose files (ResultWindows*.cs, EventsUpdate*.cs) join the build in later
// steps. Until then these stand in for them; delete this file when those files are built.
using System;
using System.Windows.Forms;

namespace Monitoring
{
    public partial class ResultWindows
    {
        public ResultWindows(string[] args)
        {
            Text = "Monitoring obchodních partnerů";
        }
    }

    public partial class EventsUpdate
    {
        public static void DeleteAllMirData() { throw new NotSupportedException("EventsUpdate is not built yet."); }
        public static void DeleteMirDataSubjectsServer(bool canRestart, string DeleteDataSubjects, string DeleteDataEvents) { throw new NotSupportedException("EventsUpdate is not built yet."); }
        public static void DeleteMirDataEventsServer(bool canRestart, string DeleteDataSubjects, string DeleteDataEvents) { throw new NotSupportedException("EventsUpdate is not built yet."); }
        public static void unzipDataFile(string ZipPath, string Name, string ExtractTo) { throw new NotSupportedException("EventsUpdate is not built yet."); }
    }
}
