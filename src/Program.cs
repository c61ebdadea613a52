/*
 * Loads the saved settings, points the static Web client at the tag service, and runs the one
 * command picked by the first argument and the argument count. Query commands print the reply as
 * indented JSON, and the other commands print "ok". The exit code is 0 on success and 1 on a usage
 * error or an exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ObreRia
{
    public class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // On Linux, .NET takes ApplicationData from XDG_CONFIG_HOME, which is how the tests
            // redirect the settings file.
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
            // Settings load before the try block, so only failures of the commands become exit
            // code 1.
            AppConfig config = new ConfigManager(Path.Combine(appData, "ObreRia", "config.json")).LoadConfig();
            Web.authorization = config.AuthToken;
            Web.base_url = Environment.GetEnvironmentVariable("TAGSERVICE_URL") ?? Web.base_url;

            try
            {
                // Argument counts must match exactly, and with no arguments the pair is (null, 0),
                // which falls to usage.
                switch ((args.Length > 0 ? args[0] : null, args.Length))
                {
                    case ("info", 2):
                        Console.WriteLine(JsonConvert.SerializeObject(await Web.GetTagInfo(args[1]), Formatting.Indented));
                        return 0;
                    case ("lost", 2):
                        await Web.MarkLost(args[1]);
                        break;
                    case ("found", 2):
                        await Web.MarkFound(args[1]);
                        break;
                    case ("contact", 2):
                        Console.WriteLine(JsonConvert.SerializeObject(await Web.GetContactInfo(args[1]), Formatting.Indented));
                        return 0;
                    // The organisation comes from the settings: register T2 saw.png Saw becomes
                    // RegisterTag("T2", config.OrgID, "saw.png", "Saw").
                    case ("register", 4):
                        await Web.RegisterTag(args[1], config.OrgID, args[2], args[3]);
                        break;
                    case ("edit", 4):
                        await Web.EditTag(args[1], args[2], args[3]);
                        break;
                    case ("transfer", 3):
                        await Web.TransferTag(args[1], args[2]);
                        break;
                    default:
                        Console.WriteLine("usage: ObreRia info SERIAL | lost SERIAL | found SERIAL | contact USER_ID | register SERIAL IMAGE DESCRIPTION | edit SERIAL ITEM VALUE | transfer SERIAL EMAIL");
                        return 1;
                }
                Console.WriteLine("ok");
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
