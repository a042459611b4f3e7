// Stand-in for the contacts web service, which can't be had here. A small HTTP server on
// 127.0.0.1 that does the service's three jobs for ApiService: the version check, the encrypted
// login against the accounts in accounts.json, and the import of one contact at a time, kept in
// memory per account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ContactsService
{
    public class ContactsServer
    {
        /// <summary>
        /// The private half of the key pair whose public half the program holds as
        /// Encryption.publicXML; that public text is also the key the login's answer is encrypted
        /// under (AES-CBC, its SHA-256 as key and its MD5 as IV).
        /// </summary>
        const string privateXML = "<RSAKeyValue><Modulus>txZuO5ot0A3erDEdpJQijMNQA2YHBW9QtlmL/ZrklsglHn0WfzBqLYv8ZQoJ+bD6+8MxnxttMAGQt+7C2bGvzF79VvbzKQDPQchihOnEHyaBVJkVin1Aw8QAauvchZ/ANiCBEAuzzcGDwnG/dBY6SOGQQZwPG+1xEu5qaYZuUz0VC8tnwCBOcUv2l7XoTv/UB3LO6tPd9xN4Blgnlrk5L3ysAE3AKDsROaLYrfbKqI1yqN41j7Gc4HbGhHpXO7MTqrT0ClgISymDb1yARfPiH9W/RMbl+SfRI1lPb02ShegP3N1YJ8OHkOxlWaw7IsH/Zku1EiS9Vs7nYiuh4gm8yw==</Modulus><Exponent>AQAB</Exponent><P>6jiA2/YGO7ikXf951EptF2fT7WQTU0phDkljNlb3irISFG5hJmMwL9RvDsNFySxxQxGXMqSZlZNSngXrzMiTVYdVE/Rl/+TMbhfzXsbNM32IirrJ9hNIPhBVvSXfFZMCnfloVlh1wi2dOUEUu3/iooT6Ba5Lwqg2L39ieYnz8ek=</P><Q>yBy7UU6YVM9AaprWBvPItx3HlmkKV/5TB92amD+Mcbo7Z4g/G9KqjAnSAVs/M0RWcr7zwyoFhpc0pQxbA2VkV9QN4hzGVrgwtZMYnewGsJubSUe1hmGr/qGnQHlnO3yv7Xq5u+FdKIBknIjKhBRwc6oRQvZkLXooW3xTLCUutJM=</Q><DP>sFeGPRWIL+Kebd7xHLJEXEDhwHN+UVFIrXb3aWwkx5m2HwfTwREgsIIic1z157a8N6DA03I15/WZWDxhAjdpJhXUKkfxm63pdGI3632F9WRoLvrfH5P46jFmPBiNUzLx33pt4cSMNHwfSYIEV/665V102F4X0CDRWwVvYM5KijE=</DP><DQ>W9gMBQo8khg5KXR9LN2wzpKlaxw0uiQo+aA09xGbpQrjfuYiiOOMkQ9kymiVvjLsNmf7uyRLOvWlHOdp0koz3red05x/T4fkG0Iy9zA/9cjFYcG+x7mGVizddZMC1WOp3yYHnvqVZiRfiRSjVjGHVx7EI2awncrGQQ7zoXxDTm8=</DQ><InverseQ>jleK1cRgXSnc4o82+k6gDLAQEy1RWoJZAZa9VfUKYxaLYInNaPNT/AC5VR94CoKdR4LwbJuRriQh8L+q8Vht/HQSGvTAQzKHQNK2e/7RJ6pi7UcauCiQh2aPn35FH9R3yPRLVcn8FiTBWm/LY+GJmQj8jwqm2KQ2b9ucNryezp0=</InverseQ><D>ABzZeTi2HQZX09G1Owa4VssGiPHREbEmO8gQObDkOkoJlPYFbYSaO00GnRiAwZvwdOWMTa3XrtESQe8MIaUCvUhX9hIO7ETgkL8pjwdIFT+nMT5LFfIiGefH7YDUEJe5/+CNcKh2PlApRw4C50zvTjEh/qxMMCERqL4rNGdXyPMWwjf5PE4Tl9HqS3mssQoWDvQ8C6FsecrONvG7pI4/DTUnG3T+Dx+q8Oil6E5CTLCRt0BNc/TE6F/aR9THIJnS5lltOE+9BxHiGEPDwW2MWsjNxLK0SlGpdr7/IPPUVCtrK+BvYUGl2QEmYbCsnZu4EFoJ92oQCtjbzPc32Bo5CQ==</D></RSAKeyValue>";

        // The answers MgrContact reads as ContactImportResultKind: Failure, Create, Update.
        const int Failure = 0, Create = 1, Update = 2;

        readonly HttpListener m_listener = new HttpListener();
        readonly JObject m_data;
        readonly Dictionary<string, JObject> m_sessions = new Dictionary<string, JObject>();
        readonly Dictionary<string, List<JObject>> m_contacts = new Dictionary<string, List<JObject>>();

        public ContactsServer(int port, string accountsFile)
        {
            m_data = JObject.Parse(File.ReadAllText(accountsFile));
            m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(() =>
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = m_listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_listener.Close();
        }

        void Answer(HttpListenerContext context)
        {
            string body = "";
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string marker = "api/ContactImportApi";
                int at = path.IndexOf(marker);
                if (at < 0)
                {
                    context.Response.StatusCode = 404;
                }
                else if (context.Request.HttpMethod == "POST")
                {
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = JsonConvert.SerializeObject(new { Data = Import(JObject.Parse(reader.ReadToEnd())) });
                }
                else if (path.Length > at + marker.Length + 1)
                {
                    body = NewerVersion(path.Substring(at + marker.Length + 1));
                }
                else
                {
                    // The raw query, so that a '+' of the base64 stays a '+'.
                    string query = context.Request.Url.Query;
                    body = JsonConvert.SerializeObject(Login(query.Substring(query.IndexOf("AccountID=") + "AccountID=".Length)));
                }
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                body = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The newest version when the caller's is older, else "".
        /// </summary>
        string NewerVersion(string callerVersion)
        {
            string newest = (string)m_data["Version"];
            return new Version(callerVersion) < new Version(newest) ? newest : "";
        }

        /// <summary>
        /// Base64 of the AES-encrypted JSON list [GUID, MDFKEY, user JSON, group list JSON], or of
        /// the one-element list holding the error message.
        /// </summary>
        string Login(string accountID)
        {
            List<string> login;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateXML);
                login = JsonConvert.DeserializeObject<List<string>>(Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(accountID), false)));
            }
            JObject account = m_data["Accounts"].Cast<JObject>().FirstOrDefault(a => (string)a["ID"] == login[0] && (string)a["Password"] == login[1]);
            List<string> answer;
            if (account == null)
            {
                answer = new List<string> { "帳號或密碼錯誤" };
            }
            else
            {
                string guid = Guid.NewGuid().ToString();
                lock (m_sessions) m_sessions[guid] = account;
                var user = new { UserID = (string)account["UserID"], ImportCount = Contacts(account).Count.ToString() };
                answer = new List<string> { guid, Guid.NewGuid().ToString("N"), JsonConvert.SerializeObject(user), account["Groups"].ToString(Formatting.None) };
            }
            byte[] plain = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            using (var rsa = new RSACryptoServiceProvider())
            using (Aes aes = Aes.Create())
            {
                rsa.FromXmlString(privateXML);
                byte[] key = Encoding.UTF8.GetBytes(rsa.ToXmlString(false));
                using (SHA256 sha = SHA256.Create()) aes.Key = sha.ComputeHash(key);
                using (MD5 md5 = MD5.Create()) aes.IV = md5.ComputeHash(key);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }

        /// <summary>
        /// Create for a contact new to the account, Update for one it holds (same _EntyID, or the
        /// same name and cell phone when there is none), Failure for an unknown GUID or a blank name.
        /// </summary>
        int Import(JObject request)
        {
            JObject account;
            lock (m_sessions)
            {
                if (!m_sessions.TryGetValue((string)request["GUID"] ?? "", out account))
                    return Failure;
            }
            var contact = (JObject)request["Contact"];
            if (string.IsNullOrWhiteSpace((string)contact["_Name"]))
                return Failure;
            contact["GroupIDs"] = request["GroupIDs"];
            lock (m_contacts)
            {
                List<JObject> held = Contacts(account);
                string entyID = (string)contact["_EntyID"];
                int index = held.FindIndex(c => string.IsNullOrEmpty(entyID)
                    ? string.IsNullOrEmpty((string)c["_EntyID"]) && (string)c["_Name"] == (string)contact["_Name"] && (string)c["_CellPhone"] == (string)contact["_CellPhone"]
                    : (string)c["_EntyID"] == entyID);
                if (index >= 0)
                {
                    held[index] = contact;
                    return Update;
                }
                held.Add(contact);
                return Create;
            }
        }

        List<JObject> Contacts(JObject account)
        {
            string userID = (string)account["UserID"];
            lock (m_contacts)
            {
                if (!m_contacts.ContainsKey(userID))
                    m_contacts[userID] = new List<JObject>();
                return m_contacts[userID];
            }
        }
    }
}
