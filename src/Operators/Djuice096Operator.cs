/*
 * Concrete operator for code +38096, with everything else from BaseDjuiceOperator.
 */
namespace FreeSMS.Operators
{
	public class Djuice096Operator : BaseDjuiceOperator
	{
        public override string Code
        {
            get
            {
                return "+38096";
            }
        }
	}
}
