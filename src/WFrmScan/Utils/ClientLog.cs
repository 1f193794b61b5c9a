/*
 * Holds one log4net logger named ClientLog and loads log4net's XML configuration once, when the
 * class is first used.
 */
namespace Utils
{
    public class ClientLog
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ClientLog");

        static ClientLog()
        {
            log4net.Config.XmlConfigurator.Configure();
        }

        public static log4net.ILog Log { get { return ClientLog.log; } }
        public ClientLog()
        {
        }
    }
}
