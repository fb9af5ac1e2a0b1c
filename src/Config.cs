/*
 * Loads the program's settings from an XML file with XmlSerializer and writes them back to the
 * same file, with the proxy settings carried inside as the Connection property. Only Load sets the
 * file name that SaveConfig writes to, so a Config is meant to come from Load before it is saved.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace FreeSMS
{
    /// <summary>
    /// The program's settings, kept as XML. A missing file gives the defaults, with the proxy off.
    /// </summary>
    public class Config
    {
        private string m_fileName;
        private ConnectionSettings m_connection = new ConnectionSettings();

        public static Config Load(string fileName)
        {
            // When the file is missing, this fresh object is kept, so the defaults come from the
            // field initializers: an empty ConnectionSettings with the proxy off.
            Config config = new Config();
            if (File.Exists(fileName))
            {
                using (Stream stream = File.OpenRead(fileName))
                    config = (Config)new XmlSerializer(typeof(Config)).Deserialize(stream);
            }
            // This is set after deserializing because XmlSerializer skips private fields, so the
            // loaded object would otherwise have no file name.
            config.m_fileName = fileName;
            return config;
        }
        /// <summary>
        /// Writes the settings back to the file they were loaded from.
        /// </summary>
        public void SaveConfig()
        {
            // File.Create truncates any existing file, so the whole settings tree is rewritten on
            // each save.
            using (Stream stream = File.Create(m_fileName))
                new XmlSerializer(typeof(Config)).Serialize(stream, this);
        }
        /// <summary>
        /// XmlSerializer needs both the public getter and the setter to write this property as a
        /// child element and to read it back.
        /// </summary>
        public ConnectionSettings Connection
        {
            get
            {
                return m_connection;
            }
            set
            {
                m_connection = value;
            }
        }
    }

    /// <summary>
    /// How the operators' sites are reached: directly, or through a proxy.
    /// </summary>
    public class ConnectionSettings
    {
        private bool m_isProxyEnable;
        /// <summary>
        /// Strings start empty rather than null, so code that reads a default settings object gets
        /// empty text.
        /// </summary>
        private string m_proxyServerAddress = string.Empty;
        private int m_proxyServerPort;
        private bool m_useProxyCredentials;
        private string m_proxyUserName = string.Empty;
        private string m_proxyUserPassword = string.Empty;

        public bool IsProxyEnable
        {
            get
            {
                return m_isProxyEnable;
            }
            set
            {
                m_isProxyEnable = value;
            }
        }
        public string ProxyServerAddress
        {
            get
            {
                return m_proxyServerAddress;
            }
            set
            {
                m_proxyServerAddress = value;
            }
        }
        public int ProxyServerPort
        {
            get
            {
                return m_proxyServerPort;
            }
            set
            {
                m_proxyServerPort = value;
            }
        }
        public bool UseProxyCredentials
        {
            get
            {
                return m_useProxyCredentials;
            }
            set
            {
                m_useProxyCredentials = value;
            }
        }
        public string ProxyUserName
        {
            get
            {
                return m_proxyUserName;
            }
            set
            {
                m_proxyUserName = value;
            }
        }
        public string ProxyUserPassword
        {
            get
            {
                return m_proxyUserPassword;
            }
            set
            {
                m_proxyUserPassword = value;
            }
        }
    }
}
