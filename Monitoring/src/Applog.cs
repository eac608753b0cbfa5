/*
 * LoadLog applies log4net's basic configuration, then writes an info message through this class's
 * logger.
 */
using log4net;
using log4net.Config;

public class AppLog
{
    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AppLog));

    public static void LoadLog()
    {
        BasicConfigurator.Configure();
        log.Info("Entering application.");
    }  
}
