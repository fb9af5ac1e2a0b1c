/*
 * Sends a text message through one operator's web form in three HTTP steps that share one cookie
 * container: fetch the main page, fetch the code picture, then post the form with the typed code.
 * GetCodeBitmap runs the first two steps so the user can read the code. SendSMS drops the leading
 * plus, picks a language token and hands off to SendSMSToBeeline. That method splits the number,
 * posts a Windows-1251 form and maps the reply page to one of BaseOperator's message strings.
 * BaseKyivstarOperator and BaseDjuiceOperator inherit all of this and change only the name, site
 * and logo.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;

namespace FreeSMS.Operators
{
	public abstract class BaseBeelineOperator : BaseOperator
	{
        /// <summary>
        /// One container per instance carries cookies set by the main page into the picture request
        /// and the send, so all three steps must go through the same operator object.
        /// </summary>
        CookieContainer cookieContainer = new CookieContainer();

        string DEF_ADDRESS = "http://77.247.216.53";
        string DEF_CONTENT_TYPE = "application/x-www-form-urlencoded";
        /// <summary>
        /// Code page 1251 is used to read reply pages, to URL-encode the message and to encode the
        /// request body.
        /// </summary>
        Encoding DEF_ENCODING = System.Text.Encoding.GetEncoding(1251);
        string DEF_METHOD = "post";


        /// <summary>
        /// Runs after BaseOperator's constructor; constructors of derived bases run afterwards and
        /// replace the logo set here.
        /// </summary>
        public BaseBeelineOperator()
        {
            SetLogo("FreeSMS.Resources.logos.beeline_logo.gif");
        }
        /// <summary>
        /// Returns null only when the main page fetch fails; an error while loading the picture is
        /// thrown to the caller.
        /// </summary>
        public override Bitmap GetCodeBitmap()
        {
            string html = GetMainPageHtml();
            if (html == null)
                return null;
            string codeBitmapLink = GetCodeBitmapLink(html);
            return LoadCodeBitmap(codeBitmapLink);
        }
        /// <summary>
        /// Copies the characters after the marker up to the next double quote: page text
        /// count.php?text=ab12" gives ab12. A quote must follow the marker before the page ends, or
        /// indexing runs past the string and throws.
        /// </summary>
        private string GetCodeBitmapLink(string html)
        {
            string lookStr = "count.php?text=";
            int pos = html.IndexOf(lookStr, 0) + lookStr.Length;
            string code = string.Empty;
            for (bool doing = true; doing; pos++)
            {
                if (html[pos] != '"')
                    code += html[pos];
                else
                    doing = false;
            }

            return code;
        }
        /// <summary>
        /// Any exception, including the 7000 ms timeout, becomes null so GetCodeBitmap can return
        /// null instead of throwing.
        /// </summary>
        private string GetMainPageHtml()
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(DEF_ADDRESS);
                httpWebRequest.Timeout = 7000;
                httpWebRequest.CookieContainer = cookieContainer;
                // Proxy is assigned only when enabled, so otherwise the request keeps its default
                // proxy rather than the null GetWebProxy would return.
                if (NeedUseProxy())
                    httpWebRequest.Proxy = GetWebProxy();
                
                using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                    return new StreamReader(response.GetResponseStream(), DEF_ENCODING).ReadToEnd();
            }
            catch
            {
                return null;
            }
        }
        private Bitmap LoadCodeBitmap(string link)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(DEF_ADDRESS + "/cap.php");
            httpWebRequest.CookieContainer = cookieContainer;
            if (NeedUseProxy())
                httpWebRequest.Proxy = GetWebProxy();
            // The picture is copied, as a Bitmap needs its stream open for as long as it lives.
            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
            using (Bitmap bitmap = new Bitmap(response.GetResponseStream()))
                return new Bitmap(bitmap);
        }
        /// <summary>
        /// Because IsParsingSupported is false, the caller's code is sent as typed. Dropping the
        /// first character turns "+38068" plus seven digits into a twelve-digit string. Latin
        /// selects the latukr token; any other encoding selects rus.
        /// </summary>
        public override string SendSMS(string telephone, string message, string code, SMSEncoding encoding)
        {
            string checkCode = string.Empty;
            if (!IsParsingSupported)
                checkCode = code;
            else
                checkCode = ParseBitmap(GetCodeBitmap());

            string number = telephone.Substring(1, telephone.Length - 1);
            string lang = (encoding == SMSEncoding.Latin) ? "latukr" : "rus";
            return SendSMSToBeeline(number, message, lang, checkCode, encoding);
        }
        /// <summary>
        /// Expects the twelve-digit form from SendSMS: characters 2 to 4 are the network prefix and
        /// 5 to 11 the subscriber number, so 38068 followed by seven digits gives prefix 068 and
        /// those seven digits. Shorter input makes Substring throw, and network errors are thrown
        /// rather than mapped.
        /// </summary>
        public string SendSMSToBeeline(string telephoneNumber, string message, string lang, string code, SMSEncoding encoding)
        {
            // Latin mode is off only for Cyrillic; any other encoding counts as Latin for the
            // limit below.
            string latEncoding = (encoding == SMSEncoding.Cyrillic) ? "off" : "on";
            // Remaining room sent to the form is MaxCharsLat (112) or MaxCharsCyr (22), minus the
            // message length. A 12-character Latin message gives "100"; a longer message gives a
            // negative number.
            string messageLimit = (latEncoding == "on") ? (MaxCharsLat - message.Length).ToString() : (MaxCharsCyr - message.Length).ToString();
            string networkPrefix = telephoneNumber.Substring(2, 3);
            string telephone = telephoneNumber.Substring(5, 7);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(DEF_ADDRESS);
            httpWebRequest.Method = DEF_METHOD;
            httpWebRequest.CookieContainer = cookieContainer;
            httpWebRequest.ContentType = DEF_CONTENT_TYPE;
            if (NeedUseProxy())
                httpWebRequest.Proxy = GetWebProxy();
            // The body must be written and the stream closed before GetResponse sends the request.
            Stream stream = httpWebRequest.GetRequestStream();

            // Only the message is URL-encoded; the prefix, number, language and code are inserted
            // as they are.
            string reqText = "op=send_sms&dlina=112&lg=latukr&num_pref=" + networkPrefix + "&phone_num=" + telephone + "&text_message=" + HttpUtility.UrlEncode(message, DEF_ENCODING) + "&lang=" + lang + "&message_limit=" + messageLimit + "&keystring=" + code;

            byte[] bytes = DEF_ENCODING.GetBytes(reqText);
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();

            string html;
            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                html = new StreamReader(response.GetResponseStream(), DEF_ENCODING).ReadToEnd();

            // Markers are checked in order, so a page holding both the wrong-code text and the
            // sent text counts as a code error. A page with none of them gives MESSAGE_ERROR.
            if (html.IndexOf("Невірний код!") != -1)
                return MESSAGE_CODE_ERROR;
            else if (html.IndexOf("Перевищено ліміт повідомлень!") != -1)
                return MESSAGE_LIMIT_ERROR;
            else if (html.IndexOf("Повідомлення відправлено на номер") != -1)
                return MESSAGE_GOOD_SENDED;
            else
                return MESSAGE_ERROR;
        }
        public override bool IsParsingSupported
        {
            get
            {
                return false;
            }
        }
        public override string LinkToSite
        {
            get
            {
                return "www.beeline.ua";
            }
        }
        /// <summary>
        /// message_limit above is counted down from these.
        /// </summary>
        public override int MaxCharsCyr
        {
            get
            {
                return 22;
            }
        }
        /// <summary>
        /// Latin room that message_limit counts down from; it replaces BaseOperator's default of
        /// 160.
        /// </summary>
        public override int MaxCharsLat
        {
            get
            {
                return 112;
            }
        }
        public override string Name
        {
            get
            {
                return "Білайн";
            }
        }
	}
}
