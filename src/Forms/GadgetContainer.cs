/*
 * A WinForms panel that fills its operator list and phone book from Core on load and then reacts
 * to the user. Choosing an operator refreshes the logo, site, prefix, alphabet choice and message
 * limit, and fetches a new check picture from that operator. Sending checks the number and
 * message, passes the full number, text, typed code and alphabet to the same operator, shows its
 * answer and fetches a fresh picture. Picking a contact selects its operator and number, and
 * adding one inserts it into Core's sorted list and into the list box at the same index.
 */
using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FreeSMS.Contacts;
using FreeSMS.Operators;

namespace FreeSMS.Forms
{
    /// <summary>
    /// The program's main panel: the operator, the number, the message, the picture with its code,
    /// the send and the phone book.
    /// </summary>
    public class GadgetContainer : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private ComboBox comboBoxOperator;
        private PictureBox pictureBoxLogo;
        private Label labelSite;
        private Label labelTelephone;
        private Label labelCode;
        private TextBox textBoxTelephone;
        private RadioButton radioButtonLatin;
        private RadioButton radioButtonCyrillic;
        private Label labelCharsLeft;
        private TextBox textBoxMessage;
        private PictureBox pictureBoxCode;
        private Label labelCheckCode;
        private TextBox textBoxCode;
        private Button buttonSend;
        private Label labelResult;
        private ListBox listBoxContacts;
        private TextBox textBoxName;
        private Button buttonAddContact;

