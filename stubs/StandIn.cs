// A stand-in for the operators' web forms (the Beeline, MTC and Utel sites), which can't be reached
// from here. It is not those sites: it serves on this machine what the operators' code sends and
// looks for, and the program reaches it through its own proxy setting (Config.xml beside it).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace FreeSMS.Stubs
{
    /// <summary>
    /// An HTTP server that tells the sites apart by host and path. Each form page starts a session
    /// cookie, each picture draws a fresh code for that session, and each send checks the code and
    /// a limit of messages per number.
    /// </summary>
    public class StandIn
    {
        public const int MESSAGE_LIMIT = 3;
        private static readonly Encoding DEF_ENCODING = Encoding.GetEncoding(1251);

        private HttpListener m_listener = new HttpListener();
        private Random m_random = new Random();
        private Dictionary<string, string> m_codes = new Dictionary<string, string>();
        private Dictionary<string, int> m_sent = new Dictionary<string, int>();
        private List<string> m_accepted = new List<string>();
        private string m_lastCode;
        private Site[] m_sites = {
            new Site("Beeline", "77.247.216.53", "/", "count.php?text=", "/cap.php", "/", "keystring", "num_pref", "phone_num", "text_message",
                "Невірний код!", "Перевищено ліміт повідомлень!", "Повідомлення відправлено на номер "),
            new Site("MTC", "www.mts.com.ua", "/ukr/sendsms.php", "/back/modules/golden/captcha.php?PHPSESSID=", "/back/modules/golden/captcha.php", "/back/modules/sms/db_sms.php", "captcha", "network1", "phone1", "message",
                "ПОМИЛКА!", "Перевищено ліміт повідомлень!", "Ваше SMS-повідомлення відіслано. "),
            new Site("Utel", "utel.ua", "/sms.php", "/captcha?PHPSESSID=", "/captcha/", "/sms.php", "keystring", "network1", "phone1", "message",
                "Помилка! Введiть зазначене на малюнку число правильно!", "Перевищено лiмiт !", "повiдомлення було прийнято до черги вiдправки та йому було присвоєно iндивiдуальний номер ")
        };

        public StandIn(int port)
        {
            m_listener.Prefixes.Add("http://*:" + port + "/");
        }
        public static void Main(string[] args)
        {
            new StandIn(int.Parse(args[0])).Start();
            Console.WriteLine("Stand-in for the operators' sites, port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
        public void Start()
        {
            m_listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// The code drawn on the last picture served.
        /// </summary>
        public string LastCode
        {
            get
            {
                return m_lastCode;
            }
        }
        /// <summary>
        /// Each accepted message as it was printed: site, number and text.
        /// </summary>
        public List<string> Accepted
        {
            get
            {
                return m_accepted;
            }
        }
        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context = m_listener.GetContext();
                Uri url = context.Request.Url;
                Site site = Array.Find(m_sites, delegate(Site s) { return s.Host == url.Host; });
                if (site == null)
                    context.Response.StatusCode = 404;
                else if (context.Request.HttpMethod == "POST" && url.AbsolutePath == site.SendPath)
                    Answer(context.Response, Send(site, Session(context.Request), ReadForm(context.Request)));
                else if (url.AbsolutePath == site.PicturePath)
                    DrawCode(context.Response, Session(context.Request));
                else if (url.AbsolutePath == site.PagePath)
                {
                    string session = Guid.NewGuid().ToString("N");
                    context.Response.SetCookie(new Cookie("PHPSESSID", session, "/"));
                    Answer(context.Response, "<form method=\"post\"><img src=\"" + site.PictureMarker + session + "\"></form>");
                }
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }
        private static string Session(HttpListenerRequest request)
        {
            Cookie cookie = request.Cookies["PHPSESSID"];
            return (cookie == null) ? string.Empty : cookie.Value;
        }
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            string body = new StreamReader(request.InputStream, DEF_ENCODING).ReadToEnd();
            foreach (string pair in body.Split('&'))
            {
                int pos = pair.IndexOf('=');
                if (pos > 0)
                    fields[pair.Substring(0, pos)] = HttpUtility.UrlDecode(pair.Substring(pos + 1), DEF_ENCODING);
            }
            return fields;
        }
        private string Send(Site site, string session, Dictionary<string, string> fields)
        {
            string code;
            if (!m_codes.TryGetValue(session, out code) || fields[site.CodeField] != code)
                return site.CodeError;

            string number = fields[site.PrefixField] + fields[site.PhoneField];
            int sent;
            m_sent.TryGetValue(number, out sent);
            if (sent >= MESSAGE_LIMIT)
                return site.LimitError;
            m_sent[number] = sent + 1;

            string line = site.Name + ": " + number + ": " + fields[site.MessageField];
            m_accepted.Add(line);
            Console.WriteLine(line);
            return site.Sent + number;
        }
        private void DrawCode(HttpListenerResponse response, string session)
        {
            m_lastCode = m_random.Next(10000, 100000).ToString();
            m_codes[session] = m_lastCode;
            using (Bitmap bitmap = new Bitmap(100, 40))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 16))
            using (MemoryStream stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                graphics.DrawString(m_lastCode, font, Brushes.Black, 5, 5);
                bitmap.Save(stream, ImageFormat.Png);
                response.ContentType = "image/png";
                response.OutputStream.Write(stream.ToArray(), 0, (int)stream.Length);
            }
        }
        private static void Answer(HttpListenerResponse response, string text)
        {
            byte[] bytes = DEF_ENCODING.GetBytes("<html><body>" + text + "</body></html>");
            response.ContentType = "text/html; charset=windows-1251";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// One operator's form: where its page, picture and send are, its field names and answers.
        /// </summary>
        private class Site
        {
            public readonly string Name, Host, PagePath, PictureMarker, PicturePath, SendPath;
            public readonly string CodeField, PrefixField, PhoneField, MessageField;
            public readonly string CodeError, LimitError, Sent;

            public Site(string name, string host, string pagePath, string pictureMarker, string picturePath, string sendPath,
                string codeField, string prefixField, string phoneField, string messageField, string codeError, string limitError, string sent)
            {
                Name = name;
                Host = host;
                PagePath = pagePath;
                PictureMarker = pictureMarker;
                PicturePath = picturePath;
                SendPath = sendPath;
                CodeField = codeField;
                PrefixField = prefixField;
                PhoneField = phoneField;
                MessageField = messageField;
                CodeError = codeError;
                LimitError = limitError;
                Sent = sent;
            }
        }
    }
}
