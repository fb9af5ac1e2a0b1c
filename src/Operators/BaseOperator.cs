/*
 * Common base for every operator: it holds the outcome strings that SendSMS returns, the proxy
 * settings read from Core.Config, the logo loaded from an embedded resource, and the display and
 * limit properties with their defaults. Each subclass supplies Code and Name, and a concrete
 * sender overrides GetCodeBitmap and SendSMS. ToString shows the name with the code split into
 * country and network parts.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Net;

namespace FreeSMS.Operators
{
    public abstract class BaseOperator
    {
        /// <summary>
        /// Outcome texts returned by the subclasses' SendSMS methods, one for each way a reply page
        /// is classified.
        /// </summary>
        public static readonly string MESSAGE_GOOD_SENDED = "Повідомлення успішно відіслано!";
        public static readonly string MESSAGE_LIMIT_ERROR = "Ліміт повідомлень перевищено!";
        public static readonly string MESSAGE_CODE_ERROR = "Неправильний код!";
        public static readonly string MESSAGE_CONNECTION_ERROR = "Неможливо з'єднатись із сервером";
        public static readonly string MESSAGE_ERROR = "От лихо. Якась бага!";

        protected Bitmap m_logo;

        protected BaseOperator()
        {
            
        }
        public abstract Bitmap GetCodeBitmap();
        /// <summary>
        /// Returns null when the proxy is disabled. Otherwise it builds a proxy from the configured
        /// host and port, and adds credentials only when they are switched on.
        /// </summary>
        internal static WebProxy GetWebProxy()
        {
            if (!Core.Config.Connection.IsProxyEnable)
                return null;
            
            WebProxy proxy = new WebProxy(Core.Config.Connection.ProxyServerAddress, Core.Config.Connection.ProxyServerPort);
            if (Core.Config.Connection.UseProxyCredentials)
                proxy.Credentials = new NetworkCredential(Core.Config.Connection.ProxyUserName, Core.Config.Connection.ProxyUserPassword);

            return proxy;
        }
        /// <summary>
        /// Callers check this before assigning Proxy, so a disabled proxy leaves each request's
        /// default proxy in place.
        /// </summary>
        internal static bool NeedUseProxy()
        {
            return Core.Config.Connection.IsProxyEnable;
        }
        /// <summary>
        /// Throws unless overridden; BaseOperator.SendSMS calls it only when IsParsingSupported is
        /// true.
        /// </summary>
        public virtual string ParseBitmap(Bitmap bitmap)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Throws unless a subclass overrides it: only an operator's own form can take the send.
        /// </summary>
        public virtual string SendSMS(string telephone, string message, string code, SMSEncoding encoding)
        {
            if (IsParsingSupported)
                ParseBitmap(GetCodeBitmap());

            throw new NotSupportedException();
        }

        /// <summary>
        /// Loads the named resource from the calling method's assembly, so the path must name an
        /// embedded resource there. With a constructor chain such as BaseBeelineOperator,
        /// BaseKyivstarOperator, BaseDjuiceOperator, each call overwrites m_logo and the last one
        /// wins.
        /// </summary>
        protected void SetLogo(string resPath)
        {
            System.IO.Stream s = Assembly.GetCallingAssembly().GetManifestResourceStream(resPath);
            m_logo = new Bitmap(s);
        }
        /// <summary>
        /// Splits Code into its first four and next two characters: "+38068" gives "Name (+380
        /// 68)". Code must be at least six characters long.
        /// </summary>
        public override string ToString()
        {
            return this.Name + " (" + this.Code.Substring(0, 4) + " " + this.Code.Substring(4, 2) + ")";
        }
        /// <summary>
        /// Full dialling prefix, such as "+38068"; Contact.ToString writes the telephone directly
        /// after it.
        /// </summary>
        public abstract string Code
        {
            get;
        }
        public virtual bool IsCyrilicSupported
        {
            get
            {
                return true;
            }
        }
        public virtual bool IsParsingSupported
        {
            get
            {
                return false;
            }
        }
        public virtual string LinkToSite
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual Bitmap Logo
        {
            get
            {
                return m_logo;
            }
        }
        /// <summary>
        /// Default Cyrillic limit; most operator bases override it.
        /// </summary>
        public virtual int MaxCharsCyr
        {
            get
            {
                return 70;
            }
        }
        public virtual int MaxCharsLat
        {
            get
            {
                return 160;
            }
        }
        public abstract string Name
        {
            get;
        }
    }
	
}
