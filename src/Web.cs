/*
 * Wraps a remote tag service's HTTP API as static async methods for looking up, registering,
 * editing and transferring tags, marking them lost or found, and fetching a user's contact
 * details. Each method creates its own HttpClient and joins the shared base_url with a path, plus
 * a query string or a JSON body. Every call except GetTagInfo sends the shared authorization value
 * as a Bearer token. Lookups pass the raw response body to TagInfo or ContactInfo. Calls that
 * change state parse the body as JSON, and they treat a non-2xx status, or any result other than
 * "success", as failure by throwing a plain Exception.
 */
using System;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ObreRia
{
    public class Web
    {
        /// <summary>
        /// Every request URL starts with this value. The field is static and read on each call, so
        /// changing it affects all later requests.
        /// </summary>
        public static string base_url = "https://api.tagservice.example";
        /// <summary>
        /// Sent in the Bearer Authorization header by every method except GetTagInfo, and shared by
        /// all callers.
        /// </summary>
        public static string authorization = "YOUR_API_TOKEN";

        /// <summary>
        /// Looks up a tag without an Authorization header. The serial is concatenated into the
        /// query as given, so serial "A1" requests base_url + "/tag/info?serial=A1".
        /// </summary>
        public async static Task<TagInfo> GetTagInfo(string serial)
        { 
            using (HttpClient client = new HttpClient()) { 
                string url = base_url + "/tag/info?serial=" + serial;
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode) {
                    // Interpreting the body is left to the TagInfo constructor.
                    return new TagInfo(await response.Content.ReadAsStringAsync());
                }
                // Reached for any non-2xx status.
                throw new Exception("Failed to retrieve tag info");
            } 
        }

        /// <summary>
        /// Marks the tag as lost with an authenticated GET and returns nothing when it succeeds.
        /// </summary>
        public async static Task MarkLost(string serial)
        {
            using (HttpClient client = new HttpClient()) { 
                string url = base_url + "/tag/lost?serial=" + serial;
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode) {
                    // Expects a JSON body with a top-level result field, which the dynamic access
                    // reads by name.
                    dynamic result = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                    // Any result other than "success" counts as a rejection, even when the HTTP
                    // status was 2xx.
                    if (result.result != "success") {
                        throw new Exception("Failed to mark tag as lost");
                    }
                } else {
                    throw new Exception("Failed to retrieve tag info");
                }
            }
        }

        /// <summary>
        /// Works like MarkLost but calls /tag/found, with the same success check and exceptions.
        /// </summary>
        public async static Task MarkFound(string serial)
        {        
            using (HttpClient client = new HttpClient()) { 
                string url = base_url + "/tag/found?serial=" + serial;
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode) {
                    dynamic result = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                    if (result.result != "success") {
                        throw new Exception("Failed to mark tag as found");
                    }
                } else {
                    throw new Exception("Failed to retrieve tag info");
                }
            }
        }

        /// <summary>
        /// Authenticated lookup of a user's contact details. The body is passed unparsed to
        /// ContactInfo.
        /// </summary>
        public async static Task<ContactInfo> GetContactInfo(string userID)
        { 
            using (HttpClient client = new HttpClient()) {
                string url = base_url + "/user/contact?user_id=" + userID;
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode) {
                    return new ContactInfo(await response.Content.ReadAsStringAsync());
                }
                throw new Exception("Failed to retrieve contact info");
            } 
        }

        /// <summary>
        /// Creates a tag by POSTing the four arguments as a flat JSON object of strings, for
        /// example {"serial":"A1","org_id":"7","image":...,"description":...}.
        /// </summary>
        public async static Task RegisterTag(string serial, string org_id, string image, string description)
        { 
            using (HttpClient client = new HttpClient()) { 
                string url = base_url + "/tag/create";
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                // A null argument is serialized as a JSON null, not dropped from the object.
                var content = new StringContent(JsonConvert.SerializeObject(new Dictionary<string, string>() {
                    {"serial", serial},
                    {"org_id", org_id},
                    {"image", image},
                    {"description", description},
                }), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode) {
                    dynamic result = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                    if (result.result != "success") {
                        // The server's type field describes the rejection. It is written to the
                        // console and becomes the exception message, so callers can read it from
                        // the caught exception.
                        Console.WriteLine(result.type);
                        throw new Exception((string) result.type);
                    }
                } else {
                    throw new Exception("Failed to register tag");
                }
            }
        }

        /// <summary>
        /// Changes one field of a tag: item names the field and value holds its new text. Both are
        /// sent exactly as given.
        /// </summary>
        public async static Task EditTag(string serial, string item, string value)
        { 
            using (HttpClient client = new HttpClient()) { 
                string url = base_url + "/tag/edit";
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                var content = new StringContent(JsonConvert.SerializeObject(new Dictionary<string, string>() {
                    {"serial", serial},
                    {"item", item},
                    {"value", value},
                }), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode) {
                    dynamic result = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                    if (result.result != "success") {
                        Console.WriteLine(result.type);
                        throw new Exception((string) result.type);
                    }
                } else {
                    throw new Exception("Failed to edit tag");
                }
            }
        }

        /// <summary>
        /// Moves the tag to the owner identified by email, which is sent under the owner_email key.
        /// </summary>
        public async static Task TransferTag(string serial, string email)
        { 
            using (HttpClient client = new HttpClient()) { 
                string url = base_url + "/tag/transfer";
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                var content = new StringContent(JsonConvert.SerializeObject(new Dictionary<string, string>() {
                    {"serial", serial},
                    {"owner_email", email},
                }), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode) {
                    dynamic result = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                    if (result.result != "success") {
                        Console.WriteLine(result.type);
                        throw new Exception((string) result.type);
                    }
                } else {
                    // Only a non-2xx status gets this fixed message. A rejection reported in the
                    // body carries the server's type instead.
                    throw new Exception("Failed to transfer tag");
                }
            }
        }
    }
}
