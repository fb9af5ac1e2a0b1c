/*
 * Base for the operator that sends through BaseUMCOperator's form and limits; it changes only the
 * name, site and logo.
 */
namespace FreeSMS.Operators
{
	public abstract class BaseJeansOperator : BaseUMCOperator
	{
        public BaseJeansOperator()
        {
            // Runs after BaseUMCOperator's constructor, so this logo replaces the one set there.
            SetLogo("FreeSMS.Resources.logos.jeans_logo.jpg");
        }
        public override string LinkToSite
        {
            get
            {
                return "www.jeans.com.ua";
            }
        }
        public override string Name
        {
            get
            {
                return "JEANS";
            }
        }
	}
}
