using System;
using System.Collections.Generic;
using System.IO;
using FreeSMS.Contacts;
using FreeSMS.Operators;

namespace FreeSMS
{
    /// <summary>
    /// What the whole program shares: its settings, its phone book and one instance of each
    /// operator. The picture and the send must run on the same operator instance, since it holds
    /// the cookie session. Both files are read from the program's folder at start.
    /// </summary>
    public static class Core
    {
        private static List<BaseOperator> m_operators;
        private static Config m_config;
        private static ContactList m_contacts;

        static Core()
        {
            m_operators = new List<BaseOperator>(new BaseOperator[] {
                new Beeline068Operator(), new Kyivstar098Operator(), new Djuice096Operator(),
                new UMC095Operator(), new Jeans095Operator(), new Utel091Operator() });
            m_config = Config.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.xml"));
            m_contacts = ContactList.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Contacts.xml"), m_operators);
        }
        public static Config Config
        {
            get
            {
                return m_config;
            }
        }
        public static ContactList Contacts
        {
            get
            {
                return m_contacts;
            }
        }
        public static List<BaseOperator> Operators
        {
            get
            {
                return m_operators;
            }
        }
    }
}
