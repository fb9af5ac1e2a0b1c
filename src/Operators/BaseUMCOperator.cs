/*
 * Sends a text message through another operator's web form, using the same three steps as
 * BaseBeelineOperator over one cookie container: fetch the main page, fetch the code picture, then
 * post the form. Here the value after the captcha marker on the page is appended to the picture
 * request, and the send goes to a separate address. SendSMS drops the leading plus and picks lat
 * or cyr. SendSMSToMTC then splits the number, posts a Windows-1251 body and maps the reply page
 * to a BaseOperator message string. BaseJeansOperator inherits all of it.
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
	public abstract class BaseUMCOperator : BaseOperator
	{
        /// <summary>
        /// Shared by the page fetch, the picture fetch and the send, so the server sees one session
        /// across all three.
        /// </summary>
        CookieContainer cookieContainer = new CookieContainer();

        string DEF_ADDRESS = "http://www.mts.com.ua/ukr/sendsms.php";
        string SEND_ADDRESS = "http://www.mts.com.ua/back/modules/sms/db_sms.php";
        string DEF_CONTENT_TYPE = "application/x-www-form-urlencoded";
        Encoding DEF_ENCODING = System.Text.Encoding.GetEncoding(1251);
        string DEF_METHOD = "post";


        public BaseUMCOperator()
        {
            SetLogo("FreeSMS.Resources.logos.umc_logo.gif");
        }
        /// <summary>
        /// Takes the characters after the marker up to the next double quote: a page containing the
        /// marker followed by x9f" yields x9f. A quote must follow before the page ends, or the
        /// loop indexes past the string and throws.
        /// </summary>
        private string GetCodeBitmapLink(string html)
        {
            string lookStr = "/back/modules/golden/captcha.php?PHPSESSID=";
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
        /// Returns null only when the main page fetch fails; errors while loading the picture are
        /// thrown.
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
        /// Any exception, including the 7000 ms timeout, is turned into null.
        /// </summary>
        private string GetMainPageHtml()
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(DEF_ADDRESS);
                httpWebRequest.Timeout = 7000;
                httpWebRequest.CookieContainer = cookieContainer;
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
        /// <summary>
        /// Appends the value read from the page to the picture address, then copies the image so it
        /// stays valid once the response closes.
        /// </summary>
        private Bitmap LoadCodeBitmap(string link)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("http://www.mts.com.ua/back/modules/golden/captcha.php?PHPSESSID=" + link);
            httpWebRequest.CookieContainer = cookieContainer;
            if (NeedUseProxy())
                httpWebRequest.Proxy = GetWebProxy();
            // The picture is copied, as a Bitmap needs its stream open for as long as it lives.
            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
            using (Bitmap bitmap = new Bitmap(response.GetResponseStream()))
                return new Bitmap(bitmap);
        }
        /// <summary>
        /// The code is passed on as given, whatever IsParsingSupported says. "+38095" plus seven
        /// digits becomes a twelve-digit string; Latin selects lat and any other encoding selects
        /// cyr.
        /// </summary>
        public override string SendSMS(string telephone, string message, string code, SMSEncoding encoding)
        {
            string number = telephone.Substring(1, telephone.Length - 1);
            string lang = (encoding == SMSEncoding.Latin) ? "lat" : "cyr";
            return SendSMSToMTC(number, message, lang, code, encoding);
        }
        /// <summary>
        /// Unlike the other bases, the prefix here is the first five characters: 38095 followed by
        /// seven digits gives prefix 38095 and those seven digits. Input shorter than twelve
        /// characters makes Substring throw.
        /// </summary>
        public string SendSMSToMTC(string telephoneNumber, string message, string lang, string code, SMSEncoding encoding)
        {
            string networkPrefix = telephoneNumber.Substring(0, 5);
            string telephone = telephoneNumber.Substring(5, 7);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(SEND_ADDRESS);
            httpWebRequest.Method = DEF_METHOD;
            httpWebRequest.CookieContainer = cookieContainer;
            httpWebRequest.ContentType = DEF_CONTENT_TYPE;
            if (NeedUseProxy())
                httpWebRequest.Proxy = GetWebProxy();
            // The body must be written and the stream closed before GetResponse sends the request.
            Stream stream = httpWebRequest.GetRequestStream();

            // Only the message is URL-encoded; the other fields are inserted as they are.
            string reqText = "script=/ukr/sendsms.php&sms_tag_id=3&network1=" + networkPrefix + "&phone1=" + telephone + "&message=" + HttpUtility.UrlEncode(message, DEF_ENCODING) + "&lang=" + lang + "&translit=1&captcha=" + code;

            byte[] bytes = DEF_ENCODING.GetBytes(reqText);
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();

            string html;
            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                html = new StreamReader(response.GetResponseStream(), DEF_ENCODING).ReadToEnd();

            // The first marker found decides the result, checked in the order code error, limit,
            // sent. A page with none of them gives MESSAGE_ERROR.
            if (html.IndexOf("ПОМИЛКА!") != -1)
                return MESSAGE_CODE_ERROR;
            else if (html.IndexOf("Перевищено ліміт повідомлень!") != -1)
                return MESSAGE_LIMIT_ERROR;
            else if (html.IndexOf("Ваше SMS-повідомлення відіслано.") != -1)
                return MESSAGE_GOOD_SENDED;
            else
                return MESSAGE_ERROR;
        }
        public override string LinkToSite
        {
            get
            {
                return "www.mts.com.ua";
            }
        }
        public override string Name
        {
            get
            {
                return "MTC";
            }
        }
        public override bool IsParsingSupported
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Replaces BaseOperator's 160 and 70; BaseJeansOperator inherits these values.
        /// </summary>
        public override int MaxCharsLat
        {
            get
            {
                return 128;
            }
        }
        public override int MaxCharsCyr
        {
            get
            {
                return 38;
            }
        }
	}
}
