// Starts the stand-in for the contacts web service: ContactsService.exe PORT [ACCOUNTS.JSON]
using System;
using System.IO;
using System.Threading;

namespace ContactsService
{
    class Program
    {
        static void Main(string[] args)
        {
            string accounts = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json");
            new ContactsServer(int.Parse(args[0]), accounts).Start();
            Console.WriteLine("Contacts service stand-in on http://127.0.0.1:{0}/", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
