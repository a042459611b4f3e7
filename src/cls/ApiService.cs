/*
 * Calls the contact-import web API with blocking requests over one HttpClient, which the
 * constructor creates with the site address and a JSON Accept header. Each method builds an
 * absolute URI from WebSite, waits on the task's Result and throws on a non-success status. It
 * then turns any exception into an empty or failure value, so no error reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using ContactsImport.Enums;
using ContactsImport.Model;

namespace ContactsImport.cls
{
    public class ApiService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// The trailing '/' lets the relative paths below append straight onto this base. The
        /// program reads it from App.config's WebSite setting.
        /// </summary>
        private readonly string WebSite;
        /// <summary>
        /// The parameterless form reads WebSite from configuration; a missing key passes null, and
        /// new Uri(null) then throws during construction.
        /// </summary>
        public ApiService() : this(ConfigurationManager.AppSettings["WebSite"])
        {
        }
        public ApiService(string webSite)
        {
            WebSite = webSite;
            // Every call passes an absolute Uri, so BaseAddress does not shape the requests, but a
            // WebSite that is not an absolute URI makes the constructor throw here.
            httpClient = new HttpClient
            {
                BaseAddress = new Uri(WebSite)
            };
            httpClient.DefaultRequestHeaders.Accept.Add(
            new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        public string GetVersion(string NowVersion)
        {
            try
            {
                // The version is a path segment: WebSite W and "1.2" request W +
                // "api/ContactImportApi/1.2". The body is returned unparsed, and any failure
                // returns "", so an error and an empty reply look alike.
                Uri uri = new Uri(string.Format("{0}api/ContactImportApi/{1}",WebSite, NowVersion));
                // Result blocks the calling thread until the response arrives; a failed request
                // surfaces as an exception that the catch absorbs.
                HttpResponseMessage resp = httpClient.GetAsync(uri).Result;
                resp.EnsureSuccessStatusCode();
                string data = resp.Content.ReadAsStringAsync().Result;
                return data;
            }
            catch
            {
                return "";
            }
        }

        public List<string> Login(string id,string pwd)
        {
            try
            {
                // The credentials travel as a two-element JSON array, for example ["u","p"], which
                // is encrypted and placed in the AccountID query value.
                List<string> login = new List<string>(2) { id, pwd };
                string loginJson = JsonConvert.SerializeObject(login);
                string authentication = Encryption.RSAEncrypt(loginJson);
                Uri uri = new Uri(string.Format("{0}api/ContactImportApi?AccountID={1}", WebSite,  authentication));
                HttpResponseMessage resp = httpClient.GetAsync(uri).Result;
                resp.EnsureSuccessStatusCode();
                string data = resp.Content.ReadAsStringAsync().Result;
                if (string.IsNullOrEmpty(data))
                    return new List<string>();
                else
                {
                    // The reply is a JSON string of Base64 text. It is unwrapped, decoded to
                    // bytes, decrypted with Encryption.publicXML and parsed as a list of strings,
                    // the positional layout that MgrApiInfo reads.
                    var base64 = JsonConvert.DeserializeObject<string>(data);
                   
                    var ddata = Encryption.AESDecrypt(Convert.FromBase64String(base64),Encryption.publicXML);
                    return JsonConvert.DeserializeObject<List<string>>(ddata);
                }
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Posts one contact with the login's GUID and the destination group ids. Any failure
        /// returns Failure.
        /// </summary>
        public ResultObject<ContactImportResultKind> ImportContact(string guid, List<string> groupIDs, DetailContact contact)
        {
            try
            {
                // The anonymous object serializes with the property names GUID, GroupIDs and
                // Contact, which form the posted JSON body.
                string body = JsonConvert.SerializeObject(new { GUID = guid, GroupIDs = groupIDs, Contact = contact });
                Uri uri = new Uri(string.Format("{0}api/ContactImportApi", WebSite));
                HttpResponseMessage resp = httpClient.PostAsync(uri, new StringContent(body, Encoding.UTF8, "application/json")).Result;
                resp.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<ResultObject<ContactImportResultKind>>(resp.Content.ReadAsStringAsync().Result);
            }
            catch
            {
                return new ResultObject<ContactImportResultKind> { Data = ContactImportResultKind.Failure };
            }
        }
    }
}
