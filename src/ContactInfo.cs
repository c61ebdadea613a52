/*
 * Copies the matching keys of a JSON object onto the properties of a contact record. Absent keys
 * leave properties null.
 */
using Newtonsoft.Json;

namespace ObreRia
{
    public class ContactInfo
    {
        public string Result { get; set; }
        public string f_name { get; set; }
        public string l_name { get; set; }
        public string contact_email { get; set; }
        public string contact_phone { get; set; }

        public ContactInfo(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
