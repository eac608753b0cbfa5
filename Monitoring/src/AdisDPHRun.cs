namespace Monitoring
{
    /// <summary>
    /// Runs of the DPH check that pick their subjects apart from the usual "not checked for
    /// DPHActualizationFromHTMLDay days" choice (EventsUpdate.RunDphModule, the ExplicitRun
    /// argument). The program's own runs are 1 HTML and SOAP, 2 SOAP, 3 recovery from the saved
    /// answers, 5 and 6 the quick check of one import.
    /// </summary>
    public static class AdisDPHRun
    {
        public enum ExplicitRuns
        {
            /// <summary>Only the subjects of one import, by its HASH.</summary>
            SubjectHash = 7,
            /// <summary>Every monitored subject.</summary>
            DrawerDPH = 4,
            /// <summary>Every monitored subject.</summary>
            Disk = 8
        }
    }
}
