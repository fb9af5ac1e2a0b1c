/*
 * Checks that the phone book and the settings survive a save and a reload, and that the operators'
 * proxy follows Core's live connection settings. The constructor runs before every test. The
 * file-based tests start from deleted files, so Load takes its missing-file path.
 */
using System;
using System.IO;
using System.Net;
using FreeSMS.Contacts;
using FreeSMS.Operators;
using Xunit;

namespace FreeSMS.Tests
{
    public class CoreTests
    {
        public CoreTests()
        {
            TestProxy.PointAt(TestProxy.FreePort());
        }
        private static string TestFile(string name)
        {
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            // File.Delete does nothing when the file is absent, so this also works on the first
            // run.
            File.Delete(fileName);
            return fileName;
        }
        [Fact]
        public void PhoneBookIsWrittenAndReadBackSortedWithItsOperators()
        {
            string fileName = TestFile("ContactsTest.xml");
            ContactList contacts = ContactList.Load(fileName, Core.Operators);
            // The contacts are added out of name order to show that AddSorted places each one by
            // name.
            contacts.AddSorted(new Contact("Оксана", Core.Operators.Find(o => o is Jeans095Operator), "7654321"));
            contacts.AddSorted(new Contact("Андрій", Core.Operators.Find(o => o is UMC095Operator), "1234567"));
            contacts.AddSorted(new Contact("Богдан", Core.Operators.Find(o => o is Utel091Operator), "1111111"));
            contacts.SaveToXml();

            ContactList loaded = ContactList.Load(fileName, Core.Operators);

            Assert.Equal(new[] { "Андрій", "Богдан", "Оксана" }, loaded.ConvertAll(c => c.Name));
            // Assert.Same checks that reading back restores the very operator instances in
            // Core.Operators, matched by class name rather than by Code.
            Assert.Same(Core.Operators.Find(o => o is UMC095Operator), loaded[0].Operator);
            Assert.Same(Core.Operators.Find(o => o is Jeans095Operator), loaded[2].Operator);
            // The expected text joins the name, the operator and the full number built from the
            // Jeans prefix and the seven digits.
            Assert.Equal("Оксана ..... JEANS +380957654321", loaded[2].ToString());
        }
        [Fact]
        public void ConfigStartsWithProxyOffAndIsWrittenAndReadBack()
        {
            string fileName = TestFile("ConfigTest.xml");
            // The file was just deleted, so this checks the missing-file defaults.
            Config config = Config.Load(fileName);
            Assert.False(config.Connection.IsProxyEnable);
            config.Connection.IsProxyEnable = true;
            config.Connection.ProxyServerAddress = "127.0.0.1";
            config.Connection.ProxyServerPort = 3128;
            config.Connection.UseProxyCredentials = true;
            config.Connection.ProxyUserName = "user";
            config.Connection.ProxyUserPassword = "secret";
            config.SaveConfig();

            ConnectionSettings loaded = Config.Load(fileName).Connection;

            Assert.True(loaded.IsProxyEnable);
            Assert.Equal("127.0.0.1", loaded.ProxyServerAddress);
            Assert.Equal(3128, loaded.ProxyServerPort);
            Assert.True(loaded.UseProxyCredentials);
            Assert.Equal("user", loaded.ProxyUserName);
            Assert.Equal("secret", loaded.ProxyUserPassword);
        }
        [Fact]
        public void WebProxyFollowsTheConnectionSettings()
        {
            // Expects the proxy as the constructor's setup left it, pointing at the loopback
            // address on the configured port and without credentials.
            Assert.Equal(new Uri("http://127.0.0.1:" + Core.Config.Connection.ProxyServerPort), BaseOperator.GetWebProxy().Address);
            Assert.Null(BaseOperator.GetWebProxy().Credentials);

            // These lines change Core's shared config, and each GetWebProxy call reflects the
            // change at once, which shows that the proxy is rebuilt from the settings on every
            // call.
            Core.Config.Connection.UseProxyCredentials = true;
            Core.Config.Connection.ProxyUserName = "user";
            Core.Config.Connection.ProxyUserPassword = "secret";
            NetworkCredential credential = (NetworkCredential)BaseOperator.GetWebProxy().Credentials;
            Assert.Equal("user", credential.UserName);
            Assert.Equal("secret", credential.Password);

            Core.Config.Connection.IsProxyEnable = false;
            Assert.Null(BaseOperator.GetWebProxy());
            Assert.False(BaseOperator.NeedUseProxy());
        }
    }
}
