/*
 * Drives the main form through its named controls, with the proxy aimed at a port where nothing
 * listens, so any network fetch fails. The constructor builds and shows a fresh form for each
 * test, and Dispose releases it. Core.Contacts and Core.Config are shared across tests, so each
 * test either restores what it changes or depends on the constructor having set it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FreeSMS.Contacts;
using FreeSMS.Forms;
using FreeSMS.Operators;
using Xunit;

namespace FreeSMS.Tests
{
    public class GadgetContainerTests : IDisposable
    {
        private FormMain m_form;

        public GadgetContainerTests()
        {
            // FreePort releases the port it found, so nothing listens there. This must happen
            // before the form is built, because opening the form already tries to load the code
            // picture.
            TestProxy.PointAt(TestProxy.FreePort());
            m_form = new FormMain();
            m_form.Show();
        }
        public void Dispose()
        {
            m_form.Dispose();
        }
        private T Find<T>(string name) where T : Control
        {
            // Searches nested controls too, and throws if no control has the name or the cast
            // fails.
            return (T)m_form.Controls.Find(name, true)[0];
        }
        [Fact]
        public void FormOpensWithItsIconAndClosingWritesBothFiles()
        {
            string contactsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Contacts.xml");
            string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.xml");
            // Deleting both files first means the later checks prove that Close wrote them.
            File.Delete(contactsFile);
            File.Delete(configFile);
            Assert.IsType<Icon>(new ComponentResourceManager(typeof(FormMain)).GetObject("$this.Icon"));
            Assert.Equal(16, m_form.Icon.Width);
            // With the proxy at a closed port the picture can't be had.
            Assert.Null(Find<PictureBox>("pictureBoxCode").Image);
            Assert.Equal(BaseOperator.MESSAGE_CONNECTION_ERROR, Find<Label>("labelResult").Text);

            m_form.Close();

            Assert.True(File.Exists(contactsFile));
            // The saved port is the one PointAt set, so Close writes the in-memory connection
            // settings.
            Assert.Equal(Core.Config.Connection.ProxyServerPort, Config.Load(configFile).Connection.ProxyServerPort);
        }
        [Fact]
        public void AddedContactTakesItsSortedPlaceAndChoosingItSetsOperatorAndTelephone()
        {
            ComboBox comboBoxOperator = Find<ComboBox>("comboBoxOperator");
            ListBox listBoxContacts = Find<ListBox>("listBoxContacts");
            BaseOperator jeans = Core.Operators.Find(o => o is Jeans095Operator);
            comboBoxOperator.SelectedItem = jeans;
            Find<TextBox>("textBoxTelephone").Text = "7654321";
            Find<TextBox>("textBoxName").Text = "Ярина";
            Find<Button>("buttonAddContact").PerformClick();
            Find<TextBox>("textBoxName").Text = "Ярема";
            Find<Button>("buttonAddContact").PerformClick();

            Contact added = Core.Contacts.Find(c => c.Name == "Ярина");
            // Both contacts have the same operator and telephone, and the test expects Ярема
            // directly before Ярина.
            Assert.Equal(Core.Contacts.FindIndex(c => c.Name == "Ярема") + 1, Core.Contacts.IndexOf(added));
            List<Contact> sorted = new List<Contact>(Core.Contacts);
            sorted.Sort();
            Assert.Equal(sorted, Core.Contacts);
            Assert.Equal(Core.Contacts, listBoxContacts.Items.Cast<Contact>());

            // Clearing both fields first lets the next asserts show that choosing the contact
            // refilled them.
            comboBoxOperator.SelectedIndex = 0;
            Find<TextBox>("textBoxTelephone").Text = string.Empty;
            listBoxContacts.SelectedItem = added;

            Assert.Same(jeans, comboBoxOperator.SelectedItem);
            Assert.Equal("7654321", Find<TextBox>("textBoxTelephone").Text);
            // Core.Contacts outlives the form, so the two contacts added here are removed before
            // later tests see them.
            Core.Contacts.RemoveAll(c => c.Name.StartsWith("Яр"));
        }
        [Fact]
        public void IncompleteNumberIsRefusedWithoutARequest()
        {
            Find<TextBox>("textBoxTelephone").Text = "12345";
            Find<TextBox>("textBoxMessage").Text = "Привіт";
            Find<Button>("buttonSend").PerformClick();

            Assert.Equal("Номер повинен мати 7 цифр!", Find<Label>("labelResult").Text);
        }
    }
}
