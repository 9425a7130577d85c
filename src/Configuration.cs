/*
 * Settings for the map window; licenceValid starts true.
 */
namespace CommonHelper
{
    public class Configuration
    {
        public string dashboardUrl;
        public bool fullLogging;
        public bool openMapAutomatically;
        public bool licenceValid = true;
    }
}
