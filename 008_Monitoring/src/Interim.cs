// Interim: Program.Main (ResultWindows.7.cs) names the main window's constructor, whose files
// (ResultWindows*.cs) join the build in a later step. Until then this stands in for it; delete this
// file when those files are built.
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
}
