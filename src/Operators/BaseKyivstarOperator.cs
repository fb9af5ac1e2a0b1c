/*
 * Base for the operator that sends through BaseBeelineOperator's form, limits and cookie handling;
 * it changes only the name, site and logo.
 */
using System.Drawing.Imaging;

namespace FreeSMS.Operators
{
	public abstract class BaseKyivstarOperator : BaseBeelineOperator
	{
        public BaseKyivstarOperator()
        {
            // Replaces the logo set by BaseBeelineOperator's constructor, which has already run.
            SetLogo("FreeSMS.Resources.logos.kyivstar_logo.gif");
        }
        public override string LinkToSite
        {
            get
            {
                return "www.kyivstar.net";
            }
        }
        public override string Name
        {
            get
            {
                return "Київстар";
            }
        }
	}
}
