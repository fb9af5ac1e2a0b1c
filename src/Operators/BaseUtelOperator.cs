/*
 * Sends a text message through a third operator's web form, following the same steps as the other
 * bases over one cookie container: fetch the main page, fetch the code picture, then post the
 * form. The value after the captcha marker on the page is appended to the picture request. SendSMS
 * drops the leading plus and picks lat or cyr. SendSMSToUtel splits the number, posts a
 * Windows-1251 body with the typed code and maps the reply page to a BaseOperator message string.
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
    public abstract class BaseUtelOperator : BaseOperator
    {
        /// <summary>
        /// One container per instance, so the picture fetch and the send reuse the cookies from the
        /// main page.
        /// </summary>
        CookieContainer cookieContainer = new CookieContainer();

        string DEF_ADDRESS = "http://utel.ua/sms.php";
        string SEND_ADDRESS = "http://utel.ua/sms.php";
        string DEF_CONTENT_TYPE = "application/x-www-form-urlencoded";
        Encoding DEF_ENCODING = System.Text.Encoding.GetEncoding(1251);
        string DEF_METHOD = "post";


        public BaseUtelOperator()
        {
            SetLogo("FreeSMS.Resources.logos.utel_logo.gif");
        }
        /// <summary>
        /// Takes the characters after the marker up to the next double quote: a page containing the
        /// marker followed by k7" yields k7. A quote must follow before the page ends, or indexing
        /// passes the end and throws.
        /// </summary>
        private string GetCodeBitmapLink(string html)
        {
            string lookStr = "/captcha?PHPSESSID=";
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
        /// Returns null only if the main page fetch fails; picture errors are thrown to the caller.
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
        /// Any exception, including the 7000 ms timeout, becomes null.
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
        /// The image is copied so it outlives the response stream it was read from.
        /// </summary>
        private Bitmap LoadCodeBitmap(string link)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("http://utel.ua/captcha/?PHPSESSID=" + link);
            httpWebRequest.CookieContainer = cookieContainer;
            if (NeedUseProxy())
                httpWebRequest.Proxy = GetWebProxy();
            // The picture is copied, as a Bitmap needs its stream open for as long as it lives.
            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
            using (Bitmap bitmap = new Bitmap(response.GetResponseStream()))
                return new Bitmap(bitmap);
        }
        /// <summary>
        /// The code is passed on as typed. "+38091" plus seven digits becomes a twelve-digit
        /// string; Latin selects lat and any other encoding selects cyr.
        /// </summary>
        public override string SendSMS(string telephone, string message, string code, SMSEncoding encoding)
        {
            string number = telephone.Substring(1, telephone.Length - 1);
            string lang = (encoding == SMSEncoding.Latin) ? "lat" : "cyr";
            return SendSMSToUtel(number, message, lang, code, encoding);
        }
        /// <summary>
        /// Characters 2 to 4 are the network prefix and 5 to 11 the subscriber number: 38091
        /// followed by seven digits gives 091 and those seven digits. Shorter input makes Substring
        /// throw, and network errors are thrown.
        /// </summary>
        public string SendSMSToUtel(string telephoneNumber, string message, string lang, string code, SMSEncoding encoding)
        {
            string networkPrefix = telephoneNumber.Substring(2, 3);
            string telephone = telephoneNumber.Substring(5, 7);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(SEND_ADDRESS);
            httpWebRequest.Method = DEF_METHOD;
            httpWebRequest.CookieContainer = cookieContainer;
            httpWebRequest.ContentType = DEF_CONTENT_TYPE;
            if (NeedUseProxy())
                httpWebRequest.Proxy = GetWebProxy();
            // The body must be written and the stream closed before GetResponse sends the request.
            Stream stream = httpWebRequest.GetRequestStream();

            string reqText = "network1=" + networkPrefix + "&phone1=" + telephone + "&message=" + HttpUtility.UrlEncode(message, DEF_ENCODING) + "&lang=" + lang + "&keystring=" + code;

            byte[] bytes = DEF_ENCODING.GetBytes(reqText);
            stream.Write(bytes, 0, bytes.Length);
            stream.Close();

            string html;
            using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
                html = new StreamReader(response.GetResponseStream(), DEF_ENCODING).ReadToEnd();

            // Markers are checked in order code error, limit, accepted; the first match decides,
            // and none gives MESSAGE_ERROR.
            if (html.IndexOf("Помилка! Введiть зазначене на малюнку число правильно!") != -1)
                return MESSAGE_CODE_ERROR;
            else if (html.IndexOf("Перевищено лiмiт !") != -1)
                return MESSAGE_LIMIT_ERROR;
            else if (html.IndexOf("повiдомлення було прийнято до черги вiдправки та йому було присвоєно iндивiдуальний номер") != -1)
                return MESSAGE_GOOD_SENDED;
            else
                return MESSAGE_ERROR;
        }
        public override string LinkToSite
        {
            get
            {
                return "www.utel.ua";
            }
        }
        public override string Name
        {
            get
            {
                return "Utel";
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
        /// Same values as BaseOperator's defaults, restated here.
        /// </summary>
        public override int MaxCharsLat
        {
            get
            {
                return 160;
            }
        }
        public override int MaxCharsCyr
        {
            get
            {
                return 70;
            }
        }
    }
	
}
