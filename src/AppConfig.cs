/*
 * Three string settings that ConfigManager saves and loads as JSON.
 */
namespace ObreRia
{
    public class AppConfig
    {
        public string AuthToken { get; set; }
        public string OrgID { get; set; }
        public string LastPortNum { get; set; }
    }
}