        public GadgetContainer()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private BaseOperator SelectedOperator
        {
            get
            {
                return (BaseOperator)comboBoxOperator.SelectedItem;
            }
        }
        private SMSEncoding SelectedEncoding
        {
            get
            {
                // Latin is chosen whenever Cyrillic is not checked, which includes the case where
                // the Cyrillic button is disabled.
                return radioButtonCyrillic.Checked ? SMSEncoding.Cyrillic : SMSEncoding.Latin;
            }
        }
        private void GadgetContainer_Load(object sender, EventArgs e)
        {
            comboBoxOperator.Items.AddRange(Core.Operators.ToArray());
            listBoxContacts.Items.AddRange(Core.Contacts.ToArray());
            // Setting the index after filling the box raises SelectedIndexChanged, which loads the
            // first operator's details and its first picture.
            comboBoxOperator.SelectedIndex = 0;
        }
        private void comboBoxOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            pictureBoxLogo.Image = SelectedOperator.Logo;
            labelSite.Text = SelectedOperator.LinkToSite;
            labelCode.Text = SelectedOperator.Code;
            radioButtonCyrillic.Enabled = SelectedOperator.IsCyrilicSupported;
            // Forcing Latin raises radioButtonLatin's CheckedChanged, which reruns
            // message_Changed; the explicit call below covers the case where Latin was already
            // checked and no event fires.
            if (!SelectedOperator.IsCyrilicSupported)
                radioButtonLatin.Checked = true;
            message_Changed(sender, e);
            LoadCodeBitmap();
        }
        /// <summary>
        /// Holds the message to the chosen operator's limit for the chosen alphabet.
        /// </summary>
        private void message_Changed(object sender, EventArgs e)
        {
            // For example, with a limit of 70 and a 75-character message pasted in, MaxLength
            // becomes 70 and the text is cut to 70 characters. Assigning the cut text raises
            // TextChanged and reruns this method once, and that run finds the text within the
            // limit and shows 0 left.
            int maxChars = (SelectedEncoding == SMSEncoding.Latin) ? SelectedOperator.MaxCharsLat : SelectedOperator.MaxCharsCyr;
            textBoxMessage.MaxLength = maxChars;
            if (textBoxMessage.Text.Length > maxChars)
                textBoxMessage.Text = textBoxMessage.Text.Substring(0, maxChars);
            labelCharsLeft.Text = "Залишилось: " + (maxChars - textBoxMessage.Text.Length);
        }
        private void LoadCodeBitmap()
        {
            // The typed code is cleared on every fetch because it belongs to the previous picture.
            // A null picture is reported as a connection error.
            Bitmap bitmap = SelectedOperator.GetCodeBitmap();
            pictureBoxCode.Image = bitmap;
            textBoxCode.Text = string.Empty;
            if (bitmap == null)
                labelResult.Text = BaseOperator.MESSAGE_CONNECTION_ERROR;
        }
        /// <summary>
        /// Clicking the picture fetches a new one from the same operator and clears the typed code.
        /// </summary>
        private void pictureBoxCode_Click(object sender, EventArgs e)
        {
            LoadCodeBitmap();
        }
        private void buttonSend_Click(object sender, EventArgs e)
        {
            // Only the seven local digits are typed, because the operator's Code supplies the
            // prefix. For example, "+38095" and "7654321" give "+380957654321".
            if (!Regex.IsMatch(textBoxTelephone.Text, "^[0-9]{7}$"))
            {
                labelResult.Text = "Номер повинен мати 7 цифр!";
                return;
            }
            if (textBoxMessage.Text.Length == 0)
            {
                labelResult.Text = "Введіть повідомлення!";
                return;
            }
            try
            {
                labelResult.Text = SelectedOperator.SendSMS(SelectedOperator.Code + textBoxTelephone.Text, textBoxMessage.Text, textBoxCode.Text, SelectedEncoding);
            }
            catch (WebException)
            {
                // Only WebException becomes the connection message; any other exception from
                // SendSMS propagates.
                labelResult.Text = BaseOperator.MESSAGE_CONNECTION_ERROR;
            }
            // Every attempt that reaches the operator ends with a new picture, so the next send
            // needs a fresh code. The early returns above keep the current picture.
            LoadCodeBitmap();
        }
        private void listBoxContacts_SelectedIndexChanged(object sender, EventArgs e)
        {
            Contact contact = (Contact)listBoxContacts.SelectedItem;
            // SelectedItem is null when the selection is cleared.
            if (contact == null)
                return;
            // This selects the right entry because ContactList.Load resolves each operator to the
            // very instances Core holds. The resulting SelectedIndexChanged also fetches a new
            // picture.
            comboBoxOperator.SelectedItem = contact.Operator;
            textBoxTelephone.Text = contact.Telephone;
        }
        private void buttonAddContact_Click(object sender, EventArgs e)
        {
            Contact contact = new Contact(textBoxName.Text, SelectedOperator, textBoxTelephone.Text);
            Core.Contacts.AddSorted(contact);
            // The index is read from Core.Contacts after AddSorted, which keeps the list box in
            // the same name order as the sorted list.
            listBoxContacts.Items.Insert(Core.Contacts.IndexOf(contact), contact);
        }
        private void InitializeComponent()
        {
            this.comboBoxOperator = new System.Windows.Forms.ComboBox();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.labelSite = new System.Windows.Forms.Label();
            this.labelTelephone = new System.Windows.Forms.Label();
            this.labelCode = new System.Windows.Forms.Label();
            this.textBoxTelephone = new System.Windows.Forms.TextBox();
            this.radioButtonLatin = new System.Windows.Forms.RadioButton();
            this.radioButtonCyrillic = new System.Windows.Forms.RadioButton();
            this.labelCharsLeft = new System.Windows.Forms.Label();
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.pictureBoxCode = new System.Windows.Forms.PictureBox();
            this.labelCheckCode = new System.Windows.Forms.Label();
            this.textBoxCode = new System.Windows.Forms.TextBox();
            this.buttonSend = new System.Windows.Forms.Button();
            this.labelResult = new System.Windows.Forms.Label();
            this.listBoxContacts = new System.Windows.Forms.ListBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonAddContact = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCode)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Location = new System.Drawing.Point(3, 3);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(80, 40);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxLogo.TabIndex = 0;
            this.pictureBoxLogo.TabStop = false;
            // 
            // comboBoxOperator
            // 
            this.comboBoxOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOperator.Location = new System.Drawing.Point(89, 3);
            this.comboBoxOperator.Name = "comboBoxOperator";
            this.comboBoxOperator.Size = new System.Drawing.Size(185, 21);
            this.comboBoxOperator.TabIndex = 1;
            this.comboBoxOperator.SelectedIndexChanged += new System.EventHandler(this.comboBoxOperator_SelectedIndexChanged);
            // 
            // labelSite
            // 
            this.labelSite.Location = new System.Drawing.Point(89, 28);
            this.labelSite.Name = "labelSite";
            this.labelSite.Size = new System.Drawing.Size(185, 15);
            this.labelSite.TabIndex = 2;
            // 
            // labelTelephone
            // 
            this.labelTelephone.Location = new System.Drawing.Point(3, 52);
            this.labelTelephone.Name = "labelTelephone";
            this.labelTelephone.Size = new System.Drawing.Size(50, 15);
            this.labelTelephone.TabIndex = 3;
            this.labelTelephone.Text = "Номер:";
            // 
            // labelCode
            // 
            this.labelCode.Location = new System.Drawing.Point(55, 52);
            this.labelCode.Name = "labelCode";
            this.labelCode.Size = new System.Drawing.Size(50, 15);
            this.labelCode.TabIndex = 4;
            // 
            // textBoxTelephone
            // 
            this.textBoxTelephone.Location = new System.Drawing.Point(107, 49);
            this.textBoxTelephone.MaxLength = 7;
            this.textBoxTelephone.Name = "textBoxTelephone";
            this.textBoxTelephone.Size = new System.Drawing.Size(80, 20);
            this.textBoxTelephone.TabIndex = 5;
            // 
            // radioButtonLatin
            // 
            this.radioButtonLatin.Checked = true;
            this.radioButtonLatin.Location = new System.Drawing.Point(3, 74);
            this.radioButtonLatin.Name = "radioButtonLatin";
            this.radioButtonLatin.Size = new System.Drawing.Size(80, 20);
            this.radioButtonLatin.TabIndex = 6;
            this.radioButtonLatin.Text = "Латиниця";
            this.radioButtonLatin.CheckedChanged += new System.EventHandler(this.message_Changed);
            // 
            // radioButtonCyrillic
            // 
            this.radioButtonCyrillic.Location = new System.Drawing.Point(89, 74);
            this.radioButtonCyrillic.Name = "radioButtonCyrillic";
            this.radioButtonCyrillic.Size = new System.Drawing.Size(80, 20);
            this.radioButtonCyrillic.TabIndex = 7;
            this.radioButtonCyrillic.Text = "Кирилиця";
            // 
            // labelCharsLeft
            // 
            this.labelCharsLeft.Location = new System.Drawing.Point(175, 77);
            this.labelCharsLeft.Name = "labelCharsLeft";
            this.labelCharsLeft.Size = new System.Drawing.Size(99, 15);
            this.labelCharsLeft.TabIndex = 8;
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Location = new System.Drawing.Point(3, 97);
            this.textBoxMessage.Multiline = true;
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.Size = new System.Drawing.Size(271, 70);
            this.textBoxMessage.TabIndex = 9;
            this.textBoxMessage.TextChanged += new System.EventHandler(this.message_Changed);
            // 
            // pictureBoxCode
            // 
            this.pictureBoxCode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxCode.Location = new System.Drawing.Point(3, 172);
            this.pictureBoxCode.Name = "pictureBoxCode";
            this.pictureBoxCode.Size = new System.Drawing.Size(100, 40);
            this.pictureBoxCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxCode.TabIndex = 10;
            this.pictureBoxCode.TabStop = false;
            this.pictureBoxCode.Click += new System.EventHandler(this.pictureBoxCode_Click);
            // 
            // labelCheckCode
            // 
            this.labelCheckCode.Location = new System.Drawing.Point(107, 172);
            this.labelCheckCode.Name = "labelCheckCode";
            this.labelCheckCode.Size = new System.Drawing.Size(80, 15);
            this.labelCheckCode.TabIndex = 11;
            this.labelCheckCode.Text = "Код:";
            // 
            // textBoxCode
            // 
            this.textBoxCode.Location = new System.Drawing.Point(107, 190);
            this.textBoxCode.Name = "textBoxCode";
            this.textBoxCode.Size = new System.Drawing.Size(80, 20);
            this.textBoxCode.TabIndex = 12;
            // 
            // buttonSend
            // 
            this.buttonSend.Location = new System.Drawing.Point(193, 188);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(81, 23);
            this.buttonSend.TabIndex = 13;
            this.buttonSend.Text = "Відіслати";
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // labelResult
            // 
            this.labelResult.Location = new System.Drawing.Point(3, 216);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new System.Drawing.Size(271, 15);
            this.labelResult.TabIndex = 14;
            // 
            // listBoxContacts
            // 
            this.listBoxContacts.Location = new System.Drawing.Point(3, 234);
            this.listBoxContacts.Name = "listBoxContacts";
            this.listBoxContacts.Size = new System.Drawing.Size(271, 95);
            this.listBoxContacts.TabIndex = 15;
            this.listBoxContacts.SelectedIndexChanged += new System.EventHandler(this.listBoxContacts_SelectedIndexChanged);
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(3, 336);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(184, 20);
            this.textBoxName.TabIndex = 16;
            // 
            // buttonAddContact
            // 
            this.buttonAddContact.Location = new System.Drawing.Point(193, 334);
            this.buttonAddContact.Name = "buttonAddContact";
            this.buttonAddContact.Size = new System.Drawing.Size(81, 23);
            this.buttonAddContact.TabIndex = 17;
            this.buttonAddContact.Text = "Додати";
            this.buttonAddContact.Click += new System.EventHandler(this.buttonAddContact_Click);
            // 
            // GadgetContainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.comboBoxOperator);
            this.Controls.Add(this.labelSite);
            this.Controls.Add(this.labelTelephone);
            this.Controls.Add(this.labelCode);
            this.Controls.Add(this.textBoxTelephone);
            this.Controls.Add(this.radioButtonLatin);
            this.Controls.Add(this.radioButtonCyrillic);
            this.Controls.Add(this.labelCharsLeft);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.pictureBoxCode);
            this.Controls.Add(this.labelCheckCode);
            this.Controls.Add(this.textBoxCode);
            this.Controls.Add(this.buttonSend);
            this.Controls.Add(this.labelResult);
            this.Controls.Add(this.listBoxContacts);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.buttonAddContact);
            this.Name = "GadgetContainer";
            this.Size = new System.Drawing.Size(277, 362);
            this.Load += new System.EventHandler(this.GadgetContainer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCode)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
