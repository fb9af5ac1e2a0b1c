/*
 * Holds one address-book entry: a name, the BaseOperator used to send to it, and a telephone
 * string shown straight after the operator code.
 */
using System;
using FreeSMS.Operators;

namespace FreeSMS.Contacts
{
    public class Contact : IComparable
    {
        private string m_name = string.Empty;
        private BaseOperator m_operator;
        private string m_telephone = string.Empty;
       
        /// <summary>
        /// Leaves the operator null, so ToString throws until Operator is set.
        /// </summary>
        public Contact()
        {
            m_name = string.Empty;
            m_telephone = string.Empty;
        }
        public Contact(string name, BaseOperator _operator, string telephone)
        {
            m_name = name;
            m_operator = _operator;
            m_telephone = telephone;
        }
        /// <summary>
        /// Orders contacts by Name with culture-aware string.Compare. The argument must be a
        /// Contact: "as" yields null for anything else, and reading its Name then throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Contact contact = obj as Contact;
            return string.Compare(Name, contact.Name);
        }
        /// <summary>
        /// The operator code is joined to Telephone with no space, so code "+38068" and telephone
        /// "1234567" print as "+380681234567" after the name and operator name.
        /// </summary>
        public override string ToString()
        {
            string info = Name + " ..... " + Operator.Name + " " + Operator.Code + Telephone;
            return info;
        }
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        public BaseOperator Operator
        {
            get
            {
                return m_operator;
            }
            set
            {
                m_operator = value;
            }
        }
        public string Telephone
        {
            get
            {
                return m_telephone;
            }
            set
            {
                m_telephone = value;
            }
        }
    }
}
