/*
 * Base for the operator whose sending, limits and code picture come from BaseKyivstarOperator;
 * only its name, site and logo differ.
 */
namespace FreeSMS.Operators
{
	public abstract class BaseDjuiceOperator : BaseKyivstarOperator
	{
        public BaseDjuiceOperator()
        {
            // Runs after the two base constructors, so this logo replaces both earlier ones.
            SetLogo("FreeSMS.Resources.logos.djuice_logo.jpg");
        }
        public override string LinkToSite
        {
            get
            {
                return "www.djuice.com.ua";
            }
        }
        public override string Name
        {
            get
            {
                return "DJUICE";
            }
        }
	}
}
