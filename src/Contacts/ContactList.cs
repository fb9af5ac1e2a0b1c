using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FreeSMS.Operators;

namespace FreeSMS.Contacts
{
    /// <summary>
    /// The phone book, kept sorted by name through Contact.CompareTo and stored as XML. Each entry
    /// keeps its operator by class name, since two operators share Code "+38095".
    /// </summary>
    public class ContactList : List<Contact>
    {
        private string m_fileName;

        /// <summary>
        /// Reads the phone book from fileName, restoring each operator as the matching instance of
        /// operators. A missing file gives an empty phone book.
        /// </summary>
        public static ContactList Load(string fileName, List<BaseOperator> operators)
        {
            ContactList contacts = new ContactList();
            contacts.m_fileName = fileName;
            if (!File.Exists(fileName))
                return contacts;

            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Contact"))
            {
                BaseOperator _operator = operators.Find(delegate(BaseOperator o) { return o.GetType().Name == element.GetAttribute("Operator"); });
                contacts.AddSorted(new Contact(element.GetAttribute("Name"), _operator, element.GetAttribute("Telephone")));
            }
            return contacts;
        }
        /// <summary>
        /// Inserts the contact in its place by name.
        /// </summary>
        public void AddSorted(Contact contact)
        {
            int index = BinarySearch(contact);
            Insert(index < 0 ? ~index : index, contact);
        }
        public void SaveToXml()
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateElement("Contacts"));
            foreach (Contact contact in this)
            {
                XmlElement element = document.CreateElement("Contact");
                element.SetAttribute("Name", contact.Name);
                element.SetAttribute("Operator", contact.Operator.GetType().Name);
                element.SetAttribute("Telephone", contact.Telephone);
                document.DocumentElement.AppendChild(element);
            }
            document.Save(m_fileName);
        }
    }
}
