/*
 * Reads the contacts in Outlook's default contacts folder and turns them into DetailContact
 * records, then tags those records with the names of the distribution lists that contain them.
 * GetOutlookContacts is the entry point. It gets an Outlook instance from GetApplicationObject,
 * opens the MAPI contacts folder and hands the items to GetContacts. GetContacts fills the
 * inherited ContactsList through AddContact and adds to the group dictionary, and this instance
 * keeps both between calls.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Exception = System.Exception;

namespace ContactsImport.cls
{	
	//Outlook不用登入
	public class ExportOutlook : ExportBase
	{
		/// <summary>
		/// Keyed by group name and seeded with one fixed entry. A distribution list's name is added
		/// only once, and only when at least one of its members matches a read contact.
		/// </summary>
		public Dictionary<string,Boolean> group;
		public ExportOutlook(string userid)
		{
			// The user id is kept only in the form Encryption.MD5Encrypt returns, not as given.
			_UserID = Encryption.MD5Encrypt(userid);
			_ExportType = DetailContact.ContactSourceType.Outlook;
			group = new Dictionary <string,Boolean>(){{"無群組",true}};
		}

		//取得outlook物件
		private Microsoft.Office.Interop.Outlook.Application GetApplicationObject()
		{
			Microsoft.Office.Interop.Outlook.Application _application = null;

			// Attaches to a running OUTLOOK process if there is one. Otherwise it starts Outlook
			// and logs on to MAPI with an empty profile and password.
			if (Process.GetProcessesByName("OUTLOOK").Count() > 0)
			{
				_application = System.Runtime.InteropServices.Marshal.GetActiveObject("Outlook.Application") as Microsoft.Office.Interop.Outlook.Application;
			}
			else
			{
				_application = new Microsoft.Office.Interop.Outlook.Application();
				Microsoft.Office.Interop.Outlook.NameSpace ns = _application.GetNamespace("MAPI");
				ns.Logon("", "", Missing.Value, Missing.Value);
			}

			return _application;
		}

		//取得連絡人清單
		public List<DetailContact> GetOutlookContacts()
		{
			// Any failure is logged and kept in ErrorMessage, and the contacts read so far are returned.
			var lfe=new function.LogFilesEvent("Outlook");
			try
			{
				Microsoft.Office.Interop.Outlook.Application _application = GetApplicationObject();
				Microsoft.Office.Interop.Outlook.NameSpace _session = _application.GetNamespace("MAPI");

				Microsoft.Office.Interop.Outlook.MAPIFolder _Folder = _session.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);
				Microsoft.Office.Interop.Outlook.Items _Items = _Folder.Items;

				var contactList = GetContacts(_Items);

				// Logs how many contacts the returned list holds.
				lfe.AddLogFile("取出連絡人" + contactList.Count().ToString());

				return contactList;
			}
			catch (Exception ex)
			{
				lfe.AddLogFile(ex.ToString());
				// Only the message is exposed to callers; the full exception text goes to the log.
				ErrorMessage = ex.Message;
				return ContactsList;
			}
		}

		
		//取的連絡人清單
		private List<DetailContact> GetContacts(Microsoft.Office.Interop.Outlook.Items _Items)
		{
			// Contacts come first, then distribution lists, each in the folder's item order, so a
			// list finds its members whatever their place in the folder.
			foreach (var _Item in _Items.Cast<object>().OrderBy(x => x is DistListItem))
			{
				if (_Item is ContactItem)
				{
					ContactItem item = _Item as ContactItem;

					DetailContact dcLocal = new DetailContact{ _EntyID = item.EntryID, };

					// Outlook keeps an unset date as a far-future value, so a year of 2100 or
					// later leaves _Birthday unset.
					if (item.Birthday.Year < 2100)
						dcLocal._Birthday = item.Birthday.ToString("yyyy-MM-dd");

					// Only CRLF pairs are removed, so "1 Main St\r\nTaipei" becomes "1 Main
					// StTaipei".
					if (!String.IsNullOrEmpty(item.BusinessAddress))
						dcLocal._CompanyAddr = item.BusinessAddress.Replace("\r\n", "");

					dcLocal._CompanyPhone = item.BusinessTelephoneNumber;

					if (!String.IsNullOrEmpty(item.HomeAddress))
						dcLocal._HomeAddr =item.HomeAddress.Replace("\r\n", "");

					dcLocal._HomePhone = item.HomeTelephoneNumber;
					dcLocal._Mail = item.Email1Address;
					dcLocal._Name = item.FullName;
					dcLocal._CellPhone = item.MobileTelephoneNumber;
					dcLocal._WebSite = item.BusinessHomePage;
					dcLocal._CompanyName = item.CompanyName;
					dcLocal._Department = item.Department;
					dcLocal._Titles = item.JobTitle;
					dcLocal._LastModifyTime = item.LastModificationTime;
					dcLocal._NickName = item.NickName;
					
					AddContact(dcLocal);
				}
				else if (_Item is DistListItem)
				{
					var item = _Item as DistListItem;

					// Distribution list members are numbered from 1, so the loop runs 1 to
					// MemberCount inclusive.
					for (int i = 1; i <= item.MemberCount; i++)
					{
						var  _entry="";
						var recipient = item.GetMember(i);
						if (recipient != null)
						{
							// A member whose EntryID is shorter than 42 characters throws here,
							// and the read stops at the catch above.
							_entry = recipient.EntryID.Substring(42);
							// Takes the first contact whose EntryID appears inside the rest of the
							// member's EntryID, not an exact match.
							var contactLocal =ContactsList.Where(x => _entry.Contains(x._EntyID)).FirstOrDefault();

							if (contactLocal != null)
							{
								if (string.IsNullOrEmpty(contactLocal._Group))
								{
									// Groups are quoted with a leading slash and joined by
									// semicolons; a contact in Friends then Work ends up with
									// '/Friends';'/Work'.
									contactLocal._Group ="'/"+item.DLName+"'";
								}
								else
								{
									contactLocal._Group +=";'/" + item.DLName+"'";
								}
								if (!group.Keys.Contains(item.DLName))
								{
									group.Add(item.DLName,true);
								}

							}
						} 
					}
					

				}
			}
			// Returns the inherited ContactsList, the same list the catch path returns.
			return ContactsList;
		}
	}
}
