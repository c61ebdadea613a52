/*
 * Copies the matching keys of a JSON object onto the properties of a tag record.
 */
using Newtonsoft.Json;

namespace ObreRia
{
    public class TagInfo
    {
        public string Result { get; set; }
        public string Serial { get; set; }
        public string Owner { get; set; }
        public string Org { get; set; }
        /// <summary>
        /// The JSON value must convert to an integer; if the key is absent, this stays 0.
        /// </summary>
        public int Lost { get; set; }
        public string Image { get; set; }
        public string Description { get; set; }

        public TagInfo(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
