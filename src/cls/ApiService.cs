using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace ContactsImport.cls
{
    public class ApiService
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// The trailing '/' lets the relative paths below append straight onto this base.
        /// </summary>
        private readonly string WebSite = @"https://www.contacts-service.example/WebService/General/";
        public ApiService()
        {
            httpClient = new HttpClient
            {
                BaseAddress = new Uri(WebSite)
            };
            httpClient.DefaultRequestHeaders.Accept.Add(
            new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Blocks on .Result. Any failure, including a non-success status, returns "".
        /// </summary>
        public string GetVersion(string NowVersion)
        {
            try
            {
                Uri uri = new Uri(string.Format("{0}api/ContactImportApi/{1}",WebSite, NowVersion));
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
                // The id and password are serialized as a JSON array, RSA-encrypted, and sent in
                // the AccountID query parameter.
                List<string> login = new List<string>(2) { id, pwd };
                string logbase64 = JsonConvert.SerializeObject(login);
                string authentication = Encryption.RSAEncrypt(logbase64);
                Uri uri = new Uri(string.Format("{0}api/ContactImportApi?AccountID={1}", WebSite,  authentication)); ;
                HttpResponseMessage resp = httpClient.GetAsync(uri).Result;
                resp.EnsureSuccessStatusCode();
                string data = resp.Content.ReadAsStringAsync().Result;
                if (string.IsNullOrEmpty(data))
                    return new List<string>();
                else
                {
                    // The reply is a JSON string holding base64 text. Once decrypted, it is a JSON
                    // string list that MgrApiInfo reads by position. Any failure returns an empty
                    // list.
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
        
    }
}
